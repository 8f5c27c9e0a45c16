DROP PROCEDURE IF EXISTS MobgetFBODetailsPwd;
DELIMITER $$
-- An FBO's profile (see FBODetails).
CREATE PROCEDURE MobgetFBODetailsPwd(IN p_json LONGTEXT)
BEGIN
  CALL FBODetails(p_json);
END$$
DELIMITER ;
