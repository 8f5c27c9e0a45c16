-- Store content for trying and testing the API (loaded after the schema by scripts/services.sh):
-- the company's root FBO, which sponsors the first registrations, with its login (password "root").
INSERT INTO FBO (FBOId, FBONo, Salutation, FirstName, LastName, Address1, PinId, PostOfficeId, Mobile1, Email, PANNo, DispatchId, PurchaseLimit)
VALUES (1, '910700000001', 'Mr', 'Root', 'Sponsor', '1 Company Street', 1, 1, '9100000001', 'sponsor@mail.example', 'AAAPR0001A', 1, 100000);
INSERT INTO Users (UserNo, UserType, FirstName, LastName, Email, Mobile, PasswordHash, Pincode)
VALUES ('910700000001', 1, 'Root', 'Sponsor', 'sponsor@mail.example', '9100000001', SHA2('910700000001:root', 256), '560001');

-- The catalogue: two categories, products (the Aloe Vera Gel in two pack sizes; the brochure is non-commissionable),
-- their images and tags, stock at the branches, two banners.
INSERT INTO Category VALUES (1, 'Drinks', 1), (2, 'Personal Care', 2);
INSERT INTO SubCategory VALUES (1, 'Aloe Drinks', 1), (2, 'Nutrition', 1), (3, 'Skin Care', 2), (4, 'Literature', 2);
INSERT INTO Tag VALUES (1, 'Bestsellers'), (2, 'Vegan');
INSERT INTO Product (ProductId, Code, ProductName, DisplayName, TradeMarks, ShortDescription, LongDescription, InstructionForUse,
                     CategoryId, SubCatId, SizesId, MasterSKU, SKUNo, OptionID, MRP, DiscountPer, GSTPer, HSNCode,
                     CaseCreditsPerUnit, NETContent, IsVegetarian, IsNCP, MaxOrdQty, ImgUrl, CreatedDate) VALUES
  (1, 'P100', 'Aloe Vera Gel 1 L', 'Aloe Vera Gel', 'Aloe', 'Stabilised aloe vera drink', 'A drink of aloe vera gel.', 'Take 60 ml twice a day.',
   1, 1, NULL, 'AVG', 'AVG-1000', 4, 1800.00, 10, 12, '2202', 0.080, '1 L', 1, 0, 10, 'avg.jpg', '2026-01-01'),
  (2, 'P101', 'Aloe Berry Nectar 1 L', 'Aloe Berry Nectar', 'Aloe', 'Aloe vera with cranberry', 'Aloe vera gel with berries.', 'Take 60 ml twice a day.',
   1, 1, NULL, 'AVG', 'AVG-1000B', 5, 1850.00, 10, 12, '2202', 0.080, '1 L', 1, 0, 10, 'abn.jpg', '2026-02-01'),
  (3, 'P200', 'Forever Fiber', 'Forever Fiber', 'Forever', 'Soluble fibre sachets', 'Thirty sachets of fibre.', 'One sachet a day in water.',
   1, 2, 4, 'FIB', 'FIB-30', NULL, 1500.00, 5, 18, '2106', 0.060, '30 x 6 g', 1, 0, 5, 'fiber.jpg', '2026-03-01'),
  (4, 'P300', 'Aloe Lotion 118 ml', 'Aloe Lotion', 'Aloe', 'Moisturising lotion', 'A lotion with aloe vera.', 'Apply to the skin.',
   2, 3, 2, 'LOT', 'LOT-118', NULL, 900.00, 0, 18, '3304', 0.040, '118 ml', 1, 0, 10, 'lotion.jpg', '2026-04-01'),
  (5, 'P301', 'Aloe Sunscreen 118 ml', 'Aloe Sunscreen', 'Aloe', 'SPF 30 sunscreen', 'A sunscreen with aloe vera.', 'Apply before going out.',
   2, 3, 2, 'SUN', 'SUN-118', NULL, 1100.00, 0, 18, '3304', 0.050, '118 ml', 1, 0, 10, 'sun.jpg', '2026-05-01'),
  (6, 'P900', 'Product Brochure', 'Product Brochure', 'Forever', 'The product catalogue', 'A printed catalogue.', 'Read it.',
   2, 4, NULL, 'BRO', 'BRO-1', NULL, 50.00, 0, 0, '4911', 0, '1 book', 1, 1, 20, 'brochure.jpg', '2026-06-01');
INSERT INTO ProductTag VALUES (1, 1), (1, 2), (2, 2), (4, 1);
INSERT INTO ProductImage VALUES (1, 'avg.jpg', 1), (1, 'avg-back.jpg', 2), (2, 'abn.jpg', 1), (3, 'fiber.jpg', 1),
  (4, 'lotion.jpg', 1), (5, 'sun.jpg', 1), (6, 'brochure.jpg', 1);
INSERT INTO Stock VALUES (1, 1, 500), (1, 2, 400), (1, 3, 500), (1, 4, 500), (1, 5, 0), (1, 6, 1000),
  (2, 1, 10), (2, 2, 5), (2, 3, 5), (2, 4, 5), (2, 5, 5), (2, 6, 10), (3, 1, 20), (3, 4, 20);
INSERT INTO Banner VALUES (1, 'summer-sale.jpg', 'Summer sale', '/offers', 1, 1), (2, 'new-fiber.jpg', 'Forever Fiber', '/product/3', 2, 1),
  (3, 'old.jpg', 'Old banner', '', 3, 0);

-- An offer: buy two Aloe Vera Gel, get a Product Brochure free.
INSERT INTO Offer VALUES (1, 'Gel pair: free brochure', 1, 2, 6, 1, 1, 100, '2026-01-01', '2030-12-31');

-- The root FBO's wallet: a bonus.
INSERT INTO WalletTxn (UserNo, Amount, TxnType, Description) VALUES ('910700000001', 5000, 'BONUS', 'Bonus');

-- Payments that the root FBO, as a stockist, asked for on the stockist portal.
INSERT INTO StockistPayment (OrderNo, UserNo, OrderType, Amount) VALUES ('SSP00000001', '910700000001', 1, 10000),
  ('STP00000002', '910700000001', 2, 5000), ('SDP00000003', '910700000001', 3, 25000);

-- The app's page notices and the store's policies.
INSERT INTO Notice (PageID, Route, NoticeMsg, FromDate, ToDate) VALUES (1, 'home', 'Welcome to the new store', '2026-01-01', '2030-12-31'),
  (2, 'checkout', 'Orders placed after 6 pm ship the next day', '2026-01-01', '2030-12-31'), (3, 'cart', 'Free delivery from Rs. 1000', '2026-01-01', '2030-12-31'),
  (4, 'category', 'New: Aloe Berry Nectar', '2026-01-01', '2030-12-31'), (5, 'quickorder', 'Order by product code', '2026-01-01', '2030-12-31'),
  (6, 'product', 'Read the label before use', '2026-01-01', '2030-12-31'), (1, 'home', 'An old notice', '2025-01-01', '2025-12-31');
INSERT INTO Policy VALUES (1, 'Store', 'Terms of sale', 'Goods are sold at MRP less the FBO discount. Orders are confirmed when paid.', 1),
  (2, 'TorviRio', 'Returns', 'Unopened products may be returned within 30 days.', 1),
  (3, 'TorviRio', 'Shipping', 'Orders ship from the branch that serves your pincode.', 2);

-- The root FBO's bulk-purchase approvals.
INSERT INTO BulkApproval (UserNo, CCLimitPM, Status, ApprovedBy, ApprovedDate) VALUES ('910700000001', 10, 'Approved', 'Store Manager', NOW());
INSERT INTO BulkApproval (UserNo, CCLimitPM, Status) VALUES ('910700000001', 20, 'Pending');
