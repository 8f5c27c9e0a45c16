DROP PROCEDURE IF EXISTS StpPOSGetCommonDropDowns;
DELIMITER $$
-- A drop-down's values by Type (see CommonDropDowns).
CREATE PROCEDURE StpPOSGetCommonDropDowns(IN p_json LONGTEXT)
BEGIN
  CALL CommonDropDowns(p_json);
END$$
DELIMITER ;
