DROP PROCEDURE IF EXISTS MobLaunchDatacattag;
DELIMITER $$
-- The products of CategoryId and/or TagId, as cards for the user FBONo.
CREATE PROCEDURE MobLaunchDatacattag(IN p_json LONGTEXT)
BEGIN
  CALL FillCards(p_json, 'FILTER');
  CALL ShowCards();
END$$
DELIMITER ;
