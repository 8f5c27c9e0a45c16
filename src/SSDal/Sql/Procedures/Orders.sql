DROP FUNCTION IF EXISTS WalletBalance;
DROP FUNCTION IF EXISTS WalletAvailable;
DROP PROCEDURE IF EXISTS SettleBill;
DROP PROCEDURE IF EXISTS OrderResult;
DROP PROCEDURE IF EXISTS PlaceOrder;
DELIMITER $$
CREATE FUNCTION WalletBalance(p_user VARCHAR(40)) RETURNS DECIMAL(12,2) READS SQL DATA
BEGIN
  RETURN IFNULL((SELECT SUM(Amount) FROM WalletTxn WHERE UserNo = p_user), 0);
END$$

-- The balance less what unpaid orders will take from it.
CREATE FUNCTION WalletAvailable(p_user VARCHAR(40)) RETURNS DECIMAL(12,2) READS SQL DATA
BEGIN
  RETURN WalletBalance(p_user) - IFNULL((SELECT SUM(WalAmt) FROM Bill WHERE UserNo = p_user AND BillStatus = 'PENDING'), 0);
END$$

-- Settles a pending bill. Paid: the wallet part is debited, the held stock leaves the branch, and the invoices are
-- written (one for the regular products, with the delivery charge, one for the non-commissionable ones). Not paid: the
-- bill fails and its stock is freed.
CREATE PROCEDURE SettleBill(IN p_bill INT, IN p_paid INT)
BEGIN
  IF p_paid THEN
    UPDATE Bill SET BillStatus = 'PAID', PaidDate = NOW() WHERE BillID = p_bill;
    INSERT INTO WalletTxn (UserNo, Amount, TxnType, BillID, Description)
    SELECT UserNo, -WalAmt, 'ORDER', BillID, CONCAT('Order ', OrderNo) FROM Bill WHERE BillID = p_bill AND WalAmt > 0;
    UPDATE Stock s JOIN (SELECT BranchId, ProductId, SUM(Qty) AS Qty FROM StockBlock WHERE BillID = p_bill GROUP BY BranchId, ProductId) b
        ON b.BranchId = s.BranchId AND b.ProductId = s.ProductId
       SET s.Qty = s.Qty - b.Qty;
    INSERT INTO Invoice (BillID, InvPriceType, TotQty, TotItemsCC, DeliveryCharges, NetAmt)
    SELECT i.BillID, IF(p.IsNCP, 'NCP', 'Regular'), SUM(i.Qty), SUM(i.CC), IF(p.IsNCP, 0, MAX(b.DelCharges)), SUM(i.Amount) + IF(p.IsNCP, 0, MAX(b.DelCharges))
      FROM BillItem i JOIN Product p ON p.ProductId = i.ProductId JOIN Bill b ON b.BillID = i.BillID
     WHERE i.BillID = p_bill GROUP BY i.BillID, p.IsNCP ORDER BY p.IsNCP;
    UPDATE Invoice SET InvNo = CONCAT(IF(InvPriceType = 'NCP', 'NCP', 'INV'), LPAD(InvId, 8, '0')) WHERE BillID = p_bill;
  ELSE
    UPDATE Bill SET BillStatus = 'FAILED' WHERE BillID = p_bill;
  END IF;
  DELETE FROM StockBlock WHERE BillID = p_bill;
END$$

-- An order as the callers read it: the header with the customer, delivery, wallet and gateway (PGType 0 when the
-- wallet paid it all), then its lines, then its invoices. Without a bill, the header says p_status and p_msg.
CREATE PROCEDURE OrderResult(IN p_bill INT, IN p_user VARCHAR(40), IN p_status VARCHAR(10), IN p_msg VARCHAR(200))
BEGIN
  SELECT p_status AS Status, p_msg AS Msg, IFNULL(b.BillID, 0) AS BillID, IFNULL(b.OrderNo, '') AS OrderNo, IFNULL(b.PGAmt, 0) AS BalPmtAmt,
         b.OrderDate, IFNULL(b.MopType, '') AS MopType, p_user AS CustID, p_user AS FBONo, u.Mobile AS PGMobile, u.Email,
         IFNULL(b.PGType, '') AS PGType, TRIM(CONCAT(u.FirstName, ' ', u.LastName)) AS Name, TRIM(CONCAT(u.FirstName, ' ', u.LastName)) AS FBOName,
         b.POS, IF(b.POS, CONCAT(r.BranchName, ', ', r.Address), CONCAT(a.Name, ', ', a.Residence, ' ', p.Pincode)) AS Address,
         IFNULL(b.WalAmt, 0) AS WalAmt, WalletBalance(p_user) AS NewWalletBalance, IFNULL(b.WalletOTP, '') AS OTP,
         b.GrossAmount, b.TaxAmt, b.DiscountAmt, b.DelCharges, b.BillAmount, b.PGAmt, b.BillStatus
    FROM (SELECT 1) x LEFT JOIN Bill b ON b.BillID = p_bill LEFT JOIN Users u ON u.UserNo = p_user
    LEFT JOIN Branch r ON r.BranchId = b.BranchId LEFT JOIN ShippingAddress a ON a.ShipID = b.ShipID LEFT JOIN Pincode p ON p.PinId = a.PinId;
  SELECT p.ProductName, i.Qty, i.Amount FROM BillItem i JOIN Product p ON p.ProductId = i.ProductId WHERE i.BillID = p_bill ORDER BY p.ProductName;
  SELECT InvNo, CONCAT((SELECT Value FROM Setting WHERE Name = 'InvoiceUrl'), InvNo) AS InvUrl FROM Invoice WHERE BillID = p_bill ORDER BY InvId;
END$$

-- Places the order of CustID (or FBONo) for what aS_NEWGUID holds: delivered to ShipID (one of the user's addresses),
-- or picked up at the branch's counter without one. With UseWallet 1 and the WalletOTP that the wallet desk issued,
-- the wallet pays what it can; the user's gateway (PGType) takes the rest (MopType 0: the wallet paid it all, and the
-- order is settled at once). Shared by GenerateOrder and MobGenerateOrder.
CREATE PROCEDURE PlaceOrder(IN p_json LONGTEXT)
BEGIN
  DECLARE v_user VARCHAR(40) DEFAULT COALESCE(JSON_VALUE(p_json, '$.CustID'), JSON_VALUE(p_json, '$.FBONo'), JSON_VALUE(p_json, '$.UserNo'), '');
  DECLARE v_guid VARCHAR(40) DEFAULT IFNULL(JSON_VALUE(p_json, '$.aS_NEWGUID'), '');
  DECLARE v_ship INT DEFAULT NULLIF(NULLIF(JSON_VALUE(p_json, '$.ShipID'), ''), '0');
  DECLARE v_wallet INT DEFAULT IFNULL(JSON_VALUE(p_json, '$.UseWallet'), '0') IN ('1', 'true');
  DECLARE v_otp VARCHAR(10) DEFAULT IFNULL(JSON_VALUE(p_json, '$.WalletOTP'), '');
  DECLARE v_msg VARCHAR(200) DEFAULT NULL;
  DECLARE v_bill INT DEFAULT NULL;
  DECLARE v_amount, v_walamt DECIMAL(12,2);
  DECLARE v_pg VARCHAR(2) DEFAULT (SELECT PGType FROM Users WHERE UserNo = v_user);

  IF v_pg IS NULL THEN SET v_msg = 'Invalid customer';
  ELSEIF NOT EXISTS (SELECT 1 FROM StockBlock WHERE aS_NEWGUID = v_guid AND UserNo = v_user AND BillID IS NULL AND ExpiresAt > NOW()) THEN
    SET v_msg = 'Nothing is held for this cart';
  ELSEIF v_ship IS NOT NULL AND NOT EXISTS (SELECT 1 FROM ShippingAddress WHERE ShipID = v_ship AND UserNo = v_user AND IsActive = 1) THEN
    SET v_msg = 'Invalid shipping address';
  ELSEIF v_wallet AND CheckOTP('WALLET', v_user, v_otp) <> 'OK' THEN
    SET v_msg = 'Invalid wallet OTP';
  ELSE
    CALL FillCartLines(JSON_OBJECT('UserNo', v_user, 'aS_NEWGUID', v_guid, 'DeliveryType', IF(v_ship IS NULL, 'Counter', 'Home'),
      'Pincode', IFNULL((SELECT p.Pincode FROM ShippingAddress a JOIN Pincode p ON p.PinId = a.PinId WHERE a.ShipID = v_ship),
                        (SELECT Pincode FROM Users WHERE UserNo = v_user))));
    SET v_msg = (SELECT MIN(Msg) FROM CartLines WHERE Msg <> '');
  END IF;

  IF v_msg IS NULL THEN
    SET v_amount = (SELECT Total + DeliveryCharges FROM CartOrder);
    SET v_walamt = IF(v_wallet, LEAST(GREATEST(WalletAvailable(v_user), 0), v_amount), 0);
    INSERT INTO Bill (UserNo, BranchId, ShipID, POS, TotQty, TotCC, GrossAmount, DiscountAmt, TaxAmt, DelCharges, BillAmount, WalAmt, PGAmt,
                      MopType, PGType, WalletOTP, BillStatus)
    SELECT v_user, o.BranchId, v_ship, v_ship IS NULL, (SELECT SUM(Qty) FROM CartLines), o.CC, (SELECT SUM(TotalMRP) FROM CartLines),
           (SELECT SUM(DiscountAmt) FROM CartLines), (SELECT SUM(GSTAmt) FROM CartLines), o.DeliveryCharges, v_amount, v_walamt,
           v_amount - v_walamt, IF(v_amount = v_walamt, '0', v_pg), IF(v_amount = v_walamt, '0', v_pg), IF(v_wallet, v_otp, ''), 'PENDING'
      FROM CartOrder o;
    SET v_bill = LAST_INSERT_ID();
    UPDATE Bill SET OrderNo = CONCAT('ORD', LPAD(BillID, 8, '0')) WHERE BillID = v_bill;
    INSERT INTO BillItem (BillID, ProductId, Qty, MRP, DiscountAmt, GSTPer, GSTAmt, Amount, CC)
    SELECT v_bill, ProductId, Qty, MRP, DiscountAmt, GSTPer, GSTAmt, NetAmt, CC FROM CartLines;
    UPDATE StockBlock SET BillID = v_bill WHERE aS_NEWGUID = v_guid AND BillID IS NULL;
    IF v_wallet THEN CALL UseOTP('WALLET', v_user); END IF;
    IF v_amount = v_walamt THEN CALL SettleBill(v_bill, 1); END IF;
  END IF;
  CALL OrderResult(v_bill, v_user, IF(v_msg IS NULL, 'SUCCESS', 'FAILED'),
                   IFNULL(v_msg, IF(v_amount = v_walamt, 'Order placed and paid from the wallet', 'Order placed; pay the balance')));
END$$
DELIMITER ;
