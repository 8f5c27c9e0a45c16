DROP PROCEDURE IF EXISTS GetFBOInvList;
DELIMITER $$
-- A user's invoices (see InvoiceList).
CREATE PROCEDURE GetFBOInvList(IN p_json LONGTEXT)
BEGIN
  CALL InvoiceList(p_json);
END$$
DELIMITER ;
