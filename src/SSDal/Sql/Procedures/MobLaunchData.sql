DROP PROCEDURE IF EXISTS MobLaunchData;
DELIMITER $$
-- The app's launch screen for the user FBONo, by Action:
--   All: new arrivals, banners, categories, favourites, best sellers, the status of the user's last order
--   BestSellerOnly: best sellers, banners, categories, favourites
--   Product: ProductId's details, its images, related products, the variants of its MasterSKU
--   otherwise: the products of CategoryId and/or TagId
CREATE PROCEDURE MobLaunchData(IN p_json LONGTEXT)
BEGIN
  DECLARE v_action VARCHAR(20) DEFAULT IFNULL(JSON_VALUE(p_json, '$.Action'), '');
  DECLARE v_user VARCHAR(40) DEFAULT IFNULL(JSON_VALUE(p_json, '$.FBONo'), '');
  DECLARE v_pid INT DEFAULT JSON_VALUE(p_json, '$.ProductId');
  IF v_action IN ('All', 'BestSellerOnly') THEN
    CALL FillCards(p_json, IF(v_action = 'All', 'NEW', 'BEST'));
    CALL ShowCards();
    SELECT BannerImage FROM Banner WHERE IsActive = 1 ORDER BY SortOrder;
    SELECT CategoryId, Name FROM Category ORDER BY SortOrder, Name;
    CALL FillCards(p_json, 'FAV');
    CALL ShowCards();
    IF v_action = 'All' THEN
      CALL FillCards(p_json, 'BEST');
      CALL ShowCards();
      SELECT IFNULL((SELECT CONCAT('Order ', OrderNo, ': ', BillStatus) FROM Bill WHERE UserNo = v_user ORDER BY BillID DESC LIMIT 1),
                    'No orders yet') AS Orderstatus;
    END IF;
  ELSEIF v_action = 'Product' THEN
    CALL ProductDetail(p_json);
    SELECT ImageUrl FROM ProductImage WHERE ProductId = v_pid ORDER BY SortOrder;
    CALL FillCards(p_json, 'RELATED');
    CALL ShowCards();
    SELECT a.AttributeID, a.AttributeCode, a.AttributeName, o.OptionID, o.OptionCode, o.OptionValue, p.ProductId,
           IF(p.ProductId = v_pid, 1, 0) AS IsSelect, p.Code AS Pcode, IF(AvailQty(p.ProductId, UserBranch(v_user)) > 0, 0, 1) AS IsDisable
      FROM Product p JOIN AttributeOption o ON o.OptionID = p.OptionID JOIN Attribute a ON a.AttributeID = o.AttributeID
     WHERE p.IsActive = 1 AND p.MasterSKU = (SELECT MasterSKU FROM Product WHERE ProductId = v_pid)
     ORDER BY o.OptionID;
  ELSE
    CALL FillCards(p_json, 'FILTER');
    CALL ShowCards();
  END IF;
END$$
DELIMITER ;
