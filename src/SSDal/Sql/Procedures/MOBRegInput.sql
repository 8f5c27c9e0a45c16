DROP PROCEDURE IF EXISTS MOBRegInput;
DELIMITER $$
-- Action StateCities: for Pincode, its state and branch, the cities of the state and the post offices of the
-- pincode (no result at all for an unknown pincode). Action AgeAddressPrfs: the address proofs, then the age proofs.
CREATE PROCEDURE MOBRegInput(IN p_json LONGTEXT)
BEGIN
  DECLARE v_action VARCHAR(20) DEFAULT IFNULL(JSON_VALUE(p_json, '$.Action'), '');
  DECLARE v_pin INT DEFAULT (SELECT PinId FROM Pincode WHERE Pincode = JSON_VALUE(p_json, '$.Pincode'));
  DECLARE v_state INT DEFAULT (SELECT c.StateId FROM Pincode p JOIN City c ON c.CityId = p.CityId WHERE p.PinId = v_pin);
  IF v_action = 'StateCities' AND v_pin IS NOT NULL THEN
    SELECT s.StateId AS Stateid, s.StateName, p.PinId, p.StockRDOID
      FROM Pincode p JOIN State s ON s.StateId = v_state WHERE p.PinId = v_pin;
    SELECT CityId, CityName FROM City WHERE StateId = v_state ORDER BY CityName;
    SELECT OfficeId, OfficeName AS name FROM PostOffice WHERE PinId = v_pin ORDER BY OfficeName;
  ELSEIF v_action = 'AgeAddressPrfs' THEN
    SELECT AddressProofId, Name AS name FROM ProofType WHERE Type = 'Address' ORDER BY AddressProofId;
    SELECT AddressProofId, Name AS name FROM ProofType WHERE Type = 'Age' ORDER BY AddressProofId;
  END IF;
END$$
DELIMITER ;
