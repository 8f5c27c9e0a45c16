-- Carts, addresses, orders (bills) with their lines and invoices, the wallet, and the payment-gateway log.

-- Stock held for a cart (aS_NEWGUID): until it expires, or, once an order takes it (BillID), until the order is
-- paid (the stock is then taken) or its payment fails (the stock is freed).
CREATE TABLE StockBlock (
  BlockId INT AUTO_INCREMENT PRIMARY KEY,
  aS_NEWGUID VARCHAR(40) NOT NULL,
  UserNo VARCHAR(40) NOT NULL,
  BranchId INT NOT NULL REFERENCES Branch (BranchId),
  ProductId INT NOT NULL REFERENCES Product (ProductId),
  Qty INT NOT NULL,
  ExpiresAt DATETIME NOT NULL,
  BillID INT NULL,
  KEY (aS_NEWGUID)
);

CREATE TABLE ShippingAddress (
  ShipID INT AUTO_INCREMENT PRIMARY KEY,
  UserNo VARCHAR(40) NOT NULL,
  Name VARCHAR(100) NOT NULL,
  Residence VARCHAR(300) NOT NULL,
  MobileNo VARCHAR(15) NOT NULL,
  Mobile2 VARCHAR(15) NOT NULL DEFAULT '',
  Email VARCHAR(150) NOT NULL DEFAULT '',
  PinId INT NOT NULL REFERENCES Pincode (PinId),
  PostOfficeId INT NULL REFERENCES PostOffice (OfficeId),
  GSTIN VARCHAR(15) NOT NULL DEFAULT '',
  IsDefault TINYINT NOT NULL DEFAULT 0,
  IsActive TINYINT NOT NULL DEFAULT 1,
  KEY (UserNo)
);

-- An order. POS 1: picked up at the branch's counter, 0: delivered to ShipID. MopType 0: the wallet paid it all,
-- otherwise the gateway (PGType 1 Atom, 2 Paytm) takes BalPmtAmt. BillStatus PENDING until paid (PAID) or FAILED.
CREATE TABLE Bill (
  BillID INT AUTO_INCREMENT PRIMARY KEY,
  OrderNo VARCHAR(20) NULL UNIQUE,
  UserNo VARCHAR(40) NOT NULL,
  BranchId INT NOT NULL REFERENCES Branch (BranchId),
  ShipID INT NULL REFERENCES ShippingAddress (ShipID),
  POS TINYINT NOT NULL,
  OrderDate DATETIME NOT NULL DEFAULT NOW(),
  TotQty INT NOT NULL,
  TotCC DECIMAL(12,3) NOT NULL,
  GrossAmount DECIMAL(12,2) NOT NULL,
  DiscountAmt DECIMAL(12,2) NOT NULL,
  TaxAmt DECIMAL(12,2) NOT NULL,
  DelCharges DECIMAL(12,2) NOT NULL,
  BillAmount DECIMAL(12,2) NOT NULL,
  WalAmt DECIMAL(12,2) NOT NULL,
  PGAmt DECIMAL(12,2) NOT NULL,
  MopType VARCHAR(2) NOT NULL,
  PGType VARCHAR(2) NOT NULL DEFAULT '',
  WalletOTP VARCHAR(6) NOT NULL DEFAULT '',
  BillStatus VARCHAR(10) NOT NULL,
  PaidDate DATETIME NULL,
  KEY (UserNo)
);

CREATE TABLE BillItem (
  BillID INT NOT NULL REFERENCES Bill (BillID),
  ProductId INT NOT NULL REFERENCES Product (ProductId),
  Qty INT NOT NULL,
  MRP DECIMAL(10,2) NOT NULL,
  DiscountAmt DECIMAL(12,2) NOT NULL,
  GSTPer DECIMAL(5,2) NOT NULL,
  GSTAmt DECIMAL(12,2) NOT NULL,
  Amount DECIMAL(12,2) NOT NULL,
  CC DECIMAL(12,3) NOT NULL,
  PRIMARY KEY (BillID, ProductId)
);

-- A paid bill's invoices: one for its regular products, one for its non-commissionable (NCP) ones.
CREATE TABLE Invoice (
  InvId INT AUTO_INCREMENT PRIMARY KEY,
  InvNo VARCHAR(20) NULL UNIQUE,
  BillID INT NOT NULL REFERENCES Bill (BillID),
  InvDate DATETIME NOT NULL DEFAULT NOW(),
  InvPriceType VARCHAR(10) NOT NULL,
  TotQty INT NOT NULL,
  TotItemsCC DECIMAL(12,3) NOT NULL,
  DeliveryCharges DECIMAL(12,2) NOT NULL,
  NetAmt DECIMAL(12,2) NOT NULL,
  InvDeliveryStatus VARCHAR(20) NOT NULL DEFAULT 'Processing',
  CourierName VARCHAR(100) NOT NULL DEFAULT '',
  ReferenceNo VARCHAR(50) NOT NULL DEFAULT ''
);

-- The wallet of a login: credits (bonus, refunds) and debits (orders); the balance is the sum.
CREATE TABLE WalletTxn (
  TxnId INT AUTO_INCREMENT PRIMARY KEY,
  UserNo VARCHAR(40) NOT NULL,
  Amount DECIMAL(12,2) NOT NULL,
  TxnType VARCHAR(10) NOT NULL,
  BillID INT NULL,
  Description VARCHAR(200) NOT NULL DEFAULT '',
  TxnDate DATETIME NOT NULL DEFAULT NOW(),
  KEY (UserNo)
);

-- Every request to and answer from a payment gateway, with the values that the code hands over.
CREATE TABLE PGTransLog (
  LogId INT AUTO_INCREMENT PRIMARY KEY,
  LogDate DATETIME NOT NULL DEFAULT NOW(),
  Stage VARCHAR(10) NOT NULL,
  MID VARCHAR(50), ORDERID VARCHAR(50), TXNID VARCHAR(100), BANKNAME VARCHAR(100), TXNAMOUNT VARCHAR(20),
  card_name VARCHAR(100), status_code VARCHAR(20), PAYMENTMODE VARCHAR(20), CURRENCY VARCHAR(10), GATEWAYNAME VARCHAR(50),
  NA VARCHAR(20), CardNumber VARCHAR(30), BANKTXNID VARCHAR(100), TXNDATE VARCHAR(30), STATUS VARCHAR(20),
  discriminator VARCHAR(20), merchant_param1 VARCHAR(100), merchant_param2 VARCHAR(100), merchant_param3 VARCHAR(100),
  merchant_param4 TEXT, merchant_param5 VARCHAR(100), Reserved1 VARCHAR(100), Reserved2 VARCHAR(100), RESPCODE VARCHAR(20),
  RESPMSG VARCHAR(300), PostData TEXT, CHECKSUMHASH TEXT, Params TEXT, Description VARCHAR(300), billing_email VARCHAR(150),
  discount_value VARCHAR(20), mer_amount VARCHAR(20),
  KEY (ORDERID)
);

-- Offers: buying MinQty of BuyProductId gives FreeQty of FreeProductId (OfferTypeID 1) or DiscountPer off it (2).
CREATE TABLE Offer (
  OfferId INT PRIMARY KEY,
  OfferName VARCHAR(100) NOT NULL,
  BuyProductId INT NOT NULL REFERENCES Product (ProductId),
  MinQty INT NOT NULL,
  FreeProductId INT NOT NULL REFERENCES Product (ProductId),
  FreeQty INT NOT NULL,
  OfferTypeID INT NOT NULL,
  DiscountPer DECIMAL(5,2) NOT NULL,
  FromDate DATE NOT NULL,
  ToDate DATE NOT NULL
);

-- Offers that an order qualified for but did not get, recorded for the store to make good.
CREATE TABLE OfferMissing (
  MissingId INT AUTO_INCREMENT PRIMARY KEY,
  OrderNo VARCHAR(20) NOT NULL,
  OfferId INT NOT NULL REFERENCES Offer (OfferId),
  UserNo VARCHAR(40) NOT NULL,
  Remarks VARCHAR(300) NOT NULL DEFAULT '',
  CreatedDate DATETIME NOT NULL DEFAULT NOW(),
  UNIQUE KEY (OrderNo, OfferId)
);

-- Bulk purchases: an FBO may buy up to CCLimitPM case credits a month once the store approves it.
CREATE TABLE BulkApproval (
  ApprovalId INT AUTO_INCREMENT PRIMARY KEY,
  UserNo VARCHAR(40) NOT NULL,
  CCLimitPM DECIMAL(12,3) NOT NULL,
  Status VARCHAR(10) NOT NULL DEFAULT 'Pending',
  ApprovedBy VARCHAR(100) NOT NULL DEFAULT '',
  RequestDate DATETIME NOT NULL DEFAULT NOW(),
  ApprovedDate DATETIME NULL,
  Remarks VARCHAR(300) NOT NULL DEFAULT ''
);

INSERT INTO Setting VALUES ('DeliveryCharge', '100'), ('FreeDeliveryMin', '1000'),
  ('MaxCCPerMonth', '2'), ('CustomerPurchaseLimit', '50000'), ('InvoiceUrl', 'http://127.0.0.1:8080/Invoice?InvNo=');
