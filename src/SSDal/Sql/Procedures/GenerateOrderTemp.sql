DROP PROCEDURE IF EXISTS GenerateOrderTemp;
DELIMITER $$
-- A temporary order (BillStatus TEMP, OrderNo TMP...) of what aS_NEWGUID holds for UserNo, priced as the order would be
-- (DeliveryType, Pincode), for the checkout to show before the order is placed; it takes no stock and no payment.
CREATE PROCEDURE GenerateOrderTemp(IN p_json LONGTEXT)
BEGIN
  DECLARE v_msg VARCHAR(200);
  DECLARE v_bill INT DEFAULT NULL;
  CALL FillCartLines(p_json);
  SET v_msg = IF(EXISTS (SELECT 1 FROM CartLines), (SELECT MIN(Msg) FROM CartLines WHERE Msg <> ''), 'Nothing is held for this cart');
  IF v_msg IS NULL AND EXISTS (SELECT 1 FROM Users u JOIN CartOrder o ON o.UserNo = u.UserNo) THEN
    INSERT INTO Bill (UserNo, BranchId, POS, TotQty, TotCC, GrossAmount, DiscountAmt, TaxAmt, DelCharges, BillAmount, WalAmt, PGAmt, MopType, BillStatus)
    SELECT o.UserNo, o.BranchId, o.IsCounter, (SELECT SUM(Qty) FROM CartLines), o.CC, (SELECT SUM(TotalMRP) FROM CartLines),
           (SELECT SUM(DiscountAmt) FROM CartLines), (SELECT SUM(GSTAmt) FROM CartLines), o.DeliveryCharges, o.Total + o.DeliveryCharges, 0,
           o.Total + o.DeliveryCharges, '', 'TEMP'
      FROM CartOrder o;
    SET v_bill = LAST_INSERT_ID();
    UPDATE Bill SET OrderNo = CONCAT('TMP', LPAD(BillID, 8, '0')) WHERE BillID = v_bill;
    INSERT INTO BillItem (BillID, ProductId, Qty, MRP, DiscountAmt, GSTPer, GSTAmt, Amount, CC)
    SELECT v_bill, ProductId, Qty, MRP, DiscountAmt, GSTPer, GSTAmt, NetAmt, CC FROM CartLines;
  END IF;
  SELECT IF(v_bill IS NULL, 'FAILED', 'SUCCESS') AS Status, IFNULL(v_msg, IF(v_bill IS NULL, 'Invalid customer', 'Temporary order created')) AS Msg,
         IFNULL(b.BillID, 0) AS BillID, IFNULL(b.OrderNo, '') AS OrderNo, b.TotQty, b.TotCC, b.GrossAmount, b.DiscountAmt, b.TaxAmt, b.DelCharges,
         b.BillAmount, WalletAvailable(IFNULL(b.UserNo, '')) AS WalletAvailable
    FROM (SELECT 1) x LEFT JOIN Bill b ON b.BillID = v_bill;
END$$
DELIMITER ;
