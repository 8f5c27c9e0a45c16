DROP PROCEDURE IF EXISTS MobGetProductListAllJson;
DELIMITER $$
-- The product list (CategoryId, SubCatId, TagId, SearchText) for the user FBONo as a JSON object.
CREATE PROCEDURE MobGetProductListAllJson(IN p_json LONGTEXT)
BEGIN
  DECLARE v_cards LONGTEXT;
  CALL FillCards(p_json, 'FILTER');
  CALL CardsJson(v_cards);
  SELECT JSON_OBJECT('Products', JSON_EXTRACT(v_cards, '$')) AS Products;
END$$
DELIMITER ;
