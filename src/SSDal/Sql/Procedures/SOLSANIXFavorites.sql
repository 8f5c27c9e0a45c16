DROP PROCEDURE IF EXISTS SOLSANIXFavorites;
DELIMITER $$
-- Adds, deletes or lists a user's favourites (see FavoriteAction).
CREATE PROCEDURE SOLSANIXFavorites(IN p_json LONGTEXT)
BEGIN
  CALL FavoriteAction(p_json);
END$$
DELIMITER ;
