DROP PROCEDURE IF EXISTS GenerateOrder;
DELIMITER $$
-- Places an order for a held cart (see PlaceOrder).
CREATE PROCEDURE GenerateOrder(IN p_json LONGTEXT)
BEGIN
  CALL PlaceOrder(p_json);
END$$
DELIMITER ;
