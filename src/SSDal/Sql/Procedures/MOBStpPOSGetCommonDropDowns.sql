DROP PROCEDURE IF EXISTS MOBStpPOSGetCommonDropDowns;
DELIMITER $$
-- A drop-down's values by Type (see CommonDropDowns).
CREATE PROCEDURE MOBStpPOSGetCommonDropDowns(IN p_json LONGTEXT)
BEGIN
  CALL CommonDropDowns(p_json);
END$$
DELIMITER ;
