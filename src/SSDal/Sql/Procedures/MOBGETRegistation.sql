DROP PROCEDURE IF EXISTS MOBGETRegistation;
DELIMITER $$
-- One registered FBO, by FBoNumber, as the welcome mail and the application form read it.
CREATE PROCEDURE MOBGETRegistation(IN p_json LONGTEXT)
BEGIN
  DECLARE v_id INT DEFAULT (SELECT FBOId FROM FBO WHERE FBONo = JSON_VALUE(p_json, '$.FBoNumber'));
  SELECT IF(v_id IS NULL, 'Invalid FBO number', 'Success') AS result, r.*
    FROM (SELECT 1) x LEFT JOIN FBORegistration r ON r.FBOId = v_id;
END$$
DELIMITER ;
