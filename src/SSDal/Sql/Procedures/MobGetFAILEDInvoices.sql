DROP PROCEDURE IF EXISTS MobGetFAILEDInvoices;
DELIMITER $$
-- The orders of the user FBONo whose payment failed, newest first.
CREATE PROCEDURE MobGetFAILEDInvoices(IN p_json LONGTEXT)
BEGIN
  SELECT BillID, OrderNo, OrderNo AS BillNo, OrderDate AS BillDate, BillStatus, GrossAmount, BillAmount, TaxAmt AS Tax_Amt, DelCharges AS HcAmt,
         DiscountAmt, 'Payment failed' AS Status
    FROM Bill WHERE UserNo = IFNULL(JSON_VALUE(p_json, '$.FBONo'), '') AND BillStatus = 'FAILED' ORDER BY BillID DESC;
END$$
DELIMITER ;
