DROP PROCEDURE IF EXISTS CustRegister;
DELIMITER $$
-- Registers a customer (UserType 2): FirstName, LastName, Email, Mobile, Password, Pincode, SecurityQuestionId and
-- SecurityAnswer; e-mail and mobile must be new.
CREATE PROCEDURE CustRegister(IN p_json LONGTEXT)
BEGIN
  DECLARE v_first VARCHAR(100) DEFAULT TRIM(IFNULL(JSON_VALUE(p_json, '$.FirstName'), ''));
  DECLARE v_email VARCHAR(150) DEFAULT TRIM(IFNULL(JSON_VALUE(p_json, '$.Email'), ''));
  DECLARE v_mobile VARCHAR(15) DEFAULT TRIM(IFNULL(JSON_VALUE(p_json, '$.Mobile'), ''));
  DECLARE v_pwd VARCHAR(200) DEFAULT IFNULL(JSON_VALUE(p_json, '$.Password'), '');
  DECLARE v_msg VARCHAR(200) DEFAULT NULL;
  DECLARE v_no VARCHAR(20) DEFAULT '';

  IF v_first = '' OR v_pwd = '' OR (v_email = '' AND v_mobile = '') THEN
    SET v_msg = 'Name, password and e-mail or mobile are required';
  ELSEIF v_email <> '' AND EXISTS (SELECT 1 FROM Users WHERE Email = v_email) THEN
    SET v_msg = 'E-mail already registered';
  ELSEIF v_mobile <> '' AND EXISTS (SELECT 1 FROM Users WHERE Mobile = v_mobile) THEN
    SET v_msg = 'Mobile already registered';
  ELSE
    INSERT INTO Users (UserNo, UserType, FirstName, LastName, Email, Mobile, PasswordHash, Pincode, SecurityQuestionId, SecurityAnswer)
      VALUES (UUID(), 2, v_first, IFNULL(JSON_VALUE(p_json, '$.LastName'), ''), v_email, v_mobile, '', IFNULL(JSON_VALUE(p_json, '$.Pincode'), ''),
              JSON_VALUE(p_json, '$.SecurityQuestionId'), JSON_VALUE(p_json, '$.SecurityAnswer'));
    UPDATE Users SET UserNo = CONCAT('C', LPAD(UserId, 6, '0')), PasswordHash = SHA2(CONCAT(UserNo, ':', v_pwd), 256)
     WHERE UserId = LAST_INSERT_ID();
    SET v_no = (SELECT UserNo FROM Users WHERE UserId = LAST_INSERT_ID());
  END IF;
  SELECT IF(v_msg IS NULL, 'SUCCESS', 'FAILED') AS Res, IFNULL(v_msg, 'Registered') AS Msg, v_no AS UserNo;
END$$
DELIMITER ;
