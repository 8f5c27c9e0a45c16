-- Schema of the store database, with the reference data that the program expects to exist.
-- Loaded into a fresh database by scripts/services.sh, file by file, then the procedures (one file each).

-- Geography: countries, states, cities, the pincodes with the branch (RDO) that stocks them, post offices
CREATE TABLE Country (
  CountryId INT PRIMARY KEY,
  CountryName VARCHAR(100) NOT NULL,
  CountryCode CHAR(2) NOT NULL
);
INSERT INTO Country VALUES (1, 'India', 'IN'), (2, 'Nepal', 'NP'), (3, 'Bhutan', 'BT'), (4, 'Sri Lanka', 'LK');

CREATE TABLE State (
  StateId INT PRIMARY KEY,
  StateName VARCHAR(100) NOT NULL,
  CountryId INT NOT NULL REFERENCES Country (CountryId)
);
INSERT INTO State VALUES (1, 'Karnataka', 1), (2, 'Maharashtra', 1), (3, 'Tamil Nadu', 1);

CREATE TABLE City (
  CityId INT PRIMARY KEY,
  CityName VARCHAR(100) NOT NULL,
  StateId INT NOT NULL REFERENCES State (StateId)
);
INSERT INTO City VALUES (1, 'Bengaluru', 1), (2, 'Mysuru', 1), (3, 'Mumbai', 2), (4, 'Pune', 2), (5, 'Chennai', 3);

CREATE TABLE Branch (
  BranchId INT PRIMARY KEY,
  BranchName VARCHAR(100) NOT NULL,
  Address VARCHAR(300) NOT NULL,
  StateId INT NOT NULL REFERENCES State (StateId),
  Phone VARCHAR(20) NOT NULL,
  Email VARCHAR(150) NOT NULL
);
INSERT INTO Branch VALUES
  (1, 'Bengaluru RDO', '12 MG Road, Bengaluru 560001', 1, '0800000001', 'rdo.blr@shop.example'),
  (2, 'Mumbai RDO', '4 Linking Road, Mumbai 400050', 2, '0220000002', 'rdo.mum@shop.example'),
  (3, 'Chennai RDO', '9 Anna Salai, Chennai 600002', 3, '0440000003', 'rdo.che@shop.example');

CREATE TABLE Pincode (
  PinId INT PRIMARY KEY,
  Pincode VARCHAR(10) NOT NULL UNIQUE,
  CityId INT NOT NULL REFERENCES City (CityId),
  StockRDOID INT NOT NULL REFERENCES Branch (BranchId)
);
INSERT INTO Pincode VALUES (1, '560001', 1, 1), (2, '560034', 1, 1), (3, '570001', 2, 1), (4, '400050', 3, 2),
  (5, '411001', 4, 2), (6, '600002', 5, 3);

CREATE TABLE PostOffice (
  OfficeId INT PRIMARY KEY,
  OfficeName VARCHAR(100) NOT NULL,
  PinId INT NOT NULL REFERENCES Pincode (PinId)
);
INSERT INTO PostOffice VALUES (1, 'Bengaluru GPO', 1), (2, 'Museum Road', 1), (3, 'Koramangala', 2), (4, 'Mysuru HO', 3),
  (5, 'Bandra West', 4), (6, 'Pune City', 5), (7, 'Anna Road', 6);

CREATE TABLE SecurityQuestion (
  SQId INT PRIMARY KEY,
  Question VARCHAR(200) NOT NULL
);
INSERT INTO SecurityQuestion VALUES (1, 'What is the name of your first school?'), (2, 'What is your favourite food?'),
  (3, 'In which city were you born?');
