DROP PROCEDURE IF EXISTS GetFBOOrders;
DELIMITER $$
-- The orders of UserNo (or FBONo), newest first, with how they were paid and their invoices.
CREATE PROCEDURE GetFBOOrders(IN p_json LONGTEXT)
BEGIN
  DECLARE v_user VARCHAR(40) DEFAULT COALESCE(JSON_VALUE(p_json, '$.UserNo'), JSON_VALUE(p_json, '$.FBONo'), '');
  SELECT b.BillID, b.OrderNo, b.OrderDate, b.TotQty, b.TotCC, b.BillAmount, b.WalAmt, b.PGAmt, b.MopType, b.BillStatus,
         IF(b.POS, 'Counter', 'Home delivery') AS DeliveryType,
         (SELECT GROUP_CONCAT(InvNo ORDER BY InvId SEPARATOR ', ') FROM Invoice WHERE BillID = b.BillID) AS Invoices
    FROM Bill b WHERE b.UserNo = v_user AND b.BillStatus <> 'TEMP' ORDER BY b.BillID DESC;
END$$
DELIMITER ;
