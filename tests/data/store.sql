-- Store content for trying and testing the API (loaded after the schema by scripts/services.sh):
-- the company's root FBO, which sponsors the first registrations, with its login (password "root").
INSERT INTO FBO (FBOId, FBONo, Salutation, FirstName, LastName, Address1, PinId, PostOfficeId, Mobile1, Email, PANNo, DispatchId, PurchaseLimit)
VALUES (1, '910700000001', 'Mr', 'Root', 'Sponsor', '1 Company Street', 1, 1, '9100000001', 'sponsor@mail.example', 'AAAPR0001A', 1, 100000);
INSERT INTO Users (UserNo, UserType, FirstName, LastName, Email, Mobile, PasswordHash, Pincode)
VALUES ('910700000001', 1, 'Root', 'Sponsor', 'sponsor@mail.example', '9100000001', SHA2('910700000001:root', 256), '560001');
