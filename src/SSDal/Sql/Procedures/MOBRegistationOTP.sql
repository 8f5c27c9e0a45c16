DROP PROCEDURE IF EXISTS MOBRegistationOTP;
DELIMITER $$
-- OTPs to verify a new FBO's mobile (MobileNo) and e-mail (Email), both not yet registered.
CREATE PROCEDURE MOBRegistationOTP(IN p_json LONGTEXT)
BEGIN
  CALL RegistrationOTP(p_json, 'Both');
END$$
DELIMITER ;
