DROP PROCEDURE IF EXISTS GetTorviRioPolicies;
DELIMITER $$
-- The shop's policies, of PolicyType when given (TorviRio without one).
CREATE PROCEDURE GetTorviRioPolicies(IN p_json LONGTEXT)
BEGIN
  SELECT PolicyId, Title, PolicyDescription FROM Policy
   WHERE PolicyType = IFNULL(NULLIF(JSON_VALUE(p_json, '$.PolicyType'), ''), 'TorviRio') ORDER BY SortOrder;
END$$
DELIMITER ;
