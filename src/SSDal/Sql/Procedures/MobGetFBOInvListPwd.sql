DROP PROCEDURE IF EXISTS MobGetFBOInvListPwd;
DELIMITER $$
-- A user's invoices (see InvoiceList).
CREATE PROCEDURE MobGetFBOInvListPwd(IN p_json LONGTEXT)
BEGIN
  CALL InvoiceList(p_json);
END$$
DELIMITER ;
