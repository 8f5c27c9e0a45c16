DROP PROCEDURE IF EXISTS MOBPancheck;
DELIMITER $$
-- Whether PANNo can register (ten characters of the PAN form, not yet registered), then the lists that the
-- registration form offers: dispatch modes, security questions, nationalities, other nationalities.
CREATE PROCEDURE MOBPancheck(IN p_json LONGTEXT)
BEGIN
  DECLARE v_pan VARCHAR(20) DEFAULT UPPER(IFNULL(JSON_VALUE(p_json, '$.PANNo'), ''));
  SELECT CASE WHEN v_pan NOT REGEXP '^[A-Z]{5}[0-9]{4}[A-Z]$' THEN 'Invalid PAN number'
              WHEN EXISTS (SELECT 1 FROM FBO WHERE PANNo = v_pan) THEN 'PAN already registered'
              ELSE 'Success' END AS result;
  SELECT Did, Name FROM DispatchMode ORDER BY Did;
  SELECT SQId, Question FROM SecurityQuestion ORDER BY SQId;
  SELECT Code, Name FROM Nationality ORDER BY Name;
  SELECT NOId, Name FROM NationalityOthers ORDER BY NOId;
END$$
DELIMITER ;
