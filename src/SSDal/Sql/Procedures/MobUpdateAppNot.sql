DROP PROCEDURE IF EXISTS MobUpdateAppNot;
DELIMITER $$
-- Turns the app's notifications on or off (AppNotification 1/0) for UserId, and records its DeviceId.
CREATE PROCEDURE MobUpdateAppNot(IN p_json LONGTEXT)
BEGIN
  DECLARE v_uid INT DEFAULT JSON_VALUE(p_json, '$.UserId');
  UPDATE Users SET AppNotification = IF(IFNULL(JSON_VALUE(p_json, '$.AppNotification'), '1') IN ('0', 'false'), 0, 1),
                   DeviceId = IFNULL(JSON_VALUE(p_json, '$.DeviceId'), DeviceId)
   WHERE UserId = v_uid;
  SELECT IF(EXISTS (SELECT 1 FROM Users WHERE UserId = v_uid), 'SUCCESS', 'FAILED') AS Res,
         IF(EXISTS (SELECT 1 FROM Users WHERE UserId = v_uid), 'Notification setting saved', 'Invalid user') AS Msg,
         (SELECT AppNotification FROM Users WHERE UserId = v_uid) AS AppNotification;
END$$
DELIMITER ;
