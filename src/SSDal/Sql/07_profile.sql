-- What the FBO's profile and dashboard add: the picture and store of an FBO, the ranks that case credits reach,
-- the notices of the app's pages and the store's policies (their texts are store content, in tests/data).
ALTER TABLE FBO ADD ProfPic VARCHAR(100) NOT NULL DEFAULT '', ADD StoreName VARCHAR(30) NULL UNIQUE,
  ADD Status VARCHAR(10) NOT NULL DEFAULT 'Active';

CREATE TABLE FBORank (
  RankId INT PRIMARY KEY,
  RankName VARCHAR(50) NOT NULL,
  MinCC DECIMAL(12,3) NOT NULL
);
INSERT INTO FBORank VALUES (1, 'New FBO', 0), (2, 'Assistant Supervisor', 2), (3, 'Supervisor', 25), (4, 'Assistant Manager', 75), (5, 'Manager', 120);

-- PageID: 1 home, 2 checkout, 3 cart, 4 category, 5 quick order, 6 product
CREATE TABLE Notice (
  NoticeId INT AUTO_INCREMENT PRIMARY KEY,
  PageID SMALLINT NOT NULL,
  Route VARCHAR(50) NOT NULL,
  NoticeMsg VARCHAR(500) NOT NULL,
  FromDate DATE NOT NULL,
  ToDate DATE NOT NULL
);

-- PolicyType: Store (the store's terms), TorviRio (the shop's policies)
CREATE TABLE Policy (
  PolicyId INT PRIMARY KEY,
  PolicyType VARCHAR(20) NOT NULL,
  Title VARCHAR(100) NOT NULL,
  PolicyDescription TEXT NOT NULL,
  SortOrder INT NOT NULL DEFAULT 0
);

INSERT INTO Setting VALUES ('MinOrdLmtPrm', '500'), ('MinOrdLmtSec', '200'), ('StoreLinkUrl', 'http://127.0.0.1:8080/store/');
