DROP PROCEDURE IF EXISTS MobBlockAvailStock;
DELIMITER $$
-- Holds a cart's stock for 30 minutes (see BlockStock).
CREATE PROCEDURE MobBlockAvailStock(IN p_json LONGTEXT)
BEGIN
  CALL BlockStock(p_json, 30);
END$$
DELIMITER ;
