DROP PROCEDURE IF EXISTS StockCheck;
DELIMITER $$
-- The stock check of a cart (see FillCartLines), one row per line, result SUCCESS or FAILED with msg; or, with
-- OfferAction CHECKOFFER, the offer items that the cart earns. Shared by CheckAvailStock and MobCheckAvailStock.
CREATE PROCEDURE StockCheck(IN p_json LONGTEXT)
BEGIN
  CALL FillCartLines(p_json);
  IF IFNULL(JSON_VALUE(p_json, '$.OfferAction'), '') = 'CHECKOFFER' THEN
    SELECT g.OfferName AS posProductOfferName, 'OFFER' AS posProductType, o.Pincode AS pincode, IF(o.IsCounter, 2, 1) AS delvid,
           g.BuyProductId AS buyProductID, fp.ProductId AS productId, fp.ProductName AS productName, fp.SKUNo AS actualproductSKUNo,
           fp.SKUNo AS productSKUNo, fp.Code AS skuId, o.BaseBranch AS baseBranch, o.BranchId AS branchID, 0 AS caseCreditsPerUnit,
           AvailQty(fp.ProductId, o.BranchId) AS availQty, g.Gen AS saleQty, 0 AS prdUsedQty,
           fp.MaxOrdQty AS prdSaleLimit, fp.MRP AS ncpmrp, ROUND(fp.MRP * (100 - g.DiscountPer) / 100, 2) AS whpPrice,
           fp.MRP * g.Gen AS totalMRP, g.DiscountPer AS discountPer,
           ROUND(fp.MRP * g.Gen * g.DiscountPer / 100, 2) AS discountAmt,
           IF(o.IsInterState, 0, fp.GSTPer / 2) AS cgstPer, IF(o.IsInterState, 0, fp.GSTPer / 2) AS sgstPer, IF(o.IsInterState, fp.GSTPer, 0) AS igstPer,
           0 AS grossAmt, 0 AS gstAmt, ROUND(fp.MRP * g.Gen * (100 - g.DiscountPer) / 100, 2) AS netAmt,
           o.CC AS invoiceCCtotal, o.DeliveryCharges AS deliveryCharges, o.Total + o.DeliveryCharges AS finalNetAmt, fp.ProductType AS prdType,
           fp.ImgUrl AS imgUrl, g.Gen AS offerGen, ROW_NUMBER() OVER (ORDER BY g.Sno, g.OfferId) AS offerItemSno,
           g.OfferTypeID AS offerTypeID, g.DiscountPer AS offerDiscountPer,
           ROUND(fp.MRP * g.Gen * g.DiscountPer / 100, 2) AS offerDiscountAmt,
           EXISTS (SELECT 1 FROM CartLines c WHERE c.ProductId = fp.ProductId) AS isCart,
           IF(AvailQty(fp.ProductId, o.BranchId) > 0, 'Available', 'Not available') AS saleStatus, g.OfferName AS ActualOfferName,
           fp.IsVegetarian AS isSaleVegType, fp.HSNCode AS ASHSNCode, o.PurchaseLimit AS MaxOrdLmt, '' AS MaxOrdLmtMsg,
           IF(o.DeliveryCharges > 0, 'Home delivery charge', 'Free delivery') AS DeliveryChargeName, o.DeliveryCharges AS AddDeliveryCharges,
           IF(o.IsCounter, 'Counter', 'Home') AS Delv_Type
      FROM (SELECT l.Sno, l.ProductId AS BuyProductId, f.OfferId, f.OfferName, f.OfferTypeID, f.DiscountPer, f.FreeProductId,
                   f.FreeQty * FLOOR(l.Qty / f.MinQty) AS Gen
              FROM CartLines l JOIN Offer f ON f.BuyProductId = l.ProductId AND l.Qty >= f.MinQty AND CURDATE() BETWEEN f.FromDate AND f.ToDate) g
      JOIN CartOrder o JOIN Product fp ON fp.ProductId = g.FreeProductId
     ORDER BY g.Sno, g.OfferId;
  ELSE
    SELECT IF(l.Msg = '', 'SUCCESS', 'FAILED') AS result, o.Pincode AS pincode, IF(o.IsCounter, 2, 1) AS delvid, l.ProductId AS buyProductID,
           l.ProductId AS productId, l.ProductName AS productName, l.SKUNo AS actualproductSKUNo, l.SKUNo AS productSKUNo, l.Code AS skuId,
           o.BaseBranch AS baseBranch, o.BranchId AS branchID, l.CaseCreditsPerUnit AS caseCreditsPerUnit, l.AvailQty AS availQty,
           l.Qty AS saleQty, l.UsedQty AS prdUsedQty, l.MaxOrdQty AS prdSaleLimit, l.MRP AS ncpmrp,
           ROUND(l.MRP * (100 - l.DiscountPer) / 100, 2) AS whpPrice, l.TotalMRP AS totalMRP, l.DiscountPer AS discountPer,
           l.DiscountAmt AS discountAmt, IF(o.IsInterState, 0, l.GSTPer / 2) AS cgstPer, IF(o.IsInterState, 0, l.GSTPer / 2) AS sgstPer,
           IF(o.IsInterState, l.GSTPer, 0) AS igstPer, l.NetAmt - l.GSTAmt AS grossAmt, l.GSTAmt AS gstAmt, l.NetAmt AS netAmt,
           IF(l.Msg = '', 'Available', 'Not available') AS saleStatus, o.CC AS invoiceCCtotal, o.DeliveryCharges AS deliveryCharges,
           o.Total + o.DeliveryCharges AS finalNetAmt, IF(l.Msg = '', 'Available', l.Msg) AS msg, o.aS_NEWGUID, l.IsNCP AS sales_NCPFlag,
           IF(o.IsCounter, 2, 1) AS deliveryTypeID, 0 AS invoiceMinValue, o.BulkApprovedBy AS bulkPurchaseApprovedBy,
           o.BulkCCLimit AS bulkPurchaseCCLimitPM, o.CCAllowed AS maximumCCAllowedPM, o.MonthCC AS currentMonthCCs, l.ProductType AS prdType,
           l.ImgUrl AS imgUrl, IF(l.IsNCP, 'NCP', 'Regular') AS posProductType, IF(l.UsedQty + l.Qty > l.MaxOrdQty, 1, 0) AS isSaleLimit,
           IFNULL((SELECT SUM(f.FreeQty * FLOOR(l.Qty / f.MinQty)) FROM Offer f WHERE f.BuyProductId = l.ProductId AND l.Qty >= f.MinQty
                    AND CURDATE() BETWEEN f.FromDate AND f.ToDate), 0) AS offerGen,
           o.PGName AS pgName, l.IsVegetarian AS IsSaleVegType, l.HSNCode AS ASHSNCode,
           IF(EXISTS (SELECT 1 FROM Offer f WHERE f.BuyProductId = l.ProductId AND CURDATE() BETWEEN f.FromDate AND f.ToDate), 1, 0) AS MBLFBOOfferGen,
           o.PurchaseLimit AS MaxOrdLmt, IF(o.Total + o.DeliveryCharges > o.PurchaseLimit, CONCAT('Your purchase limit is ', o.PurchaseLimit), '') AS MaxOrdLmtMsg,
           IF(o.DeliveryCharges > 0, 'Home delivery charge', 'Free delivery') AS DeliveryChargeName, o.DeliveryCharges AS AddDeliveryCharges,
           IF(o.IsCounter, 'Counter', 'Home') AS Delv_Type
      FROM CartLines l JOIN CartOrder o ORDER BY l.Sno;
  END IF;
END$$
DELIMITER ;
