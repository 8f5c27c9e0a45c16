DROP PROCEDURE IF EXISTS MobUpdateProfilePic;
DELIMITER $$
-- Records the picture file (ImageData, already saved) of the FBO FBONo.
CREATE PROCEDURE MobUpdateProfilePic(IN p_json LONGTEXT)
BEGIN
  UPDATE FBO SET ProfPic = JSON_VALUE(p_json, '$.ImageData') WHERE FBONo = JSON_VALUE(p_json, '$.FBONo');
  SELECT IF(ROW_COUNT() > 0, 'SUCCESS', 'FAILED') AS Result, IF(ROW_COUNT() > 0, 'Profile picture updated', 'Invalid FBO') AS Message;
END$$
DELIMITER ;
