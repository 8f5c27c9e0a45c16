DROP PROCEDURE IF EXISTS MobInsUpdFBOJson;
DELIMITER $$
-- Registers a new FBO (see RegisterFBO).
CREATE PROCEDURE MobInsUpdFBOJson(IN p_json LONGTEXT)
BEGIN
  CALL RegisterFBO(p_json);
END$$
DELIMITER ;
