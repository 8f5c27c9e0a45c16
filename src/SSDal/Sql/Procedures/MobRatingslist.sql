DROP PROCEDURE IF EXISTS MobRatingslist;
DELIMITER $$
-- The reviews of a product (see ProductReviews).
CREATE PROCEDURE MobRatingslist(IN p_json LONGTEXT)
BEGIN
  CALL ProductReviews(p_json);
END$$
DELIMITER ;
