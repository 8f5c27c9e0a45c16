DROP PROCEDURE IF EXISTS MOBRegCheckInputs;
DELIMITER $$
-- Checks the registration OTPs of MobileNo (MobileOTP) and Email (EmailOTP); when both are right they are spent.
-- result SUCCESS or the reason, the expiry flags, and the default way the welcome kit is dispatched.
CREATE PROCEDURE MOBRegCheckInputs(IN p_json LONGTEXT)
BEGIN
  DECLARE v_mobile VARCHAR(15) DEFAULT IFNULL(JSON_VALUE(p_json, '$.MobileNo'), '');
  DECLARE v_email VARCHAR(150) DEFAULT IFNULL(JSON_VALUE(p_json, '$.Email'), '');
  DECLARE v_m VARCHAR(10) DEFAULT CheckOTP('REGMOBILE', v_mobile, IFNULL(JSON_VALUE(p_json, '$.MobileOTP'), ''));
  DECLARE v_e VARCHAR(10) DEFAULT CheckOTP('REGEMAIL', v_email, IFNULL(JSON_VALUE(p_json, '$.EmailOTP'), ''));
  IF v_m = 'OK' AND v_e = 'OK' THEN
    CALL UseOTP('REGMOBILE', v_mobile);
    CALL UseOTP('REGEMAIL', v_email);
  END IF;
  SELECT CASE WHEN v_m = 'EXPIRED' THEN 'Mobile OTP expired' WHEN v_m <> 'OK' THEN 'Invalid mobile OTP'
              WHEN v_e = 'EXPIRED' THEN 'E-mail OTP expired' WHEN v_e <> 'OK' THEN 'Invalid e-mail OTP'
              ELSE 'SUCCESS' END AS result,
         IF(v_m = 'EXPIRED', '1', '0') AS MOBILEOTPExpired, IF(v_e = 'EXPIRED', '1', '0') AS EMAILOTPExpired,
         (SELECT Name FROM DispatchMode WHERE IsDefault = 1) AS MailingDispatch;
END$$
DELIMITER ;
