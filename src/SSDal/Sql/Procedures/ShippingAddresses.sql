DROP PROCEDURE IF EXISTS SaveShippingAddress;
DROP PROCEDURE IF EXISTS ShippingAddressList;
DELIMITER $$
-- Adds a shipping address of the user FBONo (or UserNo), or changes the one that ShipID names: Name, Residence,
-- MobileNo, Mobile2, Email, Pincode, PostOfficeId, GSTIN, IsDefault (the default one is used when an order names none),
-- IsActive (0 removes it). Answers MSG and the address ID. Shared by ShippingAddress and MobShippingAddress.
CREATE PROCEDURE SaveShippingAddress(IN p_json LONGTEXT)
BEGIN
  DECLARE v_user VARCHAR(40) DEFAULT COALESCE(JSON_VALUE(p_json, '$.FBONo'), JSON_VALUE(p_json, '$.UserNo'), '');
  DECLARE v_id INT DEFAULT NULLIF(JSON_VALUE(p_json, '$.ShipID'), '');
  DECLARE v_pin INT DEFAULT (SELECT PinId FROM Pincode WHERE Pincode = JSON_VALUE(p_json, '$.Pincode'));
  DECLARE v_default INT DEFAULT IFNULL(JSON_VALUE(p_json, '$.IsDefault'), '0') IN ('1', 'true');
  DECLARE v_msg VARCHAR(100) DEFAULT NULL;
  IF NOT EXISTS (SELECT 1 FROM Users WHERE UserNo = v_user) THEN SET v_msg = 'Invalid user';
  ELSEIF v_id IS NOT NULL AND NOT EXISTS (SELECT 1 FROM ShippingAddress WHERE ShipID = v_id AND UserNo = v_user) THEN SET v_msg = 'Invalid address';
  ELSEIF v_pin IS NULL THEN SET v_msg = 'Invalid pincode';
  ELSEIF IFNULL(JSON_VALUE(p_json, '$.Name'), '') = '' OR IFNULL(JSON_VALUE(p_json, '$.Residence'), '') = '' THEN SET v_msg = 'Enter the name and address';
  ELSE
    IF v_default THEN UPDATE ShippingAddress SET IsDefault = 0 WHERE UserNo = v_user; END IF;
    IF v_id IS NULL THEN
      INSERT INTO ShippingAddress (UserNo, Name, Residence, MobileNo, PinId) VALUES (v_user, '', '', '', v_pin);
      SET v_id = LAST_INSERT_ID();
    END IF;
    UPDATE ShippingAddress SET Name = JSON_VALUE(p_json, '$.Name'), Residence = JSON_VALUE(p_json, '$.Residence'),
           MobileNo = IFNULL(JSON_VALUE(p_json, '$.MobileNo'), ''), Mobile2 = IFNULL(JSON_VALUE(p_json, '$.Mobile2'), ''),
           Email = IFNULL(JSON_VALUE(p_json, '$.Email'), ''), PinId = v_pin,
           PostOfficeId = (SELECT OfficeId FROM PostOffice WHERE OfficeId = JSON_VALUE(p_json, '$.PostOfficeId') AND PinId = v_pin),
           GSTIN = IFNULL(JSON_VALUE(p_json, '$.GSTIN'), ''), IsDefault = v_default,
           IsActive = IFNULL(JSON_VALUE(p_json, '$.IsActive'), '1') NOT IN ('0', 'false')
     WHERE ShipID = v_id;
  END IF;
  SELECT IFNULL(v_msg, 'Address saved') AS MSG, IF(v_msg IS NULL, v_id, 0) AS ID;
END$$

-- The active shipping addresses of the user FBONo (or UserNo), the default first.
-- Shared by GetShippingDetails, MobGetShippingDetails and MobGetShippingDetailsPwd.
CREATE PROCEDURE ShippingAddressList(IN p_json LONGTEXT)
BEGIN
  DECLARE v_user VARCHAR(40) DEFAULT COALESCE(JSON_VALUE(p_json, '$.FBONo'), JSON_VALUE(p_json, '$.UserNo'), '');
  SELECT a.ShipID, a.Name, a.Residence, a.MobileNo, s.StateId, s.StateName, c.CityId, c.CityName, p.PinId AS PINID, p.Pincode,
         IF(a.IsDefault, 'checked', '') AS Checked, a.GSTIN, a.Mobile2, a.Email, a.PostOfficeId, IFNULL(o.OfficeName, '') AS PostOffice,
         a.IsDefault, IF(a.IsActive, 'Active', 'Inactive') AS Status, a.IsActive
    FROM ShippingAddress a JOIN Pincode p ON p.PinId = a.PinId JOIN City c ON c.CityId = p.CityId JOIN State s ON s.StateId = c.StateId
    LEFT JOIN PostOffice o ON o.OfficeId = a.PostOfficeId
   WHERE a.UserNo = v_user AND a.IsActive = 1 ORDER BY a.IsDefault DESC, a.ShipID;
END$$
DELIMITER ;
