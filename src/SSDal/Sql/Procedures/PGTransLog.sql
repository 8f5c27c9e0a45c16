DROP PROCEDURE IF EXISTS LogPG;
DROP PROCEDURE IF EXISTS PGTransLog;
DROP PROCEDURE IF EXISTS PGTransLogWithEmail;
DELIMITER $$
-- Writes the payment-log row of what the code handed over (a request when STATUS is empty, else the gateway's answer).
CREATE PROCEDURE LogPG(IN p_json LONGTEXT)
BEGIN
  INSERT INTO PGTransLog (Stage, MID, ORDERID, TXNID, BANKNAME, TXNAMOUNT, card_name, status_code, PAYMENTMODE, CURRENCY, GATEWAYNAME, NA, CardNumber, BANKTXNID, TXNDATE, STATUS, discriminator, merchant_param1, merchant_param2, merchant_param3, merchant_param4, merchant_param5, Reserved1, Reserved2, RESPCODE, RESPMSG, PostData, CHECKSUMHASH, Params, Description, billing_email, discount_value, mer_amount)
  VALUES (IF(IFNULL(JSON_VALUE(p_json, '$.STATUS'), '') = '', 'REQUEST', 'RESPONSE'),
          JSON_VALUE(p_json, '$.MID'), JSON_VALUE(p_json, '$.ORDERID'), JSON_VALUE(p_json, '$.TXNID'),
          JSON_VALUE(p_json, '$.BANKNAME'), JSON_VALUE(p_json, '$.TXNAMOUNT'), JSON_VALUE(p_json, '$.card_name'),
          JSON_VALUE(p_json, '$.status_code'), JSON_VALUE(p_json, '$.PAYMENTMODE'), JSON_VALUE(p_json, '$.CURRENCY'),
          JSON_VALUE(p_json, '$.GATEWAYNAME'), JSON_VALUE(p_json, '$.NA'), JSON_VALUE(p_json, '$.CardNumber'),
          JSON_VALUE(p_json, '$.BANKTXNID'), JSON_VALUE(p_json, '$.TXNDATE'), JSON_VALUE(p_json, '$.STATUS'),
          JSON_VALUE(p_json, '$.discriminator'), JSON_VALUE(p_json, '$.merchant_param1'), JSON_VALUE(p_json, '$.merchant_param2'),
          JSON_VALUE(p_json, '$.merchant_param3'), JSON_VALUE(p_json, '$.merchant_param4'), JSON_VALUE(p_json, '$.merchant_param5'),
          JSON_VALUE(p_json, '$.Reserved1'), JSON_VALUE(p_json, '$.Reserved2'), JSON_VALUE(p_json, '$.RESPCODE'),
          JSON_VALUE(p_json, '$.RESPMSG'), JSON_VALUE(p_json, '$.PostData'), JSON_VALUE(p_json, '$.CHECKSUMHASH'),
          JSON_VALUE(p_json, '$.Params'), JSON_VALUE(p_json, '$.Description'), JSON_VALUE(p_json, '$.billing_email'),
          JSON_VALUE(p_json, '$.discount_value'), JSON_VALUE(p_json, '$.mer_amount'));
END$$

-- Logs a payment request or a gateway's answer for the order ORDERID and sets its payment status: TXN_FAILURE fails a
-- pending order (its stock is freed); PENDING (a checksum mismatch) leaves it. One row: Msg, Status.
CREATE PROCEDURE PGTransLog(IN p_json LONGTEXT)
BEGIN
  DECLARE v_status VARCHAR(20) DEFAULT UPPER(IFNULL(JSON_VALUE(p_json, '$.STATUS'), ''));
  DECLARE v_bill INT DEFAULT (SELECT BillID FROM Bill WHERE OrderNo = JSON_VALUE(p_json, '$.ORDERID') AND BillStatus = 'PENDING');
  CALL LogPG(p_json);
  IF v_status = 'TXN_FAILURE' AND v_bill IS NOT NULL THEN CALL SettleBill(v_bill, 0); END IF;
  SELECT CASE WHEN v_status = '' THEN 'Payment request logged' WHEN v_status = 'TXN_FAILURE' THEN 'Payment failed'
              ELSE CONCAT('Payment ', LOWER(v_status)) END AS Msg,
         CASE WHEN v_status = '' THEN 'SUCCESS' WHEN v_status = 'TXN_FAILURE' THEN 'FAILED' ELSE v_status END AS Status;
END$$

-- Logs a gateway's answer for the order ORDERID and settles it while it is pending: paid when STATUS is TXN_SUCCESS
-- (Paytm) or OK (Atom) and TXNAMOUNT is what the gateway was to take, else failed. Answers the order (OrderResult).
CREATE PROCEDURE PGTransLogWithEmail(IN p_json LONGTEXT)
BEGIN
  DECLARE v_bill INT DEFAULT (SELECT BillID FROM Bill WHERE OrderNo = JSON_VALUE(p_json, '$.ORDERID'));
  DECLARE v_paid INT DEFAULT UPPER(IFNULL(JSON_VALUE(p_json, '$.STATUS'), '')) IN ('TXN_SUCCESS', 'OK')
                             AND CAST(IFNULL(NULLIF(JSON_VALUE(p_json, '$.TXNAMOUNT'), ''), '-1') AS DECIMAL(12,2)) = (SELECT PGAmt FROM Bill WHERE BillID = v_bill);
  DECLARE v_status VARCHAR(10);
  CALL LogPG(p_json);
  IF (SELECT BillStatus FROM Bill WHERE BillID = v_bill) = 'PENDING' THEN CALL SettleBill(v_bill, v_paid); END IF;
  SET v_status = (SELECT BillStatus FROM Bill WHERE BillID = v_bill);
  CALL OrderResult(v_bill, (SELECT UserNo FROM Bill WHERE BillID = v_bill), IF(v_status = 'PAID', 'SUCCESS', 'FAILED'),
                   CASE WHEN v_bill IS NULL THEN 'Invalid order' WHEN v_status = 'PAID' THEN 'Payment successful' ELSE 'Payment failed' END);
END$$
DELIMITER ;
