DROP PROCEDURE IF EXISTS MobCheckAvailStock;
DELIMITER $$
-- The stock check of a cart (see StockCheck).
CREATE PROCEDURE MobCheckAvailStock(IN p_json LONGTEXT)
BEGIN
  CALL StockCheck(p_json);
END$$
DELIMITER ;
