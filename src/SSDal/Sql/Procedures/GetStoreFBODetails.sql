DROP PROCEDURE IF EXISTS GetStoreFBODetails;
DELIMITER $$
-- The FBO behind the online store StoreName, for a visitor of its link.
CREATE PROCEDURE GetStoreFBODetails(IN p_json LONGTEXT)
BEGIN
  SELECT f.FBONo, TRIM(CONCAT(f.FirstName, ' ', f.LastName)) AS Name, f.StoreName, f.Mobile1 AS Mobile, f.Email, c.CityName, f.ProfPic
    FROM FBO f JOIN Pincode p ON p.PinId = f.PinId JOIN City c ON c.CityId = p.CityId
   WHERE f.StoreName = LOWER(TRIM(JSON_VALUE(p_json, '$.StoreName'))) AND f.Status = 'Active';
END$$
DELIMITER ;
