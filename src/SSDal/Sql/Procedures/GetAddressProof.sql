DROP PROCEDURE IF EXISTS GetAddressProof;
DELIMITER $$
-- The proof documents of Type (Address or Age), or all of them.
CREATE PROCEDURE GetAddressProof(IN p_json LONGTEXT)
BEGIN
  DECLARE v_type VARCHAR(10) DEFAULT IFNULL(JSON_VALUE(p_json, '$.Type'), '');
  SELECT AddressProofId, Name, Type FROM ProofType WHERE v_type IN ('', Type) ORDER BY AddressProofId;
END$$
DELIMITER ;
