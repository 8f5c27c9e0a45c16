DROP PROCEDURE IF EXISTS MobGetFiltersCategory;
DELIMITER $$
-- The filters of the product list: categories, sizes, and the sub-categories with their category.
CREATE PROCEDURE MobGetFiltersCategory(IN p_json LONGTEXT)
BEGIN
  SELECT CategoryId AS Id, Name FROM Category ORDER BY SortOrder, Name;
  SELECT SizesId, SizesName FROM Size ORDER BY SizesId;
  SELECT s.SubCatId AS Id, s.Name, c.CategoryId AS CatId, c.Name AS CatName
    FROM SubCategory s JOIN Category c ON c.CategoryId = s.CategoryId ORDER BY c.SortOrder, s.Name;
END$$
DELIMITER ;
