DROP PROCEDURE IF EXISTS UpdateFBOPaymentGateway;
DELIMITER $$
-- Sets the payment gateway of the FBO FBONo's next orders: PGType 1 Atom or 2 Paytm.
CREATE PROCEDURE UpdateFBOPaymentGateway(IN p_json LONGTEXT)
BEGIN
  DECLARE v_user VARCHAR(40) DEFAULT IFNULL(JSON_VALUE(p_json, '$.FBONo'), '');
  DECLARE v_pg VARCHAR(2) DEFAULT IFNULL(JSON_VALUE(p_json, '$.PGType'), '');
  DECLARE v_msg VARCHAR(100) DEFAULT NULL;
  IF NOT EXISTS (SELECT 1 FROM Users WHERE UserNo = v_user AND UserType = 1) THEN SET v_msg = 'Invalid FBO';
  ELSEIF v_pg NOT IN ('1', '2') THEN SET v_msg = 'Invalid payment gateway';
  ELSE UPDATE Users SET PGType = v_pg WHERE UserNo = v_user;
  END IF;
  SELECT IF(v_msg IS NULL, 'SUCCESS', 'FAILED') AS Result, IFNULL(v_msg, CONCAT('Payment gateway set to ', IF(v_pg = '1', 'Atom', 'Paytm'))) AS Msg,
         (SELECT PGType FROM Users WHERE UserNo = v_user) AS PGType;
END$$
DELIMITER ;
