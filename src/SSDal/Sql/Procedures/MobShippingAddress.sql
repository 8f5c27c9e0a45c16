DROP PROCEDURE IF EXISTS MobShippingAddress;
DELIMITER $$
-- Adds or changes a shipping address (see SaveShippingAddress).
CREATE PROCEDURE MobShippingAddress(IN p_json LONGTEXT)
BEGIN
  CALL SaveShippingAddress(p_json);
END$$
DELIMITER ;
