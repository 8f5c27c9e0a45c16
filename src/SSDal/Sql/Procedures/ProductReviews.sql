DROP PROCEDURE IF EXISTS ProductReviews;
DELIMITER $$
-- The reviews of ProductId, newest first, with the reviewer's name and the product's average rating.
-- Shared by MobRatingslist and SOLSANIXReviewDetails.
CREATE PROCEDURE ProductReviews(IN p_json LONGTEXT)
BEGIN
  DECLARE v_pid INT DEFAULT JSON_VALUE(p_json, '$.ProductId');
  SELECT r.ReviewId, r.Ratings, r.Reviews, r.Comments, ProductRating(v_pid) AS overAllAverage, r.ReviewDate, u.FirstName
    FROM Review r JOIN Users u ON u.UserNo = r.UserNo
   WHERE r.ProductId = v_pid ORDER BY r.ReviewDate DESC, r.ReviewId DESC;
END$$
DELIMITER ;
