DROP PROCEDURE IF EXISTS GetMobFBOKYC;
DELIMITER $$
-- Records the KYC documents that the app uploaded for FBOID (FBO id or number): the saved file names of the address
-- proof (AddressProofId) front and back, the age proof (AgeProofId) front and back and the signed form's scan.
-- A new upload of an item replaces the old one and waits for approval again.
CREATE PROCEDURE GetMobFBOKYC(IN p_json LONGTEXT)
BEGIN
  DECLARE v_id INT DEFAULT (SELECT FBOId FROM FBO WHERE IFNULL(JSON_VALUE(p_json, '$.FBOID'), '') IN (FBOId, FBONo));
  IF v_id IS NULL THEN
    SELECT 'FAILED' AS result, 'Invalid FBO' AS Msg;
  ELSE
    REPLACE INTO FBOKYC (FBOId, TypeId, ProofId, FileName)
    SELECT v_id, t.TypeId, (SELECT AddressProofId FROM ProofType WHERE AddressProofId = IF(t.TypeId <= 2, JSON_VALUE(p_json, '$.AddressProofId'), JSON_VALUE(p_json, '$.AgeProofId'))), t.FileName
      FROM (SELECT 1 AS TypeId, JSON_VALUE(p_json, '$.ImageAddressAliasName') AS FileName
            UNION ALL SELECT 2, JSON_VALUE(p_json, '$.ImageAddressAliasNameback')
            UNION ALL SELECT 3, JSON_VALUE(p_json, '$.ImageAgeAliasName')
            UNION ALL SELECT 4, JSON_VALUE(p_json, '$.ImageAgeAliasNameback')
            UNION ALL SELECT 5, JSON_VALUE(p_json, '$.Imagescancopy')) t
     WHERE IFNULL(t.FileName, '') <> '';
    IF ROW_COUNT() > 0 THEN UPDATE FBO SET KYCStatus = 'Uploaded' WHERE FBOId = v_id; END IF;
    SELECT 'SUCCESS' AS result, CONCAT((SELECT COUNT(*) FROM FBOKYC WHERE FBOId = v_id), ' KYC documents on record') AS Msg;
  END IF;
END$$
DELIMITER ;
