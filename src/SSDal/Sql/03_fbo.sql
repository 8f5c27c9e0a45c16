-- FBOs (distributors), each under the sponsor that introduced them, with their KYC documents,
-- and the master lists that FBO registration offers.
CREATE TABLE Setting (
  Name VARCHAR(50) PRIMARY KEY,
  Value VARCHAR(200) NOT NULL
);
INSERT INTO Setting VALUES ('FBOPurchaseLimit', '25000');

-- Proof documents: Type Address or Age
CREATE TABLE ProofType (
  AddressProofId INT PRIMARY KEY,
  Name VARCHAR(100) NOT NULL,
  Type VARCHAR(10) NOT NULL
);
INSERT INTO ProofType VALUES (1, 'Aadhaar Card', 'Address'), (2, 'Passport', 'Address'), (3, 'Voter ID', 'Address'),
  (4, 'Driving Licence', 'Address'), (5, 'Birth Certificate', 'Age'), (6, 'PAN Card', 'Age'), (7, 'School Leaving Certificate', 'Age');

-- How the FBO's welcome kit is sent
CREATE TABLE DispatchMode (
  Did INT PRIMARY KEY,
  Name VARCHAR(100) NOT NULL,
  IsDefault TINYINT NOT NULL DEFAULT 0
);
INSERT INTO DispatchMode VALUES (1, 'Courier to my address', 1), (2, 'Collect at the RDO', 0);

CREATE TABLE Nationality (
  Code CHAR(2) PRIMARY KEY,
  Name VARCHAR(100) NOT NULL
);
INSERT INTO Nationality VALUES ('IN', 'Indian'), ('NP', 'Nepalese'), ('OT', 'Other');

CREATE TABLE NationalityOthers (
  NOId INT PRIMARY KEY,
  Name VARCHAR(100) NOT NULL
);
INSERT INTO NationalityOthers VALUES (1, 'Overseas Citizen of India'), (2, 'Person of Indian Origin'), (3, 'Foreign National');

CREATE TABLE FBO (
  FBOId INT AUTO_INCREMENT PRIMARY KEY,
  FBONo VARCHAR(20) NULL UNIQUE,
  SponsorFBOId INT NULL REFERENCES FBO (FBOId),
  Salutation VARCHAR(10) NOT NULL DEFAULT '',
  FirstName VARCHAR(100) NOT NULL,
  LastName VARCHAR(100) NOT NULL DEFAULT '',
  MotherMaidenName VARCHAR(100) NOT NULL DEFAULT '',
  MaritalStatus TINYINT NOT NULL DEFAULT 1,
  DateOfBirth DATE NULL,
  Address1 VARCHAR(200) NOT NULL DEFAULT '',
  Address2 VARCHAR(200) NOT NULL DEFAULT '',
  Address3 VARCHAR(200) NOT NULL DEFAULT '',
  Address4 VARCHAR(200) NOT NULL DEFAULT '',
  PinId INT NOT NULL REFERENCES Pincode (PinId),
  PostOfficeId INT NULL REFERENCES PostOffice (OfficeId),
  Mobile1 VARCHAR(15) NOT NULL,
  Mobile2 VARCHAR(15) NOT NULL DEFAULT '',
  Email VARCHAR(150) NOT NULL,
  PANNo VARCHAR(10) NOT NULL UNIQUE,
  AadharNo VARCHAR(20) NOT NULL DEFAULT '',
  NationalityCode CHAR(2) NOT NULL DEFAULT 'IN' REFERENCES Nationality (Code),
  DispatchId INT NULL REFERENCES DispatchMode (Did),
  AgeProof MEDIUMTEXT NULL,
  Latitude VARCHAR(20) NOT NULL DEFAULT '',
  Longitude VARCHAR(20) NOT NULL DEFAULT '',
  IpAddress VARCHAR(45) NOT NULL DEFAULT '',
  PurchaseLimit DECIMAL(12,2) NOT NULL,
  KYCStatus VARCHAR(20) NOT NULL DEFAULT 'Pending',
  CreatedDate DATETIME NOT NULL DEFAULT NOW()
);

-- KYC documents: TypeId 1/2 address proof front/back, 3/4 age proof front/back, 5 the signed form's scan;
-- StatusId 1 Uploaded, 2 Approved, 3 Rejected
CREATE TABLE KYCItemType (
  TypeId INT PRIMARY KEY,
  TypeName VARCHAR(100) NOT NULL
);
INSERT INTO KYCItemType VALUES (1, 'Address proof (front)'), (2, 'Address proof (back)'), (3, 'Age proof (front)'),
  (4, 'Age proof (back)'), (5, 'Signed application form');

CREATE TABLE FBOKYC (
  FBOId INT NOT NULL REFERENCES FBO (FBOId),
  TypeId INT NOT NULL REFERENCES KYCItemType (TypeId),
  ProofId INT NULL REFERENCES ProofType (AddressProofId),
  FileName VARCHAR(100) NOT NULL,
  StatusId TINYINT NOT NULL DEFAULT 1,
  Remarks VARCHAR(200) NOT NULL DEFAULT '',
  UploadedDate DATETIME NOT NULL DEFAULT NOW(),
  PRIMARY KEY (FBOId, TypeId)
);

-- One FBO's registration as the mails and the application form read it: the FBO (Dist*, FBO*) and its sponsor (Spon*)
CREATE VIEW FBORegistration AS
SELECT f.FBOId, f.FBONo, s.FirstName AS SponFname, s.LastName AS SponLname, '' AS SponMname, s.Salutation AS SponSalutation,
       s.FBONo AS FBOSpouseId, s.Email AS SponEmail, s.Mobile1 AS SponMobile,
       CONCAT_WS(', ', NULLIF(s.Address1, ''), NULLIF(s.Address2, ''), NULLIF(s.Address3, ''), NULLIF(s.Address4, '')) AS SponAddress,
       f.FirstName AS DistFname, f.LastName AS DistLname, '' AS DistMname, st.StateName AS Statename, c.CityName AS Cityname,
       co.CountryName, f.Mobile1, f.Mobile2, p.Pincode AS PinCode, f.Email, po.OfficeName AS PostalOfficeName,
       f.Address1 AS FboAddress1, f.Address2 AS FboAddress2, f.Address3 AS FboAddress3, f.Address4 AS FboAddress4,
       IFNULL(d.Name, '') AS MailerDispatch, f.Salutation AS FBOSalutation, f.MotherMaidenName AS FBOMotherMaidenName,
       f.DateOfBirth AS FBODateOfBirth, f.AadharNo AS FBOAAdharCardNo, f.PANNo AS FBOPANNo, f.Latitude AS FBOLatitude,
       f.Longitude AS FBOLongitude, f.IpAddress AS FBOIpAddress, f.CreatedDate AS FBoCreatedDate, f.MaritalStatus AS FBOMaritalStatus,
       f.PurchaseLimit AS PurchaseLimitFromMaster
  FROM FBO f
  LEFT JOIN FBO s ON s.FBOId = f.SponsorFBOId
  JOIN Pincode p ON p.PinId = f.PinId
  JOIN City c ON c.CityId = p.CityId
  JOIN State st ON st.StateId = c.StateId
  JOIN Country co ON co.CountryId = st.CountryId
  LEFT JOIN PostOffice po ON po.OfficeId = f.PostOfficeId
  LEFT JOIN DispatchMode d ON d.Did = f.DispatchId;
