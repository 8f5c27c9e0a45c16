DROP PROCEDURE IF EXISTS SOLSANIXGetReviewDetailsByID;
DELIMITER $$
-- One review (ReviewId) with its reviewer and product, then how its product's ratings are spread (stars 5 to 1).
CREATE PROCEDURE SOLSANIXGetReviewDetailsByID(IN p_json LONGTEXT)
BEGIN
  DECLARE v_pid INT DEFAULT (SELECT ProductId FROM Review WHERE ReviewId = JSON_VALUE(p_json, '$.ReviewId'));
  SELECT r.ReviewId, r.ProductId, p.DisplayName, r.Ratings, r.Reviews, r.Comments, r.ReviewDate, u.FirstName,
         ProductRating(r.ProductId) AS overAllAverage
    FROM Review r JOIN Users u ON u.UserNo = r.UserNo JOIN Product p ON p.ProductId = r.ProductId
   WHERE r.ReviewId = JSON_VALUE(p_json, '$.ReviewId');
  SELECT s.Stars, COUNT(r.ReviewId) AS Reviews
    FROM (SELECT 5 AS Stars UNION ALL SELECT 4 UNION ALL SELECT 3 UNION ALL SELECT 2 UNION ALL SELECT 1) s
    LEFT JOIN Review r ON r.ProductId = v_pid AND r.Ratings = s.Stars
   GROUP BY s.Stars ORDER BY s.Stars DESC;
END$$
DELIMITER ;
