-- Stockists' payments to the store, requested on the stockist portal and paid through Paytm: OrderType 1 a
-- super-stockist's e-wallet top-up, 2 a stockist's e-wallet top-up, 3 a security deposit. A paid one is credited to
-- the stockist's ledger (Account EWALLET or DEPOSIT).
CREATE TABLE StockistPayment (
  BillID INT AUTO_INCREMENT PRIMARY KEY,
  OrderNo VARCHAR(20) NOT NULL UNIQUE,
  UserNo VARCHAR(40) NOT NULL,
  OrderType TINYINT NOT NULL,
  Amount DECIMAL(12,2) NOT NULL,
  Status VARCHAR(10) NOT NULL DEFAULT 'PENDING',
  RequestDate DATETIME NOT NULL DEFAULT NOW(),
  PaidDate DATETIME NULL
);

CREATE TABLE StockistLedger (
  LedgerId INT AUTO_INCREMENT PRIMARY KEY,
  UserNo VARCHAR(40) NOT NULL,
  Account VARCHAR(10) NOT NULL,
  Amount DECIMAL(12,2) NOT NULL,
  BillID INT NOT NULL REFERENCES StockistPayment (BillID),
  TxnDate DATETIME NOT NULL DEFAULT NOW()
);
