DROP PROCEDURE IF EXISTS GetBestSeller;
DELIMITER $$
-- The ten best-selling products (most units in paid orders, then best rated), as cards for UserNo.
CREATE PROCEDURE GetBestSeller(IN p_json LONGTEXT)
BEGIN
  CALL FillCards(p_json, 'BEST');
  CALL ShowCards();
END$$
DELIMITER ;
