DROP PROCEDURE IF EXISTS FBOLinkShare;
DELIMITER $$
-- The link that the FBO FBONo shares: its store (by store name, else by FBO number) and a message to send with it.
CREATE PROCEDURE FBOLinkShare(IN p_json LONGTEXT)
BEGIN
  SELECT f.FBONo, IFNULL(f.StoreName, '') AS StoreName,
         CONCAT((SELECT Value FROM Setting WHERE Name = 'StoreLinkUrl'), IFNULL(f.StoreName, f.FBONo)) AS LinkUrl,
         CONCAT('Shop with ', f.FirstName, ' at ', (SELECT Value FROM Setting WHERE Name = 'StoreLinkUrl'), IFNULL(f.StoreName, f.FBONo)) AS ShareText
    FROM FBO f WHERE f.FBONo = JSON_VALUE(p_json, '$.FBONo');
END$$
DELIMITER ;
