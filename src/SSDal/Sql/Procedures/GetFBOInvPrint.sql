DROP PROCEDURE IF EXISTS GetFBOInvPrint;
DELIMITER $$
-- One invoice to print, by EncryInvId (from the invoice list): a row per product with the invoice's header and
-- totals, GST split into CGST and SGST within the branch's state or IGST across states.
CREATE PROCEDURE GetFBOInvPrint(IN p_json LONGTEXT)
BEGIN
  DECLARE v_inv INT DEFAULT CAST(AES_DECRYPT(UNHEX(IFNULL(JSON_VALUE(p_json, '$.EncryInvId'), '')), (SELECT Value FROM Setting WHERE Name = 'InvoiceKey')) AS CHAR);
  DECLARE v_inter INT DEFAULT IFNULL((SELECT c.StateId <> r.StateId FROM Invoice iv JOIN Bill b ON b.BillID = iv.BillID JOIN Branch r ON r.BranchId = b.BranchId
                                        JOIN ShippingAddress a ON a.ShipID = b.ShipID JOIN Pincode p ON p.PinId = a.PinId JOIN City c ON c.CityId = p.CityId
                                       WHERE iv.InvId = v_inv), 0);
  SELECT iv.InvNo, iv.InvDate, iv.InvPriceType, b.OrderNo, TRIM(CONCAT(u.FirstName, ' ', u.LastName)) AS CustomerName, b.UserNo,
         r.BranchName, r.Address AS BranchAddress, pr.Code, pr.ProductName, pr.HSNCode, i.Qty, i.MRP, i.DiscountAmt, i.Amount - i.GSTAmt AS TaxableAmt,
         IF(v_inter, 0, ROUND(i.GSTAmt / 2, 2)) AS CGSTAmt, IF(v_inter, 0, i.GSTAmt - ROUND(i.GSTAmt / 2, 2)) AS SGSTAmt, IF(v_inter, i.GSTAmt, 0) AS IGSTAmt,
         i.Amount, i.CC, iv.DeliveryCharges, iv.NetAmt AS InvoiceTotal
    FROM Invoice iv JOIN Bill b ON b.BillID = iv.BillID JOIN Users u ON u.UserNo = b.UserNo JOIN Branch r ON r.BranchId = b.BranchId
    JOIN BillItem i ON i.BillID = b.BillID JOIN Product pr ON pr.ProductId = i.ProductId AND IF(pr.IsNCP, 'NCP', 'Regular') = iv.InvPriceType
   WHERE iv.InvId = v_inv ORDER BY pr.ProductName;
END$$
DELIMITER ;
