DROP PROCEDURE IF EXISTS UpdateFBODetails;
DELIMITER $$
-- Changes the FBO FBONo's contact details, each when given: Email, Mobile2, Address1 to Address4, Pincode, PostOfficeId.
-- The login's e-mail follows; a new e-mail must not be another user's. Answers one message.
CREATE PROCEDURE UpdateFBODetails(IN p_json LONGTEXT)
BEGIN
  DECLARE v_no VARCHAR(40) DEFAULT IFNULL(JSON_VALUE(p_json, '$.FBONo'), '');
  DECLARE v_email VARCHAR(150) DEFAULT JSON_VALUE(p_json, '$.Email');
  DECLARE v_pin INT DEFAULT (SELECT PinId FROM Pincode WHERE Pincode = JSON_VALUE(p_json, '$.Pincode'));
  IF NOT EXISTS (SELECT 1 FROM FBO WHERE FBONo = v_no) THEN
    SELECT 'Invalid FBO' AS Msg;
  ELSEIF JSON_VALUE(p_json, '$.Pincode') IS NOT NULL AND v_pin IS NULL THEN
    SELECT 'Invalid pincode' AS Msg;
  ELSEIF v_email IS NOT NULL AND (v_email NOT LIKE '%_@_%._%' OR EXISTS (SELECT 1 FROM Users WHERE Email = v_email AND UserNo <> v_no)) THEN
    SELECT 'Invalid or used e-mail' AS Msg;
  ELSE
    UPDATE FBO SET Email = IFNULL(v_email, Email), Mobile2 = IFNULL(JSON_VALUE(p_json, '$.Mobile2'), Mobile2),
           Address1 = IFNULL(JSON_VALUE(p_json, '$.Address1'), Address1), Address2 = IFNULL(JSON_VALUE(p_json, '$.Address2'), Address2),
           Address3 = IFNULL(JSON_VALUE(p_json, '$.Address3'), Address3), Address4 = IFNULL(JSON_VALUE(p_json, '$.Address4'), Address4),
           PostOfficeId = IF(v_pin IS NULL, PostOfficeId, (SELECT OfficeId FROM PostOffice WHERE OfficeId = JSON_VALUE(p_json, '$.PostOfficeId') AND PinId = v_pin)),
           PinId = IFNULL(v_pin, PinId)
     WHERE FBONo = v_no;
    UPDATE Users SET Email = IFNULL(v_email, Email), Pincode = IFNULL(JSON_VALUE(p_json, '$.Pincode'), Pincode) WHERE UserNo = v_no;
    SELECT 'Profile updated' AS Msg;
  END IF;
END$$
DELIMITER ;
