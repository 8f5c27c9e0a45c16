DROP PROCEDURE IF EXISTS GetBannerDisplay;
DELIMITER $$
-- The banners on show, in order.
CREATE PROCEDURE GetBannerDisplay(IN p_json LONGTEXT)
BEGIN
  SELECT BannerId, BannerImage, Title, LinkUrl, SortOrder FROM Banner WHERE IsActive = 1 ORDER BY SortOrder;
END$$
DELIMITER ;
