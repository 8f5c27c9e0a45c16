DROP PROCEDURE IF EXISTS EmailSubscription;
DELIMITER $$
-- Subscribes Email to the newsletter, once.
CREATE PROCEDURE EmailSubscription(IN p_json LONGTEXT)
BEGIN
  DECLARE v_email VARCHAR(150) DEFAULT LOWER(TRIM(IFNULL(JSON_VALUE(p_json, '$.Email'), '')));
  IF v_email NOT LIKE '%_@_%._%' THEN SELECT 'FAILED' AS Result, 'Enter a valid e-mail address' AS Msg;
  ELSEIF EXISTS (SELECT 1 FROM Subscription WHERE Email = v_email) THEN SELECT 'FAILED' AS Result, 'Already subscribed' AS Msg;
  ELSE
    INSERT INTO Subscription (Email) VALUES (v_email);
    SELECT 'SUCCESS' AS Result, 'Subscribed' AS Msg;
  END IF;
END$$
DELIMITER ;
