DROP PROCEDURE IF EXISTS getFBODetails;
DELIMITER $$
-- An FBO's profile (see FBODetails).
CREATE PROCEDURE getFBODetails(IN p_json LONGTEXT)
BEGIN
  CALL FBODetails(p_json);
END$$
DELIMITER ;
