DROP PROCEDURE IF EXISTS MobCustLoginPwd;
DELIMITER $$
-- Login, OTP and password actions (see LoginAction).
CREATE PROCEDURE MobCustLoginPwd(IN p_json LONGTEXT)
BEGIN
  CALL LoginAction(p_json);
END$$
DELIMITER ;
