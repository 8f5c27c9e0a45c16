DROP PROCEDURE IF EXISTS MobSOLSANIXReview;
DELIMITER $$
-- The review of ProductId by the user FBONo: Ratings 1 to 5, a title (Reviews) and Comments; a second review by
-- the same user replaces the first.
CREATE PROCEDURE MobSOLSANIXReview(IN p_json LONGTEXT)
BEGIN
  DECLARE v_user VARCHAR(40) DEFAULT IFNULL(JSON_VALUE(p_json, '$.FBONo'), '');
  DECLARE v_pid INT DEFAULT JSON_VALUE(p_json, '$.ProductId');
  DECLARE v_rating INT DEFAULT JSON_VALUE(p_json, '$.Ratings');
  IF NOT EXISTS (SELECT 1 FROM Users WHERE UserNo = v_user) OR NOT EXISTS (SELECT 1 FROM Product WHERE ProductId = v_pid) THEN
    SELECT 'Invalid user or product' AS result, 'FAILED' AS status;
  ELSEIF v_rating IS NULL OR v_rating NOT BETWEEN 1 AND 5 THEN
    SELECT 'Rate the product from 1 to 5' AS result, 'FAILED' AS status;
  ELSE
    DELETE FROM Review WHERE UserNo = v_user AND ProductId = v_pid;
    INSERT INTO Review (ProductId, UserNo, Ratings, Reviews, Comments)
    VALUES (v_pid, v_user, v_rating, IFNULL(JSON_VALUE(p_json, '$.Reviews'), ''), IFNULL(JSON_VALUE(p_json, '$.Comments'), ''));
    SELECT 'Thank you for your review' AS result, 'SUCCESS' AS status;
  END IF;
END$$
DELIMITER ;
