DROP FUNCTION IF EXISTS MonthCC;
DROP FUNCTION IF EXISTS CCAllowed;
DROP PROCEDURE IF EXISTS FillCartLines;
DELIMITER $$
-- The case credits of a user's paid orders this month.
CREATE FUNCTION MonthCC(p_user VARCHAR(40)) RETURNS DECIMAL(12,3) READS SQL DATA
BEGIN
  RETURN IFNULL((SELECT SUM(TotCC) FROM Bill WHERE UserNo = p_user AND BillStatus = 'PAID'
                    AND PaidDate >= DATE_FORMAT(NOW(), '%Y-%m-01')), 0);
END$$

-- The case credits a user may buy a month: the store's maximum, or the bulk purchase approved for this month.
CREATE FUNCTION CCAllowed(p_user VARCHAR(40)) RETURNS DECIMAL(12,3) READS SQL DATA
BEGIN
  RETURN GREATEST((SELECT Value FROM Setting WHERE Name = 'MaxCCPerMonth'),
                  IFNULL((SELECT MAX(CCLimitPM) FROM BulkApproval WHERE UserNo = p_user AND Status = 'Approved'
                           AND ApprovedDate >= DATE_FORMAT(NOW(), '%Y-%m-01')), 0));
END$$

-- Fills the temporary table CartLines with the stock check of a cart: the user FBONo (or UserNo), the delivery Pincode
-- (the branch that serves it supplies the goods; the user's own branch without one), DeliveryType Home or Counter, and
-- Items [{ProductId, Qty}] (or, without Items, what aS_NEWGUID holds). Per line: stock, the month's sale limit, price,
-- discount, GST (CGST and SGST within the branch's state, IGST across states), case credits; per order: the delivery
-- charge (free at the counter or from FreeDeliveryMin), the total, the purchase limit and the month's case credits.
CREATE PROCEDURE FillCartLines(IN p_json LONGTEXT)
BEGIN
  DECLARE v_user VARCHAR(40) DEFAULT COALESCE(JSON_VALUE(p_json, '$.FBONo'), JSON_VALUE(p_json, '$.UserNo'), JSON_VALUE(p_json, '$.CustID'), '');
  DECLARE v_guid VARCHAR(40) DEFAULT IFNULL(JSON_VALUE(p_json, '$.aS_NEWGUID'), '');
  DECLARE v_pin VARCHAR(10) DEFAULT COALESCE(JSON_VALUE(p_json, '$.Pincode'), (SELECT Pincode FROM Users WHERE UserNo = v_user), '');
  DECLARE v_branch INT DEFAULT IFNULL((SELECT StockRDOID FROM Pincode WHERE Pincode = v_pin), UserBranch(v_user));
  DECLARE v_counter INT DEFAULT IFNULL(JSON_VALUE(p_json, '$.DeliveryType'), '') = 'Counter';
  DECLARE v_interstate INT DEFAULT (SELECT s.StateId FROM Pincode p JOIN City c ON c.CityId = p.CityId JOIN State s ON s.StateId = c.StateId WHERE p.Pincode = v_pin)
                                   <> (SELECT StateId FROM Branch WHERE BranchId = v_branch);
  DECLARE v_limit DECIMAL(12,2) DEFAULT IFNULL((SELECT f.PurchaseLimit FROM FBO f WHERE f.FBONo = v_user),
                                               (SELECT Value FROM Setting WHERE Name = 'CustomerPurchaseLimit'));
  DECLARE v_total, v_delivery DECIMAL(12,2);
  DECLARE v_cc DECIMAL(12,3);

  DROP TEMPORARY TABLE IF EXISTS CartLines;
  CREATE TEMPORARY TABLE CartLines (Sno INT AUTO_INCREMENT PRIMARY KEY)
  SELECT i.ProductId, IFNULL(i.Qty, 0) AS Qty, p.ProductId AS Known, p.ProductName, p.SKUNo, p.Code, p.MRP, p.DiscountPer, p.GSTPer,
         p.HSNCode, p.CaseCreditsPerUnit, p.IsNCP, p.IsVegetarian, p.ProductType, p.ImgUrl, p.MaxOrdQty, v_branch AS BranchId,
         AvailQty(i.ProductId, v_branch) + IFNULL((SELECT SUM(b.Qty) FROM StockBlock b WHERE b.aS_NEWGUID = v_guid AND b.ProductId = i.ProductId AND b.BranchId = v_branch
                                                    AND b.BillID IS NULL AND b.ExpiresAt > NOW()), 0) AS AvailQty,
         IFNULL((SELECT SUM(bi.Qty) FROM BillItem bi JOIN Bill o ON o.BillID = bi.BillID WHERE o.UserNo = v_user AND bi.ProductId = i.ProductId
                  AND o.BillStatus = 'PAID' AND o.PaidDate >= DATE_FORMAT(NOW(), '%Y-%m-01')), 0) AS UsedQty,
         ROUND(p.MRP * IFNULL(i.Qty, 0), 2) AS TotalMRP, ROUND(p.MRP * IFNULL(i.Qty, 0) * p.DiscountPer / 100, 2) AS DiscountAmt,
         CAST(0 AS DECIMAL(12,2)) AS NetAmt, CAST(0 AS DECIMAL(12,2)) AS GSTAmt, IF(p.IsNCP, 0, p.CaseCreditsPerUnit * IFNULL(i.Qty, 0)) AS CC,
         CAST('' AS CHAR(100)) AS Msg
    FROM (SELECT j.ProductId, j.Qty FROM JSON_TABLE(p_json, '$.Items[*]' COLUMNS (ProductId INT PATH '$.ProductId', Qty INT PATH '$.Qty')) j
          WHERE JSON_EXISTS(p_json, '$.Items')
          UNION ALL
          SELECT ProductId, SUM(Qty) FROM StockBlock WHERE IFNULL(JSON_TYPE(JSON_EXTRACT(p_json, '$.Items')), 'NULL') = 'NULL' AND aS_NEWGUID = v_guid AND BillID IS NULL
           AND ExpiresAt > NOW() GROUP BY ProductId) i
    LEFT JOIN Product p ON p.ProductId = i.ProductId AND p.IsActive = 1;

  UPDATE CartLines SET NetAmt = TotalMRP - DiscountAmt WHERE Known IS NOT NULL;
  UPDATE CartLines SET GSTAmt = ROUND(NetAmt * GSTPer / (100 + GSTPer), 2) WHERE Known IS NOT NULL;
  SET v_total = (SELECT IFNULL(SUM(NetAmt), 0) FROM CartLines);
  SET v_cc = (SELECT IFNULL(SUM(CC), 0) FROM CartLines);
  SET v_delivery = IF(v_counter OR v_total = 0 OR v_total >= (SELECT Value FROM Setting WHERE Name = 'FreeDeliveryMin'), 0,
                      (SELECT Value FROM Setting WHERE Name = 'DeliveryCharge'));
  UPDATE CartLines SET Msg = CASE
      WHEN Known IS NULL THEN 'Invalid product'
      WHEN Qty <= 0 THEN 'Invalid quantity'
      WHEN AvailQty < Qty THEN CONCAT('Only ', GREATEST(AvailQty, 0), ' in stock')
      WHEN UsedQty + Qty > MaxOrdQty THEN CONCAT('You can buy ', MaxOrdQty, ' a month')
      WHEN v_total + v_delivery > v_limit THEN CONCAT('The order exceeds your purchase limit of ', v_limit)
      WHEN MonthCC(v_user) + v_cc > CCAllowed(v_user) THEN 'The month''s case credits exceed your limit; ask for a bulk purchase approval'
      ELSE '' END;

  -- the order's figures, for the callers' columns
  DROP TEMPORARY TABLE IF EXISTS CartOrder;
  CREATE TEMPORARY TABLE CartOrder
  SELECT v_user AS UserNo, v_guid AS aS_NEWGUID, v_pin AS Pincode, v_branch AS BranchId, UserBranch(v_user) AS BaseBranch,
         v_counter AS IsCounter, v_interstate AS IsInterState, v_total AS Total, v_delivery AS DeliveryCharges, v_cc AS CC, v_limit AS PurchaseLimit,
         MonthCC(v_user) AS MonthCC, CCAllowed(v_user) AS CCAllowed,
         IFNULL((SELECT ApprovedBy FROM BulkApproval WHERE UserNo = v_user AND Status = 'Approved' AND ApprovedDate >= DATE_FORMAT(NOW(), '%Y-%m-01')
                  ORDER BY CCLimitPM DESC LIMIT 1), '') AS BulkApprovedBy,
         IFNULL((SELECT MAX(CCLimitPM) FROM BulkApproval WHERE UserNo = v_user AND Status = 'Approved' AND ApprovedDate >= DATE_FORMAT(NOW(), '%Y-%m-01')), 0) AS BulkCCLimit,
         IF((SELECT PGType FROM Users WHERE UserNo = v_user) = '1', 'Atom', 'Paytm') AS PGName;
END$$
DELIMITER ;
