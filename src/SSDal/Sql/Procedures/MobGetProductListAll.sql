DROP PROCEDURE IF EXISTS MobGetProductListAll;
DELIMITER $$
-- The product list of CategoryId, SubCatId, TagId and SearchText (each when given), as cards for the user FBONo.
CREATE PROCEDURE MobGetProductListAll(IN p_json LONGTEXT)
BEGIN
  CALL FillCards(p_json, 'FILTER');
  CALL ShowCards();
END$$
DELIMITER ;
