DROP PROCEDURE IF EXISTS Getfilters;
DELIMITER $$
-- The web shop's filters as one JSON object: categories with their sub-categories, sizes, tags.
CREATE PROCEDURE Getfilters(IN p_json LONGTEXT)
BEGIN
  SELECT JSON_OBJECT(
    'Categories', (SELECT JSON_ARRAYAGG(JSON_OBJECT('CategoryId', c.CategoryId, 'Name', c.Name, 'SubCategories',
                     (SELECT JSON_ARRAYAGG(JSON_OBJECT('SubCatId', s.SubCatId, 'Name', s.Name)) FROM SubCategory s WHERE s.CategoryId = c.CategoryId))
                     ORDER BY c.SortOrder) FROM Category c),
    'Sizes', (SELECT JSON_ARRAYAGG(JSON_OBJECT('SizesId', SizesId, 'SizesName', SizesName) ORDER BY SizesId) FROM Size),
    'Tags', (SELECT JSON_ARRAYAGG(JSON_OBJECT('TagId', TagId, 'Name', Name) ORDER BY Name) FROM Tag)) AS Filters;
END$$
DELIMITER ;
