DROP PROCEDURE IF EXISTS GetNCPInvCC;
DELIMITER $$
-- Month by month, the regular invoices of UserNo (or FBONo) with their case credits and its non-commissionable (NCP)
-- invoices with their amounts, the newest month first.
CREATE PROCEDURE GetNCPInvCC(IN p_json LONGTEXT)
BEGIN
  DECLARE v_user VARCHAR(40) DEFAULT COALESCE(JSON_VALUE(p_json, '$.UserNo'), JSON_VALUE(p_json, '$.FBONo'), '');
  SELECT DATE_FORMAT(i.InvDate, '%Y-%m') AS InvMonth, SUM(i.InvPriceType = 'Regular') AS RegularInvoices,
         SUM(IF(i.InvPriceType = 'Regular', i.TotItemsCC, 0)) AS RegularCC, SUM(i.InvPriceType = 'NCP') AS NCPInvoices,
         SUM(IF(i.InvPriceType = 'NCP', i.TotQty, 0)) AS NCPQty, SUM(IF(i.InvPriceType = 'NCP', i.NetAmt, 0)) AS NCPAmount
    FROM Invoice i JOIN Bill b ON b.BillID = i.BillID
   WHERE b.UserNo = v_user GROUP BY DATE_FORMAT(i.InvDate, '%Y-%m') ORDER BY InvMonth DESC;
END$$
DELIMITER ;
