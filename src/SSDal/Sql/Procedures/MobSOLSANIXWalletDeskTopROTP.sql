DROP PROCEDURE IF EXISTS MobSOLSANIXWalletDeskTopROTP;
DELIMITER $$
-- A user's wallet with a new OTP to use it (see WalletDesk).
CREATE PROCEDURE MobSOLSANIXWalletDeskTopROTP(IN p_json LONGTEXT)
BEGIN
  CALL WalletDesk(p_json);
END$$
DELIMITER ;
