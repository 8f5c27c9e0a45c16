DROP PROCEDURE IF EXISTS InvoicePrintOrder;
DELIMITER $$
-- The order OrderNo of UserNo to print: its header (customer, delivery, totals), its lines with tax, its invoices.
CREATE PROCEDURE InvoicePrintOrder(IN p_json LONGTEXT)
BEGIN
  DECLARE v_bill INT DEFAULT (SELECT BillID FROM Bill WHERE OrderNo = JSON_VALUE(p_json, '$.OrderNo')
                                AND UserNo = COALESCE(JSON_VALUE(p_json, '$.UserNo'), JSON_VALUE(p_json, '$.FBONo'), ''));
  SELECT b.OrderNo, b.OrderDate, b.BillStatus, b.UserNo, TRIM(CONCAT(u.FirstName, ' ', u.LastName)) AS CustomerName, u.Mobile, u.Email,
         r.BranchName, IF(b.POS, CONCAT('Pick up at ', r.Address), CONCAT(a.Name, ', ', a.Residence, ' ', p.Pincode)) AS DeliveryAddress,
         b.TotQty, b.TotCC, b.GrossAmount, b.DiscountAmt, b.TaxAmt, b.DelCharges, b.BillAmount, b.WalAmt, b.PGAmt
    FROM Bill b JOIN Users u ON u.UserNo = b.UserNo JOIN Branch r ON r.BranchId = b.BranchId
    LEFT JOIN ShippingAddress a ON a.ShipID = b.ShipID LEFT JOIN Pincode p ON p.PinId = a.PinId
   WHERE b.BillID = v_bill;
  SELECT pr.Code, pr.ProductName, pr.HSNCode, i.Qty, i.MRP, i.DiscountAmt, i.GSTPer, i.GSTAmt, i.Amount, i.CC
    FROM BillItem i JOIN Product pr ON pr.ProductId = i.ProductId WHERE i.BillID = v_bill ORDER BY pr.ProductName;
  SELECT InvNo, InvDate, InvPriceType, TotQty, NetAmt, EncryInvId(InvId) AS EncryInvId FROM Invoice WHERE BillID = v_bill ORDER BY InvId;
END$$
DELIMITER ;
