DROP PROCEDURE IF EXISTS RegisterFBO;
DELIMITER $$
-- Registers a new FBO under the sponsor whose FBO number is SponsorNo, with a login (UserType 1, user number = FBO
-- number, Password). PAN, mobile and e-mail must be new, the pincode known. Answers result 'Success' with the
-- registration (FBORegistration), or result = the reason. Shared by MobInsUpdFBO and MobInsUpdFBOJson.
CREATE PROCEDURE RegisterFBO(IN p_json LONGTEXT)
BEGIN
  DECLARE v_sponsor INT DEFAULT (SELECT FBOId FROM FBO WHERE FBONo = JSON_VALUE(p_json, '$.SponsorNo'));
  DECLARE v_pin INT DEFAULT (SELECT PinId FROM Pincode WHERE Pincode = JSON_VALUE(p_json, '$.Pincode'));
  DECLARE v_pan VARCHAR(10) DEFAULT UPPER(IFNULL(JSON_VALUE(p_json, '$.PANNo'), ''));
  DECLARE v_mobile VARCHAR(15) DEFAULT IFNULL(JSON_VALUE(p_json, '$.Mobile1'), '');
  DECLARE v_email VARCHAR(150) DEFAULT IFNULL(JSON_VALUE(p_json, '$.Email'), '');
  DECLARE v_dob VARCHAR(20) DEFAULT IFNULL(JSON_VALUE(p_json, '$.DateOfBirth'), '');
  DECLARE v_result VARCHAR(200) DEFAULT 'Success';
  DECLARE v_id INT;

  IF v_sponsor IS NULL THEN SET v_result = 'Invalid sponsor';
  ELSEIF v_pin IS NULL THEN SET v_result = 'Invalid pincode';
  ELSEIF IFNULL(JSON_VALUE(p_json, '$.FirstName'), '') = '' THEN SET v_result = 'Enter the first name';
  ELSEIF EXISTS (SELECT 1 FROM FBO WHERE PANNo = v_pan) THEN SET v_result = 'PAN already registered';
  ELSEIF EXISTS (SELECT 1 FROM Users WHERE Mobile = v_mobile) THEN SET v_result = 'Mobile already registered';
  ELSEIF EXISTS (SELECT 1 FROM Users WHERE Email = v_email) THEN SET v_result = 'E-mail already registered';
  ELSE
    INSERT INTO FBO (SponsorFBOId, Salutation, FirstName, LastName, MotherMaidenName, MaritalStatus, DateOfBirth,
                     Address1, Address2, Address3, Address4, PinId, PostOfficeId, Mobile1, Mobile2, Email, PANNo, AadharNo,
                     NationalityCode, DispatchId, AgeProof, Latitude, Longitude, IpAddress, PurchaseLimit)
    VALUES (v_sponsor, IFNULL(JSON_VALUE(p_json, '$.Salutation'), ''), JSON_VALUE(p_json, '$.FirstName'),
            IFNULL(JSON_VALUE(p_json, '$.LastName'), ''), IFNULL(JSON_VALUE(p_json, '$.mothermedian'), ''),
            IFNULL(JSON_VALUE(p_json, '$.MaritalStatus'), 1),
            COALESCE(IF(v_dob REGEXP '^[0-9]{4}-', STR_TO_DATE(LEFT(v_dob, 10), '%Y-%m-%d'), NULL),
                     IF(v_dob REGEXP '^[0-9]{2}[-/][0-9]{2}[-/][0-9]{4}$', STR_TO_DATE(REPLACE(v_dob, '-', '/'), '%d/%m/%Y'), NULL)),
            IFNULL(JSON_VALUE(p_json, '$.Address1'), ''), IFNULL(JSON_VALUE(p_json, '$.Address2'), ''),
            IFNULL(JSON_VALUE(p_json, '$.Address3'), ''), IFNULL(JSON_VALUE(p_json, '$.Address4'), ''), v_pin,
            (SELECT OfficeId FROM PostOffice WHERE OfficeId = JSON_VALUE(p_json, '$.PostalOfficeId') AND PinId = v_pin),
            v_mobile, IFNULL(JSON_VALUE(p_json, '$.Mobile2'), ''), v_email, v_pan, IFNULL(JSON_VALUE(p_json, '$.AAdharCardNo'), ''),
            IFNULL((SELECT Code FROM Nationality WHERE Code = JSON_VALUE(p_json, '$.NationalityCode')), 'IN'),
            IFNULL((SELECT Did FROM DispatchMode WHERE Did = JSON_VALUE(p_json, '$.MailerDispatch')), (SELECT Did FROM DispatchMode WHERE IsDefault = 1)),
            JSON_VALUE(p_json, '$.AgeProof'), IFNULL(JSON_VALUE(p_json, '$.Latitude'), ''), IFNULL(JSON_VALUE(p_json, '$.Longitude'), ''),
            IFNULL(JSON_VALUE(p_json, '$.IpAddress'), ''), (SELECT Value FROM Setting WHERE Name = 'FBOPurchaseLimit'));
    SET v_id = LAST_INSERT_ID();
    UPDATE FBO SET FBONo = CONCAT('9107', LPAD(FBOId, 8, '0')) WHERE FBOId = v_id;
    INSERT INTO Users (UserNo, UserType, FirstName, LastName, Email, Mobile, PasswordHash, Pincode, SecurityQuestionId, SecurityAnswer)
    SELECT FBONo, 1, FirstName, LastName, Email, Mobile1, SHA2(CONCAT(FBONo, ':', IFNULL(JSON_VALUE(p_json, '$.Password'), '')), 256),
           JSON_VALUE(p_json, '$.Pincode'), (SELECT SQId FROM SecurityQuestion WHERE SQId = JSON_VALUE(p_json, '$.SecurityQuestionId')),
           JSON_VALUE(p_json, '$.SecurityAnswer')
      FROM FBO WHERE FBOId = v_id;
  END IF;
  SELECT v_result AS result, r.* FROM (SELECT 1) x LEFT JOIN FBORegistration r ON r.FBOId = v_id;
END$$
DELIMITER ;
