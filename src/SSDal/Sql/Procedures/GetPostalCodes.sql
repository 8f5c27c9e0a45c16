DROP PROCEDURE IF EXISTS GetPostalCodes;
DELIMITER $$
-- The post offices of Pincode.
CREATE PROCEDURE GetPostalCodes(IN p_json LONGTEXT)
BEGIN
  SELECT o.OfficeId, o.OfficeName, p.Pincode
    FROM PostOffice o JOIN Pincode p ON p.PinId = o.PinId
   WHERE p.Pincode = JSON_VALUE(p_json, '$.Pincode') ORDER BY o.OfficeName;
END$$
DELIMITER ;
