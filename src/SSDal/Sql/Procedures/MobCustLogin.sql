DROP PROCEDURE IF EXISTS MobCustLogin;
DELIMITER $$
-- Login, OTP and password actions (see LoginAction).
CREATE PROCEDURE MobCustLogin(IN p_json LONGTEXT)
BEGIN
  CALL LoginAction(p_json);
END$$
DELIMITER ;
