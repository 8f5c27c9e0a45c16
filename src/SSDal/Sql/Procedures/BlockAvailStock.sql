DROP PROCEDURE IF EXISTS BlockAvailStock;
DELIMITER $$
-- Holds a cart's stock for 30 minutes (see BlockStock).
CREATE PROCEDURE BlockAvailStock(IN p_json LONGTEXT)
BEGIN
  CALL BlockStock(p_json, 30);
END$$
DELIMITER ;
