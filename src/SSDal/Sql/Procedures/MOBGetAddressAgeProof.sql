DROP PROCEDURE IF EXISTS MOBGetAddressAgeProof;
DELIMITER $$
-- The address proofs, the age proofs, and the KYC documents of FBOID (FBO id or number) with their status.
CREATE PROCEDURE MOBGetAddressAgeProof(IN p_json LONGTEXT)
BEGIN
  DECLARE v_fbo VARCHAR(20) DEFAULT IFNULL(JSON_VALUE(p_json, '$.FBOID'), '');
  SELECT AddressProofId, Name, Type FROM ProofType WHERE Type = 'Address' ORDER BY AddressProofId;
  SELECT AddressProofId, Name, Type FROM ProofType WHERE Type = 'Age' ORDER BY AddressProofId;
  SELECT 'SUCCESS' AS Result, k.FileName AS Msg, k.TypeId, ELT(k.StatusId, 'Uploaded', 'Approved', 'Rejected') AS KYCItemStatus,
         k.StatusId AS KYCItemStatusId, f.KYCStatus, k.Remarks, t.TypeName
    FROM FBO f JOIN FBOKYC k ON k.FBOId = f.FBOId JOIN KYCItemType t ON t.TypeId = k.TypeId
   WHERE v_fbo IN (f.FBOId, f.FBONo) ORDER BY k.TypeId;
END$$
DELIMITER ;
