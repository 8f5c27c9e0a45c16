-- Schema of the store database, with the reference data that the program expects to exist.
-- Loaded into a fresh database by scripts/services.sh, before the procedures (one file each).

CREATE TABLE Country (
  CountryId INT PRIMARY KEY,
  CountryName VARCHAR(100) NOT NULL,
  CountryCode CHAR(2) NOT NULL
);
INSERT INTO Country VALUES (1, 'India', 'IN'), (2, 'Nepal', 'NP'), (3, 'Bhutan', 'BT'), (4, 'Sri Lanka', 'LK');
