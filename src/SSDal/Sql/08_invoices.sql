-- Newsletter subscriptions, and the key that invoice ids are encrypted with for print links (made per database).
CREATE TABLE Subscription (
  Email VARCHAR(150) PRIMARY KEY,
  CreatedDate DATETIME NOT NULL DEFAULT NOW()
);
INSERT INTO Setting VALUES ('InvoiceKey', SHA2(RAND(), 256));
