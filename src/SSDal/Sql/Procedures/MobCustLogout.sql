DROP PROCEDURE IF EXISTS MobCustLogout;
DELIMITER $$
-- Ends the app session of UserId: logged out, device forgotten.
CREATE PROCEDURE MobCustLogout(IN p_json LONGTEXT)
BEGIN
  DECLARE v_uid INT DEFAULT JSON_VALUE(p_json, '$.UserId');
  UPDATE Users SET IsLoggedIn = 0, DeviceId = NULL WHERE UserId = v_uid;
  SELECT IF(EXISTS (SELECT 1 FROM Users WHERE UserId = v_uid), 'SUCCESS', 'FAILED') AS Res,
         IF(EXISTS (SELECT 1 FROM Users WHERE UserId = v_uid), 'Logged out', 'Invalid user') AS Msg;
END$$
DELIMITER ;
