DROP PROCEDURE IF EXISTS GetProductList;
DELIMITER $$
-- The product list of CategoryId, SubCatId, TagId and SearchText (each when given), as cards for UserNo.
CREATE PROCEDURE GetProductList(IN p_json LONGTEXT)
BEGIN
  CALL FillCards(p_json, 'FILTER');
  CALL ShowCards();
END$$
DELIMITER ;
