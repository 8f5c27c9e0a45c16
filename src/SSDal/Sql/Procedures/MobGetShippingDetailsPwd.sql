DROP PROCEDURE IF EXISTS MobGetShippingDetailsPwd;
DELIMITER $$
-- A user's shipping addresses (see ShippingAddressList).
CREATE PROCEDURE MobGetShippingDetailsPwd(IN p_json LONGTEXT)
BEGIN
  CALL ShippingAddressList(p_json);
END$$
DELIMITER ;
