DROP PROCEDURE IF EXISTS WalletDesk;
DELIMITER $$
-- The wallet of the user FBONo (or UserNo), with a new WALLET OTP that lets an order use it: the user's id, the
-- available amount (less what unpaid orders will take), the credits of the last nine months still in it, the balance,
-- and the name, e-mail and mobile to send the OTP to. Shared by SOLSANIXWalletDeskTop, MobSOLSANIXWalletDeskTop and
-- MobSOLSANIXWalletDeskTopROTP.
CREATE PROCEDURE WalletDesk(IN p_json LONGTEXT)
BEGIN
  DECLARE v_user VARCHAR(40) DEFAULT COALESCE(JSON_VALUE(p_json, '$.FBONo'), JSON_VALUE(p_json, '$.UserNo'), '');
  DECLARE v_id INT DEFAULT (SELECT UserId FROM Users WHERE UserNo = v_user);
  SELECT u.UserId AS DId, WalletAvailable(v_user) AS AvlAmount, IF(u.UserId IS NULL, '', NewOTP('WALLET', v_user)) AS OTP, u.UserNo AS DFBOId,
         LEAST(WalletBalance(v_user), IFNULL((SELECT SUM(Amount) FROM WalletTxn WHERE UserNo = v_user AND Amount > 0
                                                AND TxnDate >= NOW() - INTERVAL 9 MONTH), 0)) AS NineMonthsAvl,
         WalletBalance(v_user) AS TotalBal, u.Mobile AS MobileNo, 'Not sent' AS SmsSts,
         TRIM(CONCAT(u.FirstName, ' ', u.LastName)) AS DName, u.Email
    FROM Users u WHERE u.UserId = v_id;
END$$
DELIMITER ;
