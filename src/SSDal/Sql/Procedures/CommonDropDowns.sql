DROP PROCEDURE IF EXISTS CommonDropDowns;
DELIMITER $$
-- A drop-down's Value and Text by Type: Category, SubCategory (of CategoryId), Size, Tag, State, City (of StateId),
-- Branch, DispatchMode. Shared by GetCommonDropDownsFilter, StpPOSGetCommonDropDowns and MOBStpPOSGetCommonDropDowns.
CREATE PROCEDURE CommonDropDowns(IN p_json LONGTEXT)
BEGIN
  DECLARE v_type VARCHAR(20) DEFAULT IFNULL(JSON_VALUE(p_json, '$.Type'), '');
  DECLARE v_parent INT DEFAULT NULLIF(COALESCE(JSON_VALUE(p_json, '$.CategoryId'), JSON_VALUE(p_json, '$.StateId')), '');
  SELECT Value, Text FROM (
    SELECT 'Category' AS Type, CategoryId AS Value, Name AS Text, NULL AS Parent FROM Category
    UNION ALL SELECT 'SubCategory', SubCatId, Name, CategoryId FROM SubCategory
    UNION ALL SELECT 'Size', SizesId, SizesName, NULL FROM Size
    UNION ALL SELECT 'Tag', TagId, Name, NULL FROM Tag
    UNION ALL SELECT 'State', StateId, StateName, NULL FROM State
    UNION ALL SELECT 'City', CityId, CityName, StateId FROM City
    UNION ALL SELECT 'Branch', BranchId, BranchName, NULL FROM Branch
    UNION ALL SELECT 'DispatchMode', Did, Name, NULL FROM DispatchMode) d
   WHERE d.Type = v_type AND (v_parent IS NULL OR d.Parent IS NULL OR d.Parent = v_parent)
   ORDER BY Text;
END$$
DELIMITER ;
