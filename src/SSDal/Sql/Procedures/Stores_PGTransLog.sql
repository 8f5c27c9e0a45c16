DROP PROCEDURE IF EXISTS Stores_PGTransLog;
DELIMITER $$
-- StoresService.PGTransLog: logs Paytm's answer for a stockist's payment ORDERID and settles it while it is pending:
-- paid when STATUS is TXN_SUCCESS and TXNAMOUNT is the amount asked (the ledger is credited), else failed.
-- One row: OrderType (0 for an unknown order), Msg, Status, BillID.
CREATE PROCEDURE Stores_PGTransLog(IN p_json LONGTEXT)
BEGIN
  DECLARE v_id INT DEFAULT (SELECT BillID FROM StockistPayment WHERE OrderNo = JSON_VALUE(p_json, '$.ORDERID'));
  DECLARE v_paid INT DEFAULT IFNULL(JSON_VALUE(p_json, '$.STATUS'), '') = 'TXN_SUCCESS'
                             AND CAST(IFNULL(NULLIF(JSON_VALUE(p_json, '$.TXNAMOUNT'), ''), '-1') AS DECIMAL(12,2)) = (SELECT Amount FROM StockistPayment WHERE BillID = v_id);
  CALL LogPG(p_json);
  IF (SELECT Status FROM StockistPayment WHERE BillID = v_id) = 'PENDING' THEN
    UPDATE StockistPayment SET Status = IF(v_paid, 'PAID', 'FAILED'), PaidDate = IF(v_paid, NOW(), NULL) WHERE BillID = v_id;
    INSERT INTO StockistLedger (UserNo, Account, Amount, BillID)
    SELECT UserNo, IF(OrderType = 3, 'DEPOSIT', 'EWALLET'), Amount, BillID FROM StockistPayment WHERE BillID = v_id AND v_paid;
  END IF;
  SELECT IFNULL(s.OrderType, 0) AS OrderType,
         CASE WHEN s.BillID IS NULL THEN 'Invalid order' WHEN s.Status = 'PAID' THEN
                CONCAT(ELT(s.OrderType, 'Super-stockist e-wallet', 'E-wallet', 'Security deposit'), ' credited with Rs. ', s.Amount)
              ELSE 'Payment failed' END AS Msg,
         IF(s.Status = 'PAID', 'SUCCESS', 'FAILED') AS Status, IFNULL(s.BillID, 0) AS BillID
    FROM (SELECT 1) x LEFT JOIN StockistPayment s ON s.BillID = v_id;
END$$
DELIMITER ;
