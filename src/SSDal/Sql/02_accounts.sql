-- Login accounts of customers (UserType 2) and FBOs (UserType 1, UserNo = the FBO number), and their OTPs.
-- PGType: the payment gateway of the user's orders, 1 Atom or 2 Paytm.
CREATE TABLE Users (
  UserId INT AUTO_INCREMENT PRIMARY KEY,
  UserNo VARCHAR(40) NOT NULL UNIQUE,
  UserType TINYINT NOT NULL,
  FirstName VARCHAR(100) NOT NULL,
  LastName VARCHAR(100) NOT NULL DEFAULT '',
  Email VARCHAR(150) NOT NULL DEFAULT '',
  Mobile VARCHAR(15) NOT NULL DEFAULT '',
  PasswordHash CHAR(64) NOT NULL,
  Pincode VARCHAR(10) NOT NULL DEFAULT '',
  SecurityQuestionId INT NULL REFERENCES SecurityQuestion (SQId),
  SecurityAnswer VARCHAR(200) NULL,
  PGType VARCHAR(2) NOT NULL DEFAULT '2',
  AppNotification TINYINT NOT NULL DEFAULT 1,
  DeviceId VARCHAR(200) NULL,
  IsLoggedIn TINYINT NOT NULL DEFAULT 0,
  CreatedDate DATETIME NOT NULL DEFAULT NOW()
);

-- One-time passwords: Purpose LOGIN, FORGOT, REGMOBILE, REGEMAIL or WALLET; Target the user, mobile or e-mail.
CREATE TABLE OTP (
  OTPId INT AUTO_INCREMENT PRIMARY KEY,
  Purpose VARCHAR(20) NOT NULL,
  Target VARCHAR(150) NOT NULL,
  OTP CHAR(6) NOT NULL,
  ExpiresAt DATETIME NOT NULL,
  UsedAt DATETIME NULL,
  KEY (Purpose, Target)
);
