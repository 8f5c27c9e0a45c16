DROP PROCEDURE IF EXISTS MOBRegistationOTPEmail;
DELIMITER $$
-- A new registration OTP for the e-mail (Type Emailotp) or the mobile (Type Mobileotp).
CREATE PROCEDURE MOBRegistationOTPEmail(IN p_json LONGTEXT)
BEGIN
  CALL RegistrationOTP(p_json, IFNULL(JSON_VALUE(p_json, '$.Type'), ''));
END$$
DELIMITER ;
