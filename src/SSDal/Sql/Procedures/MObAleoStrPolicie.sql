DROP PROCEDURE IF EXISTS MObAleoStrPolicie;
DELIMITER $$
-- The store's terms.
CREATE PROCEDURE MObAleoStrPolicie(IN p_json LONGTEXT)
BEGIN
  SELECT PolicyDescription FROM Policy WHERE PolicyType = 'Store' ORDER BY SortOrder;
END$$
DELIMITER ;
