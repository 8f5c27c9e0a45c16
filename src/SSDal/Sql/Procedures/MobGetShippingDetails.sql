DROP PROCEDURE IF EXISTS MobGetShippingDetails;
DELIMITER $$
-- A user's shipping addresses (see ShippingAddressList).
CREATE PROCEDURE MobGetShippingDetails(IN p_json LONGTEXT)
BEGIN
  CALL ShippingAddressList(p_json);
END$$
DELIMITER ;
