DROP PROCEDURE IF EXISTS MobGetBulkApproval;
DELIMITER $$
-- The bulk-purchase approvals of the user FBONo, newest first, one line of text each.
CREATE PROCEDURE MobGetBulkApproval(IN p_json LONGTEXT)
BEGIN
  SELECT CASE Status WHEN 'Approved' THEN CONCAT('Approved: ', CCLimitPM, ' CC a month by ', ApprovedBy, ' on ', DATE_FORMAT(ApprovedDate, '%d-%m-%Y'))
                     WHEN 'Rejected' THEN CONCAT('Rejected: ', CCLimitPM, ' CC a month', IF(Remarks = '', '', CONCAT(' (', Remarks, ')')))
                     ELSE CONCAT('Pending: ', CCLimitPM, ' CC a month, asked on ', DATE_FORMAT(RequestDate, '%d-%m-%Y')) END AS BulkApprovalResponse
    FROM BulkApproval WHERE UserNo = IFNULL(JSON_VALUE(p_json, '$.FBONo'), '') ORDER BY ApprovalId DESC;
END$$
DELIMITER ;
