DROP PROCEDURE IF EXISTS MobLaunchDataJson;
DELIMITER $$
-- The launch screen of the user FBONo as one JSON object: new arrivals, best sellers, favourites, banners, categories.
CREATE PROCEDURE MobLaunchDataJson(IN p_json LONGTEXT)
BEGIN
  DECLARE v_new, v_best, v_fav LONGTEXT;
  CALL FillCards(p_json, 'NEW');
  CALL CardsJson(v_new);
  CALL FillCards(p_json, 'BEST');
  CALL CardsJson(v_best);
  CALL FillCards(p_json, 'FAV');
  CALL CardsJson(v_fav);
  SELECT JSON_OBJECT('NewArrivals', JSON_EXTRACT(v_new, '$'), 'BestSellers', JSON_EXTRACT(v_best, '$'), 'Favorites', JSON_EXTRACT(v_fav, '$'),
           'Banners', JSON_EXTRACT((SELECT IFNULL(JSON_ARRAYAGG(BannerImage ORDER BY SortOrder), '[]') FROM Banner WHERE IsActive = 1), '$'),
           'Categories', JSON_EXTRACT((SELECT IFNULL(JSON_ARRAYAGG(JSON_OBJECT('CategoryId', CategoryId, 'Name', Name) ORDER BY SortOrder), '[]') FROM Category), '$')
         ) AS LaunchData;
END$$
DELIMITER ;
