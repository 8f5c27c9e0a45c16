DROP PROCEDURE IF EXISTS MobSOLSANIXWalletDeskTop;
DELIMITER $$
-- A user's wallet with a new OTP to use it (see WalletDesk).
CREATE PROCEDURE MobSOLSANIXWalletDeskTop(IN p_json LONGTEXT)
BEGIN
  CALL WalletDesk(p_json);
END$$
DELIMITER ;
