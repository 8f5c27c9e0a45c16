DROP PROCEDURE IF EXISTS PAYMENTSELECT;
DELIMITER $$
-- The gateways' answers, newest first, with the order they were for and its payment status.
CREATE PROCEDURE PAYMENTSELECT(IN p_json LONGTEXT)
BEGIN
  SELECT l.LogId, l.LogDate, l.ORDERID AS OrderNo, l.TXNID, l.TXNAMOUNT, l.STATUS, l.GATEWAYNAME, l.RESPMSG,
         COALESCE(b.BillStatus, s.Status, 'UNKNOWN') AS PaymentStatus
    FROM PGTransLog l LEFT JOIN Bill b ON b.OrderNo = l.ORDERID LEFT JOIN StockistPayment s ON s.OrderNo = l.ORDERID
   WHERE l.Stage = 'RESPONSE' ORDER BY l.LogId DESC;
END$$
DELIMITER ;
