DROP PROCEDURE IF EXISTS MobSponsorCheck;
DELIMITER $$
-- Whether SponsorNo is an FBO that can sponsor; its id, number and name.
CREATE PROCEDURE MobSponsorCheck(IN p_json LONGTEXT)
BEGIN
  DECLARE v_id INT DEFAULT (SELECT FBOId FROM FBO WHERE FBONo = JSON_VALUE(p_json, '$.SponsorNo'));
  SELECT IF(v_id IS NULL, 'FAILED', 'SUCCESS') AS Res, IF(v_id IS NULL, 'Invalid sponsor number', 'Valid sponsor') AS Msg,
         IFNULL(f.FBOId, 0) AS FBOId, IFNULL(f.FBONo, '') AS FBONo, TRIM(CONCAT(IFNULL(f.FirstName, ''), ' ', IFNULL(f.LastName, ''))) AS Name
    FROM (SELECT 1) x LEFT JOIN FBO f ON f.FBOId = v_id;
END$$
DELIMITER ;
