DROP PROCEDURE IF EXISTS GetRelatedProducts;
DELIMITER $$
-- The other products of ProductId's sub-category, as cards for UserNo.
CREATE PROCEDURE GetRelatedProducts(IN p_json LONGTEXT)
BEGIN
  CALL FillCards(p_json, 'RELATED');
  CALL ShowCards();
END$$
DELIMITER ;
