DROP PROCEDURE IF EXISTS MobgetFBODetails;
DELIMITER $$
-- An FBO's profile (see FBODetails).
CREATE PROCEDURE MobgetFBODetails(IN p_json LONGTEXT)
BEGIN
  CALL FBODetails(p_json);
END$$
DELIMITER ;
