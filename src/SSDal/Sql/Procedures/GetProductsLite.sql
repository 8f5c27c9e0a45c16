DROP PROCEDURE IF EXISTS GetProductsLite;
DELIMITER $$
-- The product list (CategoryId, SubCatId, TagId, SearchText) with only the names, codes and prices, for a quick order.
CREATE PROCEDURE GetProductsLite(IN p_json LONGTEXT)
BEGIN
  CALL FillCards(p_json, 'FILTER');
  SELECT c.ProductId, p.Code, c.DisplayName, c.MasterSKU, c.MRP, c.CaseCreditsPerUnit, c.IsStockAvail
    FROM Cards c JOIN Product p ON p.ProductId = c.ProductId ORDER BY c.Seq;
END$$
DELIMITER ;
