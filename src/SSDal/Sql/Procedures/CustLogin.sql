DROP PROCEDURE IF EXISTS CustLogin;
DELIMITER $$
-- Login, OTP and password actions (see LoginAction).
CREATE PROCEDURE CustLogin(IN p_json LONGTEXT)
BEGIN
  CALL LoginAction(p_json);
END$$
DELIMITER ;
