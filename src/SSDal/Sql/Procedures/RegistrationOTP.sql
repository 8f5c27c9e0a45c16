DROP PROCEDURE IF EXISTS RegistrationOTP;
DELIMITER $$
-- Registration OTPs for MobileNo (REGMOBILE) and/or Email (REGEMAIL) as p_which says: Both, Mobileotp or Emailotp.
-- The mobile must be ten digits and neither may be registered yet; result SUCCESS or the reason.
CREATE PROCEDURE RegistrationOTP(IN p_json LONGTEXT, IN p_which VARCHAR(10))
BEGIN
  DECLARE v_mobile VARCHAR(15) DEFAULT IFNULL(JSON_VALUE(p_json, '$.MobileNo'), '');
  DECLARE v_email VARCHAR(150) DEFAULT IFNULL(JSON_VALUE(p_json, '$.Email'), '');
  DECLARE v_result VARCHAR(100) DEFAULT 'SUCCESS';
  DECLARE v_otp VARCHAR(6) DEFAULT '';
  DECLARE v_eotp VARCHAR(6) DEFAULT '';

  IF p_which NOT IN ('Both', 'Mobileotp', 'Emailotp') THEN SET v_result = 'Invalid OTP type';
  ELSEIF p_which <> 'Emailotp' AND v_mobile NOT REGEXP '^[0-9]{10}$' THEN SET v_result = 'Enter a valid mobile number';
  ELSEIF p_which <> 'Mobileotp' AND v_email NOT LIKE '%_@_%._%' THEN SET v_result = 'Enter a valid e-mail address';
  ELSEIF p_which <> 'Emailotp' AND EXISTS (SELECT 1 FROM Users WHERE Mobile = v_mobile) THEN SET v_result = 'Mobile already registered';
  ELSEIF p_which <> 'Mobileotp' AND EXISTS (SELECT 1 FROM Users WHERE Email = v_email) THEN SET v_result = 'E-mail already registered';
  ELSE
    IF p_which <> 'Emailotp' THEN SET v_otp = NewOTP('REGMOBILE', v_mobile); END IF;
    IF p_which <> 'Mobileotp' THEN SET v_eotp = NewOTP('REGEMAIL', v_email); END IF;
  END IF;
  SELECT v_result AS result, v_otp AS OTP, v_eotp AS EmailOTP,
         IF(v_otp = '', '', CONCAT('Your SOLSANIX registration OTP is ', v_otp, '.')) AS SMSMessage,
         IF(v_result = 'SUCCESS', v_mobile, '') AS MobileNo,
         IF(v_result = 'SUCCESS', 'OTP sent', v_result) AS Msg;
END$$
DELIMITER ;
