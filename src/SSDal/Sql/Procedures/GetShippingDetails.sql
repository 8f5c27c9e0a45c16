DROP PROCEDURE IF EXISTS GetShippingDetails;
DELIMITER $$
-- A user's shipping addresses (see ShippingAddressList).
CREATE PROCEDURE GetShippingDetails(IN p_json LONGTEXT)
BEGIN
  CALL ShippingAddressList(p_json);
END$$
DELIMITER ;
