DROP PROCEDURE IF EXISTS NoticeBoardMessagesSelect;
DELIMITER $$
-- Today's notices, of PageID when given.
CREATE PROCEDURE NoticeBoardMessagesSelect(IN p_json LONGTEXT)
BEGIN
  DECLARE v_page INT DEFAULT NULLIF(JSON_VALUE(p_json, '$.PageID'), '');
  SELECT NoticeId, PageID, Route, NoticeMsg, FromDate, ToDate FROM Notice
   WHERE CURDATE() BETWEEN FromDate AND ToDate AND (v_page IS NULL OR PageID = v_page) ORDER BY PageID, NoticeId;
END$$
DELIMITER ;
