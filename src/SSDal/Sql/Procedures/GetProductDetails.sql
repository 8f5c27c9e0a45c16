DROP PROCEDURE IF EXISTS GetProductDetails;
DELIMITER $$
-- ProductId's details for UserNo.
CREATE PROCEDURE GetProductDetails(IN p_json LONGTEXT)
BEGIN
  CALL ProductDetail(p_json);
END$$
DELIMITER ;
