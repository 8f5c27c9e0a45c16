DROP PROCEDURE IF EXISTS InsofferMissinginsert;
DELIMITER $$
-- Records that the order OrderNo of UserNo did not get the offer OfferId it qualified for (once per order and offer).
CREATE PROCEDURE InsofferMissinginsert(IN p_json LONGTEXT)
BEGIN
  DECLARE v_order VARCHAR(20) DEFAULT IFNULL(JSON_VALUE(p_json, '$.OrderNo'), '');
  DECLARE v_offer INT DEFAULT JSON_VALUE(p_json, '$.OfferId');
  DECLARE v_user VARCHAR(40) DEFAULT IFNULL(JSON_VALUE(p_json, '$.UserNo'), '');
  DECLARE v_msg VARCHAR(100) DEFAULT NULL;
  IF NOT EXISTS (SELECT 1 FROM Bill WHERE OrderNo = v_order AND UserNo = v_user) THEN SET v_msg = 'Invalid order';
  ELSEIF NOT EXISTS (SELECT 1 FROM Offer WHERE OfferId = v_offer) THEN SET v_msg = 'Invalid offer';
  ELSEIF EXISTS (SELECT 1 FROM OfferMissing WHERE OrderNo = v_order AND OfferId = v_offer) THEN SET v_msg = 'Already recorded';
  ELSE
    INSERT INTO OfferMissing (OrderNo, OfferId, UserNo, Remarks) VALUES (v_order, v_offer, v_user, IFNULL(JSON_VALUE(p_json, '$.Remarks'), ''));
  END IF;
  SELECT IF(v_msg IS NULL, 'SUCCESS', 'FAILED') AS Result, IFNULL(v_msg, 'Missing offer recorded') AS Msg,
         IF(v_msg IS NULL, CAST(LAST_INSERT_ID() AS SIGNED), 0) AS MissingId;
END$$
DELIMITER ;
