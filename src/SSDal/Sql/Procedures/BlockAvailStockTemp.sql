DROP PROCEDURE IF EXISTS BlockAvailStockTemp;
DELIMITER $$
-- Holds a cart's stock for 10 minutes (see BlockStock).
CREATE PROCEDURE BlockAvailStockTemp(IN p_json LONGTEXT)
BEGIN
  CALL BlockStock(p_json, 10);
END$$
DELIMITER ;
