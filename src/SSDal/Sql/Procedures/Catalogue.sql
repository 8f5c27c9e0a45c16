DROP FUNCTION IF EXISTS UserBranch;
DROP FUNCTION IF EXISTS AvailQty;
DROP FUNCTION IF EXISTS IsFav;
DROP FUNCTION IF EXISTS ProductRating;
DROP PROCEDURE IF EXISTS FillCards;
DELIMITER $$
-- The branch that stocks a login's pincode (the first branch when it has none).
CREATE FUNCTION UserBranch(p_user VARCHAR(40)) RETURNS INT READS SQL DATA
BEGIN
  RETURN IFNULL((SELECT p.StockRDOID FROM Users u JOIN Pincode p ON p.Pincode = u.Pincode WHERE u.UserNo = p_user), 1);
END$$

-- A branch's stock of a product less what carts and unpaid orders hold.
CREATE FUNCTION AvailQty(p_product INT, p_branch INT) RETURNS INT READS SQL DATA
BEGIN
  RETURN IFNULL((SELECT Qty FROM Stock WHERE ProductId = p_product AND BranchId = p_branch), 0)
       - IFNULL((SELECT SUM(b.Qty) FROM StockBlock b LEFT JOIN Bill o ON o.BillID = b.BillID
                  WHERE b.ProductId = p_product AND b.BranchId = p_branch
                    AND IF(b.BillID IS NULL, b.ExpiresAt > NOW(), o.BillStatus = 'PENDING')), 0);
END$$

CREATE FUNCTION IsFav(p_user VARCHAR(40), p_product INT) RETURNS INT READS SQL DATA
BEGIN
  RETURN EXISTS (SELECT 1 FROM Favorite WHERE UserNo = p_user AND ProductId = p_product);
END$$

-- The average of a product's ratings, 0 without reviews.
CREATE FUNCTION ProductRating(p_product INT) RETURNS DECIMAL(3,1) READS SQL DATA
BEGIN
  RETURN IFNULL((SELECT ROUND(AVG(Ratings), 1) FROM Review WHERE ProductId = p_product), 0);
END$$

-- Fills the temporary table Cards, in the list's order (Seq), with the product cards that a list shows to the user
-- (FBONo or UserNo of the request):
-- p_kind NEW (newest ten), BEST (ten most sold), FAV (the user's favourites), RELATED (same sub-category as ProductId),
-- or FILTER (CategoryId, SubCatId, TagId, SearchText of the request, each when given).
CREATE PROCEDURE FillCards(IN p_json LONGTEXT, IN p_kind VARCHAR(10))
BEGIN
  DECLARE v_user VARCHAR(40) DEFAULT COALESCE(JSON_VALUE(p_json, '$.FBONo'), JSON_VALUE(p_json, '$.UserNo'), '');
  DECLARE v_branch INT DEFAULT UserBranch(v_user);
  DECLARE v_pid INT DEFAULT JSON_VALUE(p_json, '$.ProductId');
  DECLARE v_cat INT DEFAULT NULLIF(JSON_VALUE(p_json, '$.CategoryId'), '');
  DECLARE v_sub INT DEFAULT NULLIF(JSON_VALUE(p_json, '$.SubCatId'), '');
  DECLARE v_tag INT DEFAULT NULLIF(JSON_VALUE(p_json, '$.TagId'), '');
  DECLARE v_text VARCHAR(100) DEFAULT IFNULL(JSON_VALUE(p_json, '$.SearchText'), '');
  DECLARE v_limit INT DEFAULT IF(p_kind IN ('NEW', 'BEST'), 10, 1000);
  DROP TEMPORARY TABLE IF EXISTS Cards;
  CREATE TEMPORARY TABLE Cards (Seq INT AUTO_INCREMENT PRIMARY KEY)
  SELECT p.ProductId, p.TradeMarks, p.DisplayName, p.MRP, p.ImgUrl, p.MasterSKU, p.CaseCreditsPerUnit,
         ProductRating(p.ProductId) AS Rating, IsFav(v_user, p.ProductId) AS IsFav, p.AvailQty, IF(p.AvailQty > 0, 1, 0) AS IsStockAvail,
         IF(p.AvailQty > 0, 'In stock', 'Out of stock') AS StockMsg, p.CategoryId, p.SubCatId
    FROM (SELECT Product.*, AvailQty(ProductId, v_branch) AS AvailQty FROM Product) p
   WHERE p.IsActive = 1 AND CASE p_kind
         WHEN 'FAV' THEN IsFav(v_user, p.ProductId)
         WHEN 'RELATED' THEN p.SubCatId = (SELECT SubCatId FROM Product WHERE ProductId = v_pid) AND p.ProductId <> v_pid
         WHEN 'FILTER' THEN (v_cat IS NULL OR p.CategoryId = v_cat) AND (v_sub IS NULL OR p.SubCatId = v_sub)
                        AND (v_tag IS NULL OR EXISTS (SELECT 1 FROM ProductTag t WHERE t.ProductId = p.ProductId AND t.TagId = v_tag))
                        AND p.DisplayName LIKE CONCAT('%', v_text, '%')
         ELSE 1 END
   ORDER BY IF(p_kind = 'NEW', p.CreatedDate, NULL) DESC,
            IF(p_kind = 'BEST', (SELECT IFNULL(SUM(i.Qty), 0) FROM BillItem i JOIN Bill b ON b.BillID = i.BillID
                                  WHERE i.ProductId = p.ProductId AND b.BillStatus = 'PAID'), NULL) DESC,
            IF(p_kind = 'BEST', ProductRating(p.ProductId), NULL) DESC, p.DisplayName
   LIMIT v_limit;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS ProductDetail;
DELIMITER $$
-- One product's details as the product page reads them (dotted names are the app's own).
CREATE PROCEDURE ProductDetail(IN p_json LONGTEXT)
BEGIN
  DECLARE v_user VARCHAR(40) DEFAULT COALESCE(JSON_VALUE(p_json, '$.FBONo'), JSON_VALUE(p_json, '$.UserNo'), '');
  DECLARE v_branch INT DEFAULT UserBranch(v_user);
  SELECT p.ProductName, p.DisplayName, p.ShortDescription, p.LongDescription, p.MasterSKU, p.SubCatId AS SubCatID,
         p.ProductId AS `Product.ProductId`, p.ProductName AS `Product.ProductName`, p.Code AS `Product.Code`,
         p.CategoryId AS `Product.CategoryId`, c.Name AS `Product.CategoryName`, p.SubCatId AS `Product.SubCategoryId`,
         s.Name AS `Product.SubCategoryName`, p.MRP, p.ImgUrl AS `Product.ImgUrl`, p.NETContent AS `Product.NETContent`,
         p.CaseCreditsPerUnit AS `Product.CaseCreditsPerUnit`, p.IsVegetarian AS `Product.IsVegetarian`, p.GSTPer,
         p.SKUNo AS SKUId, ProductRating(p.ProductId) AS Rating, IsFav(v_user, p.ProductId) AS IsFav, p.OptionID,
         p.AvailQty, IF(p.AvailQty > 0, 1, 0) AS IsStockAvail, IF(p.AvailQty > 0, 'In stock', 'Out of stock') AS StockMsg,
         p.ProductType, p.InstructionForUse
    FROM (SELECT Product.*, AvailQty(ProductId, v_branch) AS AvailQty FROM Product) p JOIN Category c ON c.CategoryId = p.CategoryId JOIN SubCategory s ON s.SubCatId = p.SubCatId
   WHERE p.ProductId = JSON_VALUE(p_json, '$.ProductId') AND p.IsActive = 1;
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS CardsJson;
DELIMITER $$
-- The cards that FillCards left, as a JSON array in their order.
CREATE PROCEDURE CardsJson(OUT p_out LONGTEXT)
BEGIN
  SET p_out = (SELECT IFNULL(JSON_ARRAYAGG(JSON_OBJECT('ProductId', ProductId, 'TradeMarks', TradeMarks, 'DisplayName', DisplayName,
                 'MRP', MRP, 'ImgUrl', ImgUrl, 'MasterSKU', MasterSKU, 'CaseCreditsPerUnit', CaseCreditsPerUnit, 'Rating', Rating,
                 'IsFav', IsFav, 'AvailQty', AvailQty, 'IsStockAvail', IsStockAvail, 'StockMsg', StockMsg,
                 'CategoryId', CategoryId, 'SubCatId', SubCatId) ORDER BY Seq), '[]') FROM Cards);
END$$
DELIMITER ;

DROP PROCEDURE IF EXISTS ShowCards;
DELIMITER $$
-- The cards that FillCards left, as a result set in their order.
CREATE PROCEDURE ShowCards()
BEGIN
  SELECT ProductId, TradeMarks, DisplayName, MRP, ImgUrl, MasterSKU, CaseCreditsPerUnit, Rating, IsFav, AvailQty, IsStockAvail,
         StockMsg, CategoryId, SubCatId
    FROM Cards ORDER BY Seq;
END$$
DELIMITER ;
