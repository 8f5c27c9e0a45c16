DROP PROCEDURE IF EXISTS MobDashboard;
DELIMITER $$
-- The dashboard of the FBO FBONo, from its orders, wallet, sponsorships, KYC and store; then today's page notices.
CREATE PROCEDURE MobDashboard(IN p_json LONGTEXT)
BEGIN
  DECLARE v_no VARCHAR(40) DEFAULT IFNULL(JSON_VALUE(p_json, '$.FBONo'), '');
  DECLARE v_month DATE DEFAULT DATE_FORMAT(NOW(), '%Y-%m-01');
  DECLARE v_total DECIMAL(12,3) DEFAULT (SELECT IFNULL(SUM(TotCC), 0) FROM Bill WHERE UserNo = v_no AND BillStatus = 'PAID');
  DECLARE v_inv INT DEFAULT (SELECT MAX(i.InvId) FROM Invoice i JOIN Bill b ON b.BillID = i.BillID WHERE b.UserNo = v_no AND i.InvPriceType = 'Regular');
  DECLARE v_sponsored INT DEFAULT (SELECT COUNT(*) FROM FBO s JOIN FBO f ON f.FBOId = s.SponsorFBOId WHERE f.FBONo = v_no);
  SELECT (SELECT RankName FROM FBORank WHERE MinCC <= v_total ORDER BY MinCC DESC LIMIT 1) AS Rankname,
         IFNULL(i.TotItemsCC, 0) AS LastpurchaseCC, IFNULL(i.InvNo, '') AS InvNo, i.InvDate,
         (SELECT IFNULL(SUM(TotCC), 0) FROM Bill WHERE UserNo = v_no AND BillStatus = 'PAID' AND PaidDate >= v_month - INTERVAL 1 MONTH AND PaidDate < v_month) AS PrevCC,
         MonthCC(v_no) AS CurrCC, v_total AS totalCC,
         (SELECT IFNULL(SUM(Amount), 0) FROM WalletTxn WHERE UserNo = v_no AND TxnType = 'BONUS' AND TxnDate >= v_month - INTERVAL 1 MONTH AND TxnDate < v_month) AS LastMonBonus,
         (SELECT IFNULL(SUM(Amount), 0) FROM WalletTxn WHERE UserNo = v_no AND TxnType = 'BONUS') AS TotalBonus,
         v_sponsored AS SponsorCount, WalletAvailable(v_no) AS FBOAvalBal, IF(f.Status = 'Active', 'Y', 'N') AS SaleNCPFlag,
         IF(f.StoreName IS NULL, 'Not set', 'Open') AS ShopStatus,
         IF(f.StoreName IS NULL, 'Name your online store to share it', CONCAT('Your store: ', f.StoreName)) AS ShopMsg,
         f.PurchaseLimit AS MaxOrdLmt, CONCAT('You can order up to Rs. ', f.PurchaseLimit, ' at a time') AS MaxOrdLmtMsg,
         (SELECT Value FROM Setting WHERE Name = 'MinOrdLmtPrm') AS MinOrdLmtPrm,
         CONCAT('Your first order must be at least Rs. ', (SELECT Value FROM Setting WHERE Name = 'MinOrdLmtPrm')) AS MinOrdLmtPrmMsg,
         (SELECT Value FROM Setting WHERE Name = 'MinOrdLmtSec') AS MinOrdLmtSec,
         CONCAT('Later orders must be at least Rs. ', (SELECT Value FROM Setting WHERE Name = 'MinOrdLmtSec')) AS MinOrdLmtSecMsg,
         f.KYCStatus, u.AppNotification AS NotSts, f.ProfPic,
         IFNULL((SELECT CONCAT('Order ', OrderNo, ': ', BillStatus) FROM Bill WHERE UserNo = v_no AND BillStatus <> 'TEMP' ORDER BY BillID DESC LIMIT 1), 'No orders yet') AS Orderstatus,
         CONCAT('You have sponsored ', v_sponsored, ' FBO', IF(v_sponsored = 1, '', 's')) AS Refcheckmsg,
         IF(f.Status = 'Active', '', 'Your FBO account is not active') AS OrderNotElgMsg, f.Status AS FBOStatus,
         IF((SELECT COUNT(*) FROM FBOKYC WHERE FBOId = f.FBOId) >= 5, 'Y', 'N') AS KYCUpload
    FROM FBO f JOIN Users u ON u.UserNo = f.FBONo LEFT JOIN Invoice i ON i.InvId = v_inv
   WHERE f.FBONo = v_no;
  SELECT Route, PageID, NoticeMsg FROM Notice WHERE CURDATE() BETWEEN FromDate AND ToDate ORDER BY PageID, NoticeId;
END$$
DELIMITER ;
