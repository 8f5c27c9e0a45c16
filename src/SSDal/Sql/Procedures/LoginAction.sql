DROP PROCEDURE IF EXISTS LoginAction;
DELIMITER $$
-- Login, OTP and password actions of a customer or FBO, by UserName (user number, e-mail or mobile) and Type:
--   1 log in with Password: a LOGIN OTP is made (the caller mails it)   2 confirm the login with that OTP
--   3 change Password to NewPassword                                     4 reset to NewPassword with a FORGOT OTP
--   5 (app) or 6 (web) forgot password: a FORGOT OTP is made (the caller mails it)
-- Shared by CustLogin, MobCustLogin and MobCustLoginPwd; one row, Res SUCCESS or FAILED with Msg.
CREATE PROCEDURE LoginAction(IN p_json LONGTEXT)
BEGIN
  DECLARE v_type INT DEFAULT IFNULL(JSON_VALUE(p_json, '$.Type'), 0);
  DECLARE v_name VARCHAR(150) DEFAULT IFNULL(JSON_VALUE(p_json, '$.UserName'), '');
  DECLARE v_pwd VARCHAR(200) DEFAULT IFNULL(JSON_VALUE(p_json, '$.Password'), '');
  DECLARE v_new VARCHAR(200) DEFAULT IFNULL(JSON_VALUE(p_json, '$.NewPassword'), '');
  DECLARE v_uid INT DEFAULT (SELECT MIN(UserId) FROM Users WHERE v_name <> '' AND v_name IN (UserNo, Email, Mobile));
  DECLARE v_res VARCHAR(10) DEFAULT 'FAILED';
  DECLARE v_msg VARCHAR(200);
  DECLARE v_otp VARCHAR(6) DEFAULT '';
  DECLARE v_check VARCHAR(10) DEFAULT '';

  IF v_uid IS NULL THEN
    SET v_msg = 'Invalid user name';
  ELSEIF v_type IN (1, 3) AND NOT EXISTS (SELECT 1 FROM Users WHERE UserId = v_uid AND PasswordHash = SHA2(CONCAT(UserNo, ':', v_pwd), 256)) THEN
    SET v_msg = 'Invalid password';
  ELSEIF v_type IN (3, 4) AND v_new = '' THEN
    SET v_msg = 'Enter the new password';
  ELSEIF v_type = 1 THEN
    SET v_res = 'SUCCESS', v_msg = 'OTP sent', v_otp = NewOTP('LOGIN', v_uid);
  ELSEIF v_type IN (2, 4) THEN
    SET v_check = CheckOTP(IF(v_type = 2, 'LOGIN', 'FORGOT'), v_uid, IFNULL(JSON_VALUE(p_json, '$.OTP'), ''));
    IF v_check <> 'OK' THEN
      SET v_msg = IF(v_check = 'EXPIRED', 'OTP expired', 'Invalid OTP');
    ELSEIF v_type = 2 THEN
      CALL UseOTP('LOGIN', v_uid);
      UPDATE Users SET IsLoggedIn = 1, DeviceId = IFNULL(JSON_VALUE(p_json, '$.DeviceId'), DeviceId) WHERE UserId = v_uid;
      SET v_res = 'SUCCESS', v_msg = 'Login successful';
    ELSE
      CALL UseOTP('FORGOT', v_uid);
      UPDATE Users SET PasswordHash = SHA2(CONCAT(UserNo, ':', v_new), 256) WHERE UserId = v_uid;
      SET v_res = 'SUCCESS', v_msg = 'Password reset';
    END IF;
  ELSEIF v_type = 3 THEN
    UPDATE Users SET PasswordHash = SHA2(CONCAT(UserNo, ':', v_new), 256) WHERE UserId = v_uid;
    SET v_res = 'SUCCESS', v_msg = 'Password changed';
  ELSEIF v_type IN (5, 6) THEN
    SET v_res = 'SUCCESS', v_msg = 'OTP sent', v_otp = NewOTP('FORGOT', v_uid);
  ELSE
    SET v_msg = 'Invalid request type';
  END IF;

  SELECT v_res AS Res, v_msg AS Msg, IFNULL(u.UserId, 0) AS Id, u.UserNo, u.FirstName, u.UserType, u.Pincode, v_otp AS OTP,
         IF(u.UserType = 1, u.UserNo, '') AS FNumber, IF(v_check = 'EXPIRED', 1, 0) AS MOBILEOTPExpired,
         IFNULL(p.StockRDOID, '') AS StockRDOID, u.Mobile AS MobileNo,
         IF(v_otp = '', '', CONCAT('Your Greenleaf Shop OTP is ', v_otp, '. It is valid for 10 minutes.')) AS SMSMessage,
         u.Email, IFNULL(MonthCC(u.UserNo), 0) AS cc
    FROM (SELECT 1) x LEFT JOIN Users u ON u.UserId = v_uid AND v_res = 'SUCCESS' LEFT JOIN Pincode p ON p.Pincode = u.Pincode;
END$$
DELIMITER ;
