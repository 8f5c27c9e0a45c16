DROP PROCEDURE IF EXISTS MobGetPostalCodes;
DELIMITER $$
-- The post offices of Pincode as a drop-down: Text the name, Value the id.
CREATE PROCEDURE MobGetPostalCodes(IN p_json LONGTEXT)
BEGIN
  SELECT o.OfficeName AS Text, o.OfficeId AS Value
    FROM PostOffice o JOIN Pincode p ON p.PinId = o.PinId
   WHERE p.Pincode = JSON_VALUE(p_json, '$.Pincode') ORDER BY o.OfficeName;
END$$
DELIMITER ;
