DROP PROCEDURE IF EXISTS MobFavoritesAddandDelete;
DELIMITER $$
-- Adds, deletes or lists a user's favourites (see FavoriteAction).
CREATE PROCEDURE MobFavoritesAddandDelete(IN p_json LONGTEXT)
BEGIN
  CALL FavoriteAction(p_json);
END$$
DELIMITER ;
