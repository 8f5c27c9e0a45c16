DROP PROCEDURE IF EXISTS MobGenerateOrder;
DELIMITER $$
-- Places an order for a held cart (see PlaceOrder).
CREATE PROCEDURE MobGenerateOrder(IN p_json LONGTEXT)
BEGIN
  CALL PlaceOrder(p_json);
END$$
DELIMITER ;
