DROP PROCEDURE IF EXISTS MobGetFiltersSubCategory;
DELIMITER $$
-- The sub-categories of CategoryId (all of them without one), with their category.
CREATE PROCEDURE MobGetFiltersSubCategory(IN p_json LONGTEXT)
BEGIN
  DECLARE v_cat INT DEFAULT NULLIF(JSON_VALUE(p_json, '$.CategoryId'), '');
  SELECT s.SubCatId AS Id, s.Name, c.CategoryId AS CatId, c.Name AS CatName
    FROM SubCategory s JOIN Category c ON c.CategoryId = s.CategoryId
   WHERE v_cat IS NULL OR c.CategoryId = v_cat ORDER BY c.SortOrder, s.Name;
END$$
DELIMITER ;
