DROP PROCEDURE IF EXISTS GetBulkApproval;
DELIMITER $$
-- The bulk-purchase approvals of UserNo (or FBONo), newest first; then the month's case credits and what is allowed.
CREATE PROCEDURE GetBulkApproval(IN p_json LONGTEXT)
BEGIN
  DECLARE v_user VARCHAR(40) DEFAULT COALESCE(JSON_VALUE(p_json, '$.UserNo'), JSON_VALUE(p_json, '$.FBONo'), '');
  SELECT ApprovalId, CCLimitPM, Status, ApprovedBy, RequestDate, ApprovedDate, Remarks FROM BulkApproval WHERE UserNo = v_user ORDER BY ApprovalId DESC;
  SELECT MonthCC(v_user) AS CurrentMonthCC, CCAllowed(v_user) AS MaximumCCAllowedPM;
END$$
DELIMITER ;
