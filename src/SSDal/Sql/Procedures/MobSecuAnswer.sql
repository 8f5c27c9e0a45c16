DROP PROCEDURE IF EXISTS MobSecuAnswer;
DELIMITER $$
-- The security question of a user (UserName: user number, e-mail or mobile) and the answer on record.
CREATE PROCEDURE MobSecuAnswer(IN p_json LONGTEXT)
BEGIN
  DECLARE v_name VARCHAR(150) DEFAULT IFNULL(JSON_VALUE(p_json, '$.UserName'), '');
  SELECT IF(q.SQId IS NULL, 'FAILED', 'SUCCESS') AS result, IFNULL(q.SQId, '') AS QuestionId,
         IFNULL(q.Question, 'No security question on record') AS Question, IFNULL(u.SecurityAnswer, '') AS Answer
    FROM (SELECT 1) x
    LEFT JOIN Users u ON u.UserId = (SELECT MIN(UserId) FROM Users WHERE v_name <> '' AND v_name IN (UserNo, Email, Mobile))
    LEFT JOIN SecurityQuestion q ON q.SQId = u.SecurityQuestionId;
END$$
DELIMITER ;
