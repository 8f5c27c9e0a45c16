DROP PROCEDURE IF EXISTS GetRDOAddress;
DELIMITER $$
-- The branch (RDO) that serves Pincode, or the one that BranchId names, or all of them.
CREATE PROCEDURE GetRDOAddress(IN p_json LONGTEXT)
BEGIN
  DECLARE v_branch INT DEFAULT COALESCE((SELECT StockRDOID FROM Pincode WHERE Pincode = JSON_VALUE(p_json, '$.Pincode')),
                                        NULLIF(JSON_VALUE(p_json, '$.BranchId'), ''));
  SELECT b.BranchId, b.BranchName, b.Address, s.StateName, b.Phone, b.Email
    FROM Branch b JOIN State s ON s.StateId = b.StateId
   WHERE (v_branch IS NULL AND JSON_VALUE(p_json, '$.Pincode') IS NULL) OR b.BranchId = v_branch ORDER BY b.BranchId;
END$$
DELIMITER ;
