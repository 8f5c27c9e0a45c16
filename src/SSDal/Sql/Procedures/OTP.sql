DROP FUNCTION IF EXISTS NewOTP;
DROP FUNCTION IF EXISTS CheckOTP;
DELIMITER $$
-- A new six-digit OTP for a purpose and target, valid for ten minutes; it replaces the ones not yet used.
CREATE FUNCTION NewOTP(p_purpose VARCHAR(20), p_target VARCHAR(150)) RETURNS CHAR(6) NOT DETERMINISTIC MODIFIES SQL DATA
BEGIN
  DECLARE v_otp CHAR(6) DEFAULT LPAD(FLOOR(RAND() * 1000000), 6, '0');
  UPDATE OTP SET UsedAt = NOW() WHERE Purpose = p_purpose AND Target = p_target AND UsedAt IS NULL;
  INSERT INTO OTP (Purpose, Target, OTP, ExpiresAt) VALUES (p_purpose, p_target, v_otp, NOW() + INTERVAL 10 MINUTE);
  RETURN v_otp;
END$$

-- 'OK' (and the OTP is used up), 'EXPIRED' or 'INVALID'.
CREATE FUNCTION CheckOTP(p_purpose VARCHAR(20), p_target VARCHAR(150), p_otp VARCHAR(10)) RETURNS VARCHAR(10) NOT DETERMINISTIC MODIFIES SQL DATA
BEGIN
  DECLARE v_id INT DEFAULT (SELECT MAX(OTPId) FROM OTP WHERE Purpose = p_purpose AND Target = p_target AND UsedAt IS NULL AND OTP = p_otp);
  IF v_id IS NULL THEN RETURN 'INVALID'; END IF;
  IF (SELECT ExpiresAt FROM OTP WHERE OTPId = v_id) < NOW() THEN RETURN 'EXPIRED'; END IF;
  UPDATE OTP SET UsedAt = NOW() WHERE OTPId = v_id;
  RETURN 'OK';
END$$
DELIMITER ;
