DROP FUNCTION IF EXISTS EncryInvId;
DROP PROCEDURE IF EXISTS InvoiceList;
DELIMITER $$
-- An invoice id encrypted with the database's InvoiceKey, for a print link that cannot be guessed.
CREATE FUNCTION EncryInvId(p_inv INT) RETURNS VARCHAR(64) READS SQL DATA
BEGIN
  RETURN HEX(AES_ENCRYPT(p_inv, (SELECT Value FROM Setting WHERE Name = 'InvoiceKey')));
END$$

-- The invoices of the user FBONo (or UserNo), newest first, with delivery and payment.
-- Shared by GetFBOInvList, MobGetFBOInvList and MobGetFBOInvListPwd.
CREATE PROCEDURE InvoiceList(IN p_json LONGTEXT)
BEGIN
  DECLARE v_user VARCHAR(40) DEFAULT COALESCE(JSON_VALUE(p_json, '$.FBONo'), JSON_VALUE(p_json, '$.UserNo'), '');
  SELECT b.OrderNo, i.InvNo AS VoucherNo, i.InvDate, r.BranchName, i.TotQty, i.TotItemsCC, i.DeliveryCharges, i.NetAmt, i.InvPriceType,
         IF(b.POS, 'Counter', 'Home delivery') AS InvDeliveryType, i.InvDeliveryStatus,
         CONCAT('Paid', CASE WHEN b.MopType = '0' THEN ' from the wallet' WHEN b.WalAmt > 0 THEN ' by wallet and gateway' ELSE ' by gateway' END) AS PaymentStatusResult,
         i.CourierName, i.ReferenceNo, i.InvId, EncryInvId(i.InvId) AS EncryInvId
    FROM Invoice i JOIN Bill b ON b.BillID = i.BillID JOIN Branch r ON r.BranchId = b.BranchId
   WHERE b.UserNo = v_user ORDER BY i.InvId DESC;
END$$
DELIMITER ;
