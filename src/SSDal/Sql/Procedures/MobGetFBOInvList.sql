DROP PROCEDURE IF EXISTS MobGetFBOInvList;
DELIMITER $$
-- A user's invoices (see InvoiceList).
CREATE PROCEDURE MobGetFBOInvList(IN p_json LONGTEXT)
BEGIN
  CALL InvoiceList(p_json);
END$$
DELIMITER ;
