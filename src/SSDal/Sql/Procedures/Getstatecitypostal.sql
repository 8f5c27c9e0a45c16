DROP PROCEDURE IF EXISTS Getstatecitypostal;
DELIMITER $$
-- State, city and post office of each post office of Pincode.
CREATE PROCEDURE Getstatecitypostal(IN p_json LONGTEXT)
BEGIN
  SELECT s.StateName, c.CityName, o.OfficeName AS PostalName
    FROM Pincode p JOIN City c ON c.CityId = p.CityId JOIN State s ON s.StateId = c.StateId JOIN PostOffice o ON o.PinId = p.PinId
   WHERE p.Pincode = JSON_VALUE(p_json, '$.Pincode') ORDER BY o.OfficeName;
END$$
DELIMITER ;
