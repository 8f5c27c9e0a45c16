DROP PROCEDURE IF EXISTS GetCountries;
DELIMITER $$
-- The countries for the address drop-downs.
CREATE PROCEDURE GetCountries(IN p_json LONGTEXT)
BEGIN
  SELECT CountryId, CountryName, CountryCode FROM Country ORDER BY CountryName;
END$$
DELIMITER ;
