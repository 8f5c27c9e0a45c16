DROP PROCEDURE IF EXISTS SOLSANIXReviewDetails;
DELIMITER $$
-- The reviews of a product (see ProductReviews).
CREATE PROCEDURE SOLSANIXReviewDetails(IN p_json LONGTEXT)
BEGIN
  CALL ProductReviews(p_json);
END$$
DELIMITER ;
