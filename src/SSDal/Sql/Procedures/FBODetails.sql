DROP PROCEDURE IF EXISTS FBODetails;
DELIMITER $$
-- The profile of the FBO FBONo (or UserNo). Shared by getFBODetails, MobgetFBODetails and MobgetFBODetailsPwd.
CREATE PROCEDURE FBODetails(IN p_json LONGTEXT)
BEGIN
  DECLARE v_no VARCHAR(40) DEFAULT COALESCE(JSON_VALUE(p_json, '$.FBONo'), JSON_VALUE(p_json, '$.UserNo'), '');
  SELECT f.FBOId AS FBoId, f.FBONo, f.FirstName, f.LastName, f.Email, f.Mobile1, f.Mobile2, f.Address1, f.Address2, p.Pincode,
         s.StateId, s.CountryId, c.CityId, co.CountryName, s.StateName, c.CityName,
         (SELECT RankName FROM FBORank WHERE MinCC <= (SELECT IFNULL(SUM(TotCC), 0) FROM Bill WHERE UserNo = f.FBONo AND BillStatus = 'PAID')
           ORDER BY MinCC DESC LIMIT 1) AS Level,
         f.PANNo, f.DateOfBirth, f.CreatedDate AS DateOfJoin, WalletAvailable(f.FBONo) AS FBOAvalBal, f.AadharNo AS AAdharCardNo,
         f.KYCStatus, f.ProfPic, CONCAT_WS(', ', NULLIF(f.Address1, ''), NULLIF(f.Address2, ''), NULLIF(f.Address3, ''), NULLIF(f.Address4, ''),
         c.CityName, s.StateName, p.Pincode) AS FullAddress, IFNULL(f.StoreName, '') AS StoreName
    FROM FBO f JOIN Pincode p ON p.PinId = f.PinId JOIN City c ON c.CityId = p.CityId JOIN State s ON s.StateId = c.StateId
    JOIN Country co ON co.CountryId = s.CountryId
   WHERE f.FBONo = v_no;
END$$
DELIMITER ;
