DROP PROCEDURE IF EXISTS GetCommonDropDownsFilter;
DELIMITER $$
-- A drop-down's values by Type (see CommonDropDowns).
CREATE PROCEDURE GetCommonDropDownsFilter(IN p_json LONGTEXT)
BEGIN
  CALL CommonDropDowns(p_json);
END$$
DELIMITER ;
