DROP PROCEDURE IF EXISTS BlockStock;
DELIMITER $$
-- Holds the stock of a cart for p_minutes when every line passes the stock check (see FillCartLines): the lines go to
-- StockBlock under aS_NEWGUID (a new one unless the request names one, whose old hold is replaced). Answers the
-- check's lines with result SUCCESS and the aS_NEWGUID, or with result FAILED and nothing held.
-- Shared by BlockAvailStock, MobBlockAvailStock (30 minutes) and BlockAvailStockTemp (for a temporary order, 10).
CREATE PROCEDURE BlockStock(IN p_json LONGTEXT, IN p_minutes INT)
BEGIN
  DECLARE v_guid VARCHAR(40) DEFAULT IFNULL(NULLIF(JSON_VALUE(p_json, '$.aS_NEWGUID'), ''), UUID());
  DECLARE v_ok INT;
  CALL FillCartLines(JSON_SET(p_json, '$.aS_NEWGUID', v_guid));
  SET v_ok = EXISTS (SELECT 1 FROM CartLines) AND NOT EXISTS (SELECT 1 FROM CartLines WHERE Msg <> '');
  IF v_ok THEN
    DELETE FROM StockBlock WHERE aS_NEWGUID = v_guid AND BillID IS NULL;
    INSERT INTO StockBlock (aS_NEWGUID, UserNo, BranchId, ProductId, Qty, ExpiresAt)
    SELECT v_guid, o.UserNo, l.BranchId, l.ProductId, l.Qty, NOW() + INTERVAL p_minutes MINUTE FROM CartLines l JOIN CartOrder o;
  END IF;
  SELECT IF(v_ok, 'SUCCESS', 'FAILED') AS result, IF(v_ok, v_guid, '') AS aS_NEWGUID, l.ProductId AS productId, l.ProductName AS productName,
         l.Qty AS saleQty, l.AvailQty AS availQty, l.NetAmt AS netAmt, IF(l.Msg = '', 'Held', l.Msg) AS msg,
         IF(v_ok, NOW() + INTERVAL p_minutes MINUTE, NULL) AS HeldUntil
    FROM CartLines l ORDER BY l.Sno;
END$$
DELIMITER ;
