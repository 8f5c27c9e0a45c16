DROP PROCEDURE IF EXISTS SOLSANIXWalletDeskTop;
DELIMITER $$
-- A user's wallet with a new OTP to use it (see WalletDesk).
CREATE PROCEDURE SOLSANIXWalletDeskTop(IN p_json LONGTEXT)
BEGIN
  CALL WalletDesk(p_json);
END$$
DELIMITER ;
