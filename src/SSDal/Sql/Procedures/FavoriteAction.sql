DROP PROCEDURE IF EXISTS FavoriteAction;
DELIMITER $$
-- The favourites of the user FBONo (or UserNo): Action ADD or DELETE ProductId answers Message and Status;
-- any other Action lists the favourites. Shared by MobFavoritesAddandDelete and SOLSANIXFavorites.
CREATE PROCEDURE FavoriteAction(IN p_json LONGTEXT)
BEGIN
  DECLARE v_user VARCHAR(40) DEFAULT COALESCE(JSON_VALUE(p_json, '$.FBONo'), JSON_VALUE(p_json, '$.UserNo'), '');
  DECLARE v_pid INT DEFAULT JSON_VALUE(p_json, '$.ProductId');
  DECLARE v_action VARCHAR(10) DEFAULT UPPER(IFNULL(JSON_VALUE(p_json, '$.Action'), ''));
  IF v_action IN ('ADD', 'DELETE') THEN
    IF NOT EXISTS (SELECT 1 FROM Users WHERE UserNo = v_user) OR NOT EXISTS (SELECT 1 FROM Product WHERE ProductId = v_pid AND IsActive = 1) THEN
      SELECT 'Invalid user or product' AS Message, 'FAILED' AS Status;
    ELSEIF v_action = 'ADD' THEN
      INSERT IGNORE INTO Favorite (UserNo, ProductId) VALUES (v_user, v_pid);
      SELECT 'Added to favourites' AS Message, 'SUCCESS' AS Status;
    ELSE
      DELETE FROM Favorite WHERE UserNo = v_user AND ProductId = v_pid;
      SELECT IF(ROW_COUNT() > 0, 'Removed from favourites', 'Not in favourites') AS Message, 'SUCCESS' AS Status;
    END IF;
  ELSE
    CALL FillCards(p_json, 'FAV');
    CALL ShowCards();
  END IF;
END$$
DELIMITER ;
