DROP FUNCTION IF EXISTS NewOTP;
DROP FUNCTION IF EXISTS CheckOTP;
DROP PROCEDURE IF EXISTS UseOTP;
DELIMITER $$
-- A new six-digit OTP for a purpose and target, valid for ten minutes; it replaces the ones not yet used.
CREATE FUNCTION NewOTP(p_purpose VARCHAR(20), p_target VARCHAR(150)) RETURNS CHAR(6) NOT DETERMINISTIC MODIFIES SQL DATA
BEGIN
  DECLARE v_otp CHAR(6) DEFAULT LPAD(FLOOR(RAND() * 1000000), 6, '0');
  CALL UseOTP(p_purpose, p_target);
  INSERT INTO OTP (Purpose, Target, OTP, ExpiresAt) VALUES (p_purpose, p_target, v_otp, NOW() + INTERVAL 10 MINUTE);
  RETURN v_otp;
END$$

-- 'OK', 'EXPIRED' or 'INVALID' for the OTP given; UseOTP then spends it.
CREATE FUNCTION CheckOTP(p_purpose VARCHAR(20), p_target VARCHAR(150), p_otp VARCHAR(10)) RETURNS VARCHAR(10) NOT DETERMINISTIC READS SQL DATA
BEGIN
  DECLARE v_expires DATETIME DEFAULT (SELECT MAX(ExpiresAt) FROM OTP WHERE Purpose = p_purpose AND Target = p_target AND UsedAt IS NULL AND OTP = p_otp);
  RETURN IF(v_expires IS NULL, 'INVALID', IF(v_expires < NOW(), 'EXPIRED', 'OK'));
END$$

CREATE PROCEDURE UseOTP(p_purpose VARCHAR(20), p_target VARCHAR(150))
BEGIN
  UPDATE OTP SET UsedAt = NOW() WHERE Purpose = p_purpose AND Target = p_target AND UsedAt IS NULL;
END$$
DELIMITER ;
