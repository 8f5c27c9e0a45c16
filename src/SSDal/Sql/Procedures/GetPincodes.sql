DROP PROCEDURE IF EXISTS GetPincodes;
DELIMITER $$
-- The pincodes of CityId (all of them without one), with city, state and the branch that serves them.
CREATE PROCEDURE GetPincodes(IN p_json LONGTEXT)
BEGIN
  DECLARE v_city INT DEFAULT JSON_VALUE(p_json, '$.CityId');
  SELECT p.PinId, p.Pincode, c.CityId, c.CityName, s.StateId, s.StateName, p.StockRDOID
    FROM Pincode p JOIN City c ON c.CityId = p.CityId JOIN State s ON s.StateId = c.StateId
   WHERE v_city IS NULL OR c.CityId = v_city ORDER BY p.Pincode;
END$$
DELIMITER ;
