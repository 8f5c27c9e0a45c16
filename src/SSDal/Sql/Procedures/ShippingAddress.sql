DROP PROCEDURE IF EXISTS ShippingAddress;
DELIMITER $$
-- Adds or changes a shipping address (see SaveShippingAddress).
CREATE PROCEDURE ShippingAddress(IN p_json LONGTEXT)
BEGIN
  CALL SaveShippingAddress(p_json);
END$$
DELIMITER ;
