DROP PROCEDURE IF EXISTS CheckAvailStock;
DELIMITER $$
-- The stock check of a cart (see StockCheck).
CREATE PROCEDURE CheckAvailStock(IN p_json LONGTEXT)
BEGIN
  CALL StockCheck(p_json);
END$$
DELIMITER ;
