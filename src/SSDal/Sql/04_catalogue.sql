-- The catalogue: categories, products with their images, variants (attribute options) and tags, stock per branch,
-- banners, and the users' favourites and reviews. Sizes and attributes are master lists; the store's content
-- (categories, products, stock, banners) is loaded for trying and testing from tests/data.
CREATE TABLE Size (
  SizesId INT PRIMARY KEY,
  SizesName VARCHAR(50) NOT NULL
);
INSERT INTO Size VALUES (1, '50 ml'), (2, '100 ml'), (3, '250 ml'), (4, '500 g'), (5, '1 kg');

CREATE TABLE Attribute (
  AttributeID INT PRIMARY KEY,
  AttributeCode VARCHAR(20) NOT NULL,
  AttributeName VARCHAR(100) NOT NULL
);
INSERT INTO Attribute VALUES (1, 'SIZE', 'Pack size'), (2, 'FLAVOUR', 'Flavour');

CREATE TABLE AttributeOption (
  OptionID INT PRIMARY KEY,
  AttributeID INT NOT NULL REFERENCES Attribute (AttributeID),
  OptionCode VARCHAR(20) NOT NULL,
  OptionValue VARCHAR(100) NOT NULL
);
INSERT INTO AttributeOption VALUES (1, 1, 'S100', '100 ml'), (2, 1, 'S250', '250 ml'), (3, 1, 'S500', '500 ml'),
  (4, 2, 'ORG', 'Original'), (5, 2, 'BRY', 'Berry');

CREATE TABLE Category (
  CategoryId INT PRIMARY KEY,
  Name VARCHAR(100) NOT NULL,
  SortOrder INT NOT NULL DEFAULT 0
);

CREATE TABLE SubCategory (
  SubCatId INT PRIMARY KEY,
  Name VARCHAR(100) NOT NULL,
  CategoryId INT NOT NULL REFERENCES Category (CategoryId)
);

CREATE TABLE Tag (
  TagId INT PRIMARY KEY,
  Name VARCHAR(100) NOT NULL
);

-- A product is one SKU; the SKUs of one MasterSKU are its variants, one attribute option each (OptionID).
-- IsNCP: a non-commissionable product (no case credits, invoiced apart).
CREATE TABLE Product (
  ProductId INT PRIMARY KEY,
  Code VARCHAR(20) NOT NULL UNIQUE,
  ProductName VARCHAR(200) NOT NULL,
  DisplayName VARCHAR(200) NOT NULL,
  TradeMarks VARCHAR(100) NOT NULL DEFAULT '',
  ShortDescription VARCHAR(500) NOT NULL DEFAULT '',
  LongDescription TEXT NOT NULL,
  InstructionForUse TEXT NOT NULL,
  CategoryId INT NOT NULL REFERENCES Category (CategoryId),
  SubCatId INT NOT NULL REFERENCES SubCategory (SubCatId),
  SizesId INT NULL REFERENCES Size (SizesId),
  MasterSKU VARCHAR(20) NOT NULL,
  SKUNo VARCHAR(20) NOT NULL,
  OptionID INT NULL REFERENCES AttributeOption (OptionID),
  MRP DECIMAL(10,2) NOT NULL,
  DiscountPer DECIMAL(5,2) NOT NULL DEFAULT 0,
  GSTPer DECIMAL(5,2) NOT NULL,
  HSNCode VARCHAR(10) NOT NULL DEFAULT '',
  CaseCreditsPerUnit DECIMAL(10,3) NOT NULL DEFAULT 0,
  NETContent VARCHAR(50) NOT NULL DEFAULT '',
  IsVegetarian TINYINT NOT NULL DEFAULT 1,
  IsNCP TINYINT NOT NULL DEFAULT 0,
  ProductType VARCHAR(20) NOT NULL DEFAULT 'Product',
  MaxOrdQty INT NOT NULL DEFAULT 10,
  ImgUrl VARCHAR(200) NOT NULL DEFAULT '',
  IsActive TINYINT NOT NULL DEFAULT 1,
  CreatedDate DATETIME NOT NULL DEFAULT NOW()
);

CREATE TABLE ProductTag (
  ProductId INT NOT NULL REFERENCES Product (ProductId),
  TagId INT NOT NULL REFERENCES Tag (TagId),
  PRIMARY KEY (ProductId, TagId)
);

CREATE TABLE ProductImage (
  ProductId INT NOT NULL REFERENCES Product (ProductId),
  ImageUrl VARCHAR(200) NOT NULL,
  SortOrder INT NOT NULL DEFAULT 0
);

CREATE TABLE Stock (
  BranchId INT NOT NULL REFERENCES Branch (BranchId),
  ProductId INT NOT NULL REFERENCES Product (ProductId),
  Qty INT NOT NULL,
  PRIMARY KEY (BranchId, ProductId)
);

CREATE TABLE Banner (
  BannerId INT PRIMARY KEY,
  BannerImage VARCHAR(200) NOT NULL,
  Title VARCHAR(200) NOT NULL DEFAULT '',
  LinkUrl VARCHAR(300) NOT NULL DEFAULT '',
  SortOrder INT NOT NULL DEFAULT 0,
  IsActive TINYINT NOT NULL DEFAULT 1
);

-- Favourites and reviews belong to a login (Users.UserNo; for an FBO its FBO number).
CREATE TABLE Favorite (
  UserNo VARCHAR(40) NOT NULL,
  ProductId INT NOT NULL REFERENCES Product (ProductId),
  CreatedDate DATETIME NOT NULL DEFAULT NOW(),
  PRIMARY KEY (UserNo, ProductId)
);

CREATE TABLE Review (
  ReviewId INT AUTO_INCREMENT PRIMARY KEY,
  ProductId INT NOT NULL REFERENCES Product (ProductId),
  UserNo VARCHAR(40) NOT NULL,
  Ratings TINYINT NOT NULL,
  Reviews VARCHAR(200) NOT NULL DEFAULT '',
  Comments TEXT NOT NULL,
  ReviewDate DATETIME NOT NULL DEFAULT NOW()
);
