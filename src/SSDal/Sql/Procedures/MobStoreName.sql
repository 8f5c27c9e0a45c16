DROP PROCEDURE IF EXISTS MobStoreName;
DELIMITER $$
-- Names the online store of the FBO FBONo: StoreName, 3 to 30 letters, digits or hyphens, not another FBO's.
CREATE PROCEDURE MobStoreName(IN p_json LONGTEXT)
BEGIN
  DECLARE v_no VARCHAR(40) DEFAULT IFNULL(JSON_VALUE(p_json, '$.FBONo'), '');
  DECLARE v_name VARCHAR(100) DEFAULT LOWER(TRIM(IFNULL(JSON_VALUE(p_json, '$.StoreName'), '')));
  IF NOT EXISTS (SELECT 1 FROM FBO WHERE FBONo = v_no) THEN SELECT 'Invalid FBO' AS Result;
  ELSEIF v_name NOT REGEXP '^[a-z0-9-]{3,30}$' THEN SELECT 'Use 3 to 30 letters, digits or hyphens' AS Result;
  ELSEIF EXISTS (SELECT 1 FROM FBO WHERE StoreName = v_name AND FBONo <> v_no) THEN SELECT 'Store name already taken' AS Result;
  ELSE
    UPDATE FBO SET StoreName = v_name WHERE FBONo = v_no;
    SELECT 'Store name saved' AS Result;
  END IF;
END$$
DELIMITER ;
