/*
 * Holds the request and response shapes that pass through the data layer. Input classes are the
 * parameter types of CommonService methods; output classes describe rows or JSON coming back. Of
 * the output classes, CommonService itself returns only Result_Output. Every class has only
 * auto-properties. The one behaviour is that every list property except MobCheckAvailStock.Items
 * starts as an empty list, so a response built with new never exposes a null collection. Most
 * values are strings even where they hold amounts, counts or flags, while a few ids and counters
 * are int or double. That split matters whenever JSON or rows are mapped onto these types.
 */
using System.Collections.Generic;

namespace SSDal
{
    #region Common
    /// <summary>
    /// Info carries the Base64 text that AESEncrytDecry.Encrypt produces: a 16-byte IV followed by
    /// AES cipher text of a JSON document. Util.GetObject reverses both steps. A null Info throws
    /// in Convert.FromBase64String. A value encrypted under a different AESKey setting usually
    /// throws while the padding is removed.
    /// </summary>
    public class EncParam
    {
        public string Info { get; set; }
    }

    public class EncDec_input
    {
        public string action { get; set; }
        public string value { get; set; }
    }

    /// <summary>
    /// EmailSubscription fills one of these from the first row of its result. Both properties are
    /// strings, so whatever code the row holds reaches callers as text.
    /// </summary>
    public class Result_Output
    {
        public string Result { get; set; }
        public string Msg { get; set; }
    }
    #endregion

    #region Login
    /// <summary>
    /// Has every field of MobCustLoginIn plus UserId and AppNotification, and
    /// CommonService.MobUpdateAppNot takes this class. Type is an int. If it is read with
    /// Newtonsoft, non-numeric text for Type throws, while an absent Type leaves 0.
    /// </summary>
    public class CustLogin_Input
    {
        public int Type { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string OTP { get; set; }
        public string NewPassword { get; set; }
        public string DeviceId { get; set; }
        public string AppNotification { get; set; }
    }

    /// <summary>
    /// The input for both MobCustLogin and MobCustLoginPwd. Password, OTP and NewPassword are all
    /// optional strings left null when absent, and nothing here decides which of them a call needs.
    /// </summary>
    public class MobCustLoginIn
    {
        public int Type { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string OTP { get; set; }
        public string NewPassword { get; set; }
        public string DeviceId { get; set; }
    }

    /// <summary>
    /// Id, UserType and MOBILEOTPExpired are int and cc is double; every other field is a string.
    /// If the class is read with Newtonsoft, JSON null or non-numeric text for those four throws.
    /// MOBILEOTPExpired is a string in MOBRegCheckInputsOutput, so the same name has different
    /// types in the two classes.
    /// </summary>
    public class MobCustLoginResult
    {
        public string Res { get; set; }
        public string Msg { get; set; }
        public int Id { get; set; }
        public string UserNo { get; set; }
        public string FirstName { get; set; }
        public int UserType { get; set; }
        public string Pincode { get; set; }
        public string OTP { get; set; }
        public string FNumber { get; set; }
        public int MOBILEOTPExpired { get; set; }
        public string StockRDOID { get; set; }
        public double cc { get; set; }
    }

    /// <summary>
    /// DeviceId also appears in both login inputs, so the device value sent at login has a matching
    /// slot here.
    /// </summary>
    public class MobCustLogoutIn
    {
        public string UserId { get; set; }
        public string DeviceId { get; set; }
    }

    /// <summary>
    /// Shares its name with the CommonService method that takes it. UserName is its only input.
    /// </summary>
    public class MobSecuAnswer
    {
        public string UserName { get; set; }
    }

    public class MobSecuAnswerop
    {
        public string result { get; set; }
        public string QuestionId { get; set; }
        public string Question { get; set; }
        public string Answer { get; set; }
    }

    public class EmailTestinginput
    {
        public string EmailId { get; set; }
    }

    public class EmailTestingOutput
    {
        public string Msg { get; set; }
    }
    #endregion

    #region FBO registration
    /// <summary>
    /// Used by both MOBRegistationOTP and MOBRegistationOTPEmail. Type is a string here, unlike the
    /// int Type of the login inputs.
    /// </summary>
    public class MOBRegistationOTPInput
    {
        public string Email { get; set; }
        public string MobileNo { get; set; }
        public string DistName { get; set; }
        public string Type { get; set; }
    }

    public class MOBRegistationOTPOutput
    {
        public string Msg { get; set; }
        public string result { get; set; }
        public string OTP { get; set; }
        public string EmailOTP { get; set; }
        public string DisplayMsg { get; set; }
    }

    /// <summary>
    /// Sends both contact values together with the OTP given for each one, so a single call can
    /// check the mobile and email codes together.
    /// </summary>
    public class MOBRegCheckInputs
    {
        public string Email { get; set; }
        public string MobileNo { get; set; }
        public string MobileOTP { get; set; }
        public string EmailOTP { get; set; }
    }

    /// <summary>
    /// Expiry is reported separately for each channel and as strings, whereas MobCustLoginResult
    /// holds MOBILEOTPExpired as an int.
    /// </summary>
    public class MOBRegCheckInputsOutput
    {
        public string result { get; set; }
        public string MOBILEOTPExpired { get; set; }
        public string EMAILOTPExpired { get; set; }
        public string MailingDispatch { get; set; }
    }

    public class MyEmailData
    {
        public string validMailbox { get; set; }
        public string validSyntax { get; set; }
        public string catchAll { get; set; }
        public string disposable { get; set; }
        public string roleBased { get; set; }
    }

    public class MobSponsorCheckInput
    {
        public string SponsorNo { get; set; }
    }

    /// <summary>
    /// FBOId is an int here, while GetMobFBOKYCOP.FBOId and MobgetFBODetails.FBoId are strings, so
    /// the same identifier changes type from class to class. Conversions are needed when copying
    /// between them.
    /// </summary>
    public class MobSponsorCheckoutput
    {
        public string Res { get; set; }
        public string Msg { get; set; }
        public int FBOId { get; set; }
        public string FBONo { get; set; }
        public string Name { get; set; }
    }

    public class MOBPancheck
    {
        public string PANNo { get; set; }
        public string MobileNo { get; set; }
    }

    /// <summary>
    /// Besides the PAN result, this class carries four lookup lists. Each list starts empty, so one
    /// with no rows serializes as an empty array rather than null under Newtonsoft's defaults.
    /// </summary>
    public class MOBPancheckOP
    {
        public string result { get; set; }
        public string PANResp { get; set; }
        public string PANname { get; set; }
        public List<FboDispatch> FboDispatchdetails { get; set; } = new List<FboDispatch>();
        public List<FboSecuQuestions> FboSecuQuestions { get; set; } = new List<FboSecuQuestions>();
        public List<FBONationality> FBONationality { get; set; } = new List<FBONationality>();
        public List<NationalityOthers> NationalityOthers { get; set; } = new List<NationalityOthers>();
    }

    /// <summary>
    /// This lookup row and the three after it each pair a string id with display text, so their ids
    /// are compared as text rather than as numbers.
    /// </summary>
    public class FboDispatch
    {
        public string Did { get; set; }
        public string Name { get; set; }
    }

    public class FboSecuQuestions
    {
        public string SQId { get; set; }
        public string Question { get; set; }
    }

    public class FBONationality
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }

    public class NationalityOthers
    {
        public string NOId { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Action is free text, so any set of accepted values is decided outside this file.
    /// </summary>
    public class MOBRegInputIn
    {
        public string Action { get; set; }
        public string Pincode { get; set; }
    }

    /// <summary>
    /// Stateid is an int while PinId and StockRDOID are strings. Both nested lists start empty, so
    /// rows can be added without a null check.
    /// </summary>
    public class MOBRegoutput
    {
        public int Stateid { get; set; }
        public string StateName { get; set; }
        public string PinId { get; set; }
        public string StockRDOID { get; set; }
        public string Msg { get; set; }
        public List<MOBRegOfficeCity> Citydata { get; set; } = new List<MOBRegOfficeCity>();
        public List<MOBRegOfficeoutput> MOBRegOfficeoutput { get; set; } = new List<MOBRegOfficeoutput>();
    }

    /// <summary>
    /// CityId here and OfficeId below are int, unlike the string ids in the registration lookup
    /// rows.
    /// </summary>
    public class MOBRegOfficeCity
    {
        public int CityId { get; set; }
        public string CityName { get; set; }
    }

    public class MOBRegOfficeoutput
    {
        public int OfficeId { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Groups the address-proof and age-proof lists. MOBRegAddoutput keeps AddressProofId as a
    /// string, whereas GetAddressProofoutput and MOBGetAddressProofop use int for the same name.
    /// </summary>
    public class MOBRegageAddoutput
    {
        public List<MOBRegAddoutput> MOBRegAddoutput { get; set; } = new List<MOBRegAddoutput>();
        public List<MOBRegAgeoutput> MOBRegAgeoutput { get; set; } = new List<MOBRegAgeoutput>();
    }

    public class MOBRegAddoutput
    {
        public string AddressProofId { get; set; }
        public string AddressProofName { get; set; }
    }

    public class MOBRegAgeoutput
    {
        public string AgeProofId { get; set; }
        public string AgeProofName { get; set; }
    }

    public class GetstatecitypostalIn
    {
        public string Pincode { get; set; }
    }

    /// <summary>
    /// Wraps a list of state, city and postal names; the rows hold names only, with no ids.
    /// </summary>
    public class Getstatecitypostal
    {
        public List<GetstatecitypostalOp> GetstatecitypostalOp { get; set; } = new List<GetstatecitypostalOp>();
    }

    public class GetstatecitypostalOp
    {
        public string StateName { get; set; }
        public string CityName { get; set; }
        public string PostalName { get; set; }
    }

    public class MobGetPostalCodes_Inputs
    {
        public string Pincode { get; set; }
    }

    public class GetPostalCodes
    {
        public List<MobGetPostalCodes_output> MobGetPostalCodesoutput { get; set; } = new List<MobGetPostalCodes_output>();
    }

    /// <summary>
    /// A display text and value pair, both strings, with the same members as
    /// MOBStpPOSGetCommonDropDown.
    /// </summary>
    public class MobGetPostalCodes_output
    {
        public string Text { get; set; }
        public string Value { get; set; }
    }

    public class GetAddressProofinput
    {
        public string Type { get; set; }
    }

    public class GetAddressProofOP
    {
        public List<GetAddressProofoutput> GetAddressProofoutput { get; set; } = new List<GetAddressProofoutput>();
    }

    /// <summary>
    /// AddressProofId is an int and the Type of the request is echoed as a string on each row.
    /// </summary>
    public class GetAddressProofoutput
    {
        public int AddressProofId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
    }

    public class MOBGetAddressAgeProof
    {
        public string FBOID { get; set; }
    }

    /// <summary>
    /// All three lists start empty. The last property is named KYCItemsStatusop while its element
    /// type is KYCItemsStatus. By default Newtonsoft uses the property name as the JSON key, so the
    /// key is KYCItemsStatusop.
    /// </summary>
    public class MOBGetAddressAgeProofop
    {
        public List<MOBGetAddressProofop> MOBGetAddressProofop { get; set; } = new List<MOBGetAddressProofop>();
        public List<MOBGetAgeProofop> MOBGetAgeProofop { get; set; } = new List<MOBGetAgeProofop>();
        public List<KYCItemsStatus> KYCItemsStatusop { get; set; } = new List<KYCItemsStatus>();
    }

    public class MOBGetAddressProofop
    {
        public int AddressProofId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
    }

    public class MOBGetAgeProofop
    {
        public int AgeProofId { get; set; }
        public string Name { get; set; }
        public string Type { get; set; }
    }

    /// <summary>
    /// Mixes int codes (TypeId, KYCItemStatusId) with their text forms (TypeName, KYCItemStatus).
    /// Result and Msg sit on each item rather than on the wrapper.
    /// </summary>
    public class KYCItemsStatus
    {
        public string Result { get; set; }
        public string Msg { get; set; }
        public int TypeId { get; set; }
        public string KYCItemStatus { get; set; }
        public int KYCItemStatusId { get; set; }
        public string KYCStatus { get; set; }
        public string Remarks { get; set; }
        public string TypeName { get; set; }
    }

    /// <summary>
    /// Holds front and back image fields for both the address proof and the age proof, plus one
    /// scan copy, all as strings. The proof ids are strings too, although the lookup rows above
    /// give them as int.
    /// </summary>
    public class GetMobFBOKYCIN
    {
        public string FBOID { get; set; }
        public string AddressProofId { get; set; }
        public string AgeProofId { get; set; }
        public string ImageAddressAliasName { get; set; }
        public string ImageAddressAliasNameback { get; set; }
        public string ImageAgeAliasName { get; set; }
        public string ImageAgeAliasNameback { get; set; }
        public string Imagescancopy { get; set; }
    }

    public class GetMobFBOKYCOP
    {
        public string result { get; set; }
        public string Msg { get; set; }
        public string FBOId { get; set; }
    }

    /// <summary>
    /// Shared by MobInsUpdFBO, MobInsUpdFBOJson and MOBGETRegistation, so a field added here is
    /// passed to all three. MaritalStatus is the only int. DateOfBirth, Latitude and Longitude are
    /// strings, so their format is fixed by whatever produces and reads them, not by this class.
    /// </summary>
    public class MobInsUpdFBOIn
    {
        public string FBoNumber { get; set; }
        public string SponsorNo { get; set; }
        public string Salutation { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string mothermedian { get; set; }
        public int MaritalStatus { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string Address4 { get; set; }
        public string Pincode { get; set; }
        public string PostalOfficeId { get; set; }
        public string DateOfBirth { get; set; }
        public string AAdharCardNo { get; set; }
        public string PANNo { get; set; }
        public string Mobile1 { get; set; }
        public string Mobile2 { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string NationalityCode { get; set; }
        public string MailerDispatch { get; set; }
        public string SecurityQuestionId { get; set; }
        public string SecurityAnswer { get; set; }
        public string AgeProof { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string IpAddress { get; set; }
    }

    public class MobInsUpdFBOOutput
    {
        public string result { get; set; }
        public string FBONo { get; set; }
        public string PurchaseLimitFromMaster { get; set; }
    }

    public class MobInsUpdFBOInAddressProof
    {
        public string AddressProof { get; set; }
    }

    public class MobInsUpdFBOInAddressProofName
    {
        public string result { get; set; }
        public string AddressProofName { get; set; }
    }
    #endregion

    #region FBO profile and dashboard
    public class MobgetFBODetailsIn
    {
        public string FBONo { get; set; }
    }

    public class MobgetFBODetailsoutput
    {
        public List<MobgetFBODetails> getFBODetails { get; set; } = new List<MobgetFBODetails>();
    }

    /// <summary>
    /// Every field is a string, including FBOAvalBal, DateOfBirth and DateOfJoin. Balances and
    /// dates have to be parsed before any arithmetic or comparison.
    /// </summary>
    public class MobgetFBODetails
    {
        public string FBoId { get; set; }
        public string FirstName { get; set; }
        public string Email { get; set; }
        public string Mobile1 { get; set; }
        public string Mobile2 { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Pincode { get; set; }
        public string StateId { get; set; }
        public string CountryId { get; set; }
        public string CityId { get; set; }
        public string CountryName { get; set; }
        public string StateName { get; set; }
        public string CityName { get; set; }
        public string Level { get; set; }
        public string PANNo { get; set; }
        public string DateOfBirth { get; set; }
        public string DateOfJoin { get; set; }
        public string FBOAvalBal { get; set; }
        public string AAdharCardNo { get; set; }
        public string KYCStatus { get; set; }
        public string ProfPic { get; set; }
        public string FullAddress { get; set; }
    }

    public class MobDashboardIn
    {
        public string FBONo { get; set; }
    }

    /// <summary>
    /// Each limit value (MaxOrdLmt, MinOrdLmtPrm, MinOrdLmtSec) has a matching Msg text field, and
    /// MaxOrdLmt with MaxOrdLmtMsg also appears on MobCheckAvailStockOP. All members, counts and
    /// amounts included, are strings.
    /// </summary>
    public class MobDashboardInResult
    {
        public string Msg { get; set; }
        public string Rankname { get; set; }
        public string LastpurchaseCC { get; set; }
        public string InvNo { get; set; }
        public string InvDate { get; set; }
        public string PrevCC { get; set; }
        public string CurrCC { get; set; }
        public string totalCC { get; set; }
        public string LastMonBonus { get; set; }
        public string TotalBonus { get; set; }
        public string SponsorCount { get; set; }
        public string FBOAvalBal { get; set; }
        public string SaleNCPFlag { get; set; }
        public string ShopStatus { get; set; }
        public string ShopMsg { get; set; }
        public string MaxOrdLmt { get; set; }
        public string MaxOrdLmtMsg { get; set; }
        public string MinOrdLmtPrm { get; set; }
        public string MinOrdLmtPrmMsg { get; set; }
        public string MinOrdLmtSec { get; set; }
        public string MinOrdLmtSecMsg { get; set; }
        public string KYCStatus { get; set; }
        public string NotSts { get; set; }
        public string ProfPic { get; set; }
        public string Orderstatus { get; set; }
        public string Refcheckmsg { get; set; }
        public string OrderNotElgMsg { get; set; }
        public string FBOStatus { get; set; }
        public string KYCUpload { get; set; }
        public string HomePagemsg { get; set; }
        public string checkoutmsg { get; set; }
        public string cartmsg { get; set; }
        public string categorymsg { get; set; }
        public string QuickOrdermsg { get; set; }
        public string productsinglemsg { get; set; }
    }

    /// <summary>
    /// ImageData is a string, so binary image content has to be text-encoded by the sender. Nothing
    /// here limits its size.
    /// </summary>
    public class MobProfilePic
    {
        public string FBONo { get; set; }
        public string ImageData { get; set; }
    }

    public class PaymentPGWResponseOP
    {
        public string Status { get; set; }
        public string Msg { get; set; }
        public string imagePath { get; set; }
    }

    public class MobStoreNameinput
    {
        public string FBONo { get; set; }
        public string StoreName { get; set; }
    }

    public class MobStoreNameoutput
    {
        public string Result { get; set; }
    }

    /// <summary>
    /// Has the same name as the CommonService method, which passes only the empty JSON object text.
    /// Terms is its single field.
    /// </summary>
    public class MObAleoStrPolicie
    {
        public string Terms { get; set; }
    }
    #endregion

    #region Catalogue
    /// <summary>
    /// Shared by MobLaunchData, MobLaunchDatacattag and MobLaunchDataJson. Action is free text, and
    /// ProductId, CategoryId and TagId are all optional, so one class serves all three calls with
    /// whichever fields each one uses.
    /// </summary>
    public class MobLaunchDataIn
    {
        public string Action { get; set; }
        public string FBONo { get; set; }
        public string ProductId { get; set; }
        public string CategoryId { get; set; }
        public string TagId { get; set; }
    }

    /// <summary>
    /// All four lists start empty. MyFavorites uses MoblanchdataMobFavorites while
    /// NewArrivalproducts uses AllProductoutput. The two types differ only in the casing of
    /// availQty versus AvailQty, so Newtonsoft writes different JSON keys for that field by
    /// default.
    /// </summary>
    public class MobLaunchDataOP
    {
        public List<AllProductoutput> NewArrivalproducts { get; set; } = new List<AllProductoutput>();
        public List<BannerImages> Bannerobj { get; set; } = new List<BannerImages>();
        public List<Category> Categoryobj { get; set; } = new List<Category>();
        public List<MoblanchdataMobFavorites> MyFavorites { get; set; } = new List<MoblanchdataMobFavorites>();
        public string Orderstatus { get; set; }
    }

    public class AllProductoutput
    {
        public string ProductId { get; set; }
        public string TradeMarks { get; set; }
        public string DisplayName { get; set; }
        public string MRP { get; set; }
        public string ImgUrl { get; set; }
        public string MasterSKU { get; set; }
        public string CaseCreditsPerUnit { get; set; }
        public string Rating { get; set; }
        public string IsFav { get; set; }
        public string availQty { get; set; }
        public string IsStockAvail { get; set; }
        public string StockMsg { get; set; }
        public string CategoryId { get; set; }
        public string SubCatId { get; set; }
    }

    public class MoblanchdataMobFavorites
    {
        public string ProductId { get; set; }
        public string TradeMarks { get; set; }
        public string DisplayName { get; set; }
        public string MRP { get; set; }
        public string ImgUrl { get; set; }
        public string MasterSKU { get; set; }
        public string CaseCreditsPerUnit { get; set; }
        public string Rating { get; set; }
        public string IsFav { get; set; }
        public string AvailQty { get; set; }
        public string IsStockAvail { get; set; }
        public string StockMsg { get; set; }
        public string CategoryId { get; set; }
        public string SubCatId { get; set; }
    }

    public class BannerImages
    {
        public string BannerImage { get; set; }
    }

    public class Category
    {
        public int CategoryId { get; set; }
        public string CategoryName { get; set; }
    }

    public class MobLaunchDataBestsellerOP
    {
        public List<AllProductoutput> MobLaunchDataBestseller { get; set; } = new List<AllProductoutput>();
    }

    public class MobLaunchDataMyFavoritesOP
    {
        public List<AllProductoutput> MobLaunchDataMyFavorites { get; set; } = new List<AllProductoutput>();
    }

    /// <summary>
    /// The three lists start empty. Every scalar is a string, including MRP, GSTPer, Rating and
    /// ProductIsVegetarian, so numeric values have to be parsed before use.
    /// </summary>
    public class MobLaunchoneDataOP
    {
        public List<ImageUrl> ImageUrls { get; set; } = new List<ImageUrl>();
        public List<Relatedproducts> Relatedproductslist { get; set; } = new List<Relatedproducts>();
        public List<Attributes> Attributes { get; set; } = new List<Attributes>();
        public string ProductName { get; set; }
        public string DisplayName { get; set; }
        public string ShortDescription { get; set; }
        public string LongDescription { get; set; }
        public string MasterSKU { get; set; }
        public string SubCatID { get; set; }
        public string ProductId { get; set; }
        public string ProductProductName { get; set; }
        public string Code { get; set; }
        public string CategoryId { get; set; }
        public string ProductCategoryName { get; set; }
        public string ProductSubCategoryId { get; set; }
        public string ProductSubCategoryName { get; set; }
        public string MRP { get; set; }
        public string ProductImgUrl { get; set; }
        public string ProductNETContent { get; set; }
        public string CaseCreditsPerUnit { get; set; }
        public string ProductIsVegetarian { get; set; }
        public string GSTPer { get; set; }
        public string SKUId { get; set; }
        public string Rating { get; set; }
        public string IsFav { get; set; }
        public string OptionID { get; set; }
        public string AvailQty { get; set; }
        public string IsStockAvail { get; set; }
        public string StockMsg { get; set; }
        public string ProductType { get; set; }
        public string InstructionForUse { get; set; }
    }

    public class ImageUrl
    {
        public string Image { get; set; }
    }

    /// <summary>
    /// Has the same fields as AllProductoutput, including its lower-case availQty, minus CategoryId
    /// and SubCatId.
    /// </summary>
    public class Relatedproducts
    {
        public string ProductId { get; set; }
        public string TradeMarks { get; set; }
        public string DisplayName { get; set; }
        public string MRP { get; set; }
        public string ImgUrl { get; set; }
        public string MasterSKU { get; set; }
        public string CaseCreditsPerUnit { get; set; }
        public string Rating { get; set; }
        public string IsFav { get; set; }
        public string availQty { get; set; }
        public string IsStockAvail { get; set; }
        public string StockMsg { get; set; }
    }

    /// <summary>
    /// IsSelect and IsDisable are strings rather than bool, and ProductId is repeated on each
    /// attribute row.
    /// </summary>
    public class Attributes
    {
        public string AttributeID { get; set; }
        public string AttributeCode { get; set; }
        public string AttributeName { get; set; }
        public string OptionID { get; set; }
        public string OptionCode { get; set; }
        public string OptionValue { get; set; }
        public string ProductId { get; set; }
        public string IsSelect { get; set; }
        public string Pcode { get; set; }
        public string IsDisable { get; set; }
    }

    public class MobCatTagProdcuts
    {
        public List<BestsellerProducts> CatTagProdcuts { get; set; } = new List<BestsellerProducts>();
    }

    /// <summary>
    /// Holds the same fourteen fields as MoblanchdataMobFavorites in a different order. Order
    /// changes only the sequence in serialized output, not binding by name.
    /// </summary>
    public class BestsellerProducts
    {
        public string ProductId { get; set; }
        public string TradeMarks { get; set; }
        public string DisplayName { get; set; }
        public string MRP { get; set; }
        public string ImgUrl { get; set; }
        public string MasterSKU { get; set; }
        public string Rating { get; set; }
        public string IsFav { get; set; }
        public string IsStockAvail { get; set; }
        public string StockMsg { get; set; }
        public string AvailQty { get; set; }
        public string CategoryId { get; set; }
        public string SubCatId { get; set; }
        public string CaseCreditsPerUnit { get; set; }
    }

    /// <summary>
    /// The input for both MobGetProductListAll and its Json twin. SearchText, CategoryId and
    /// SubCatId are all optional strings.
    /// </summary>
    public class MobGetProductListAll
    {
        public string FBONo { get; set; }
        public string CategoryId { get; set; }
        public string SubCatId { get; set; }
        public string SearchText { get; set; }
    }

    public class MobGetProductListPname
    {
        public List<MobGetProductListPnamelist> ProductsList { get; set; } = new List<MobGetProductListPnamelist>();
    }

    public class MobGetProductListPnamelist
    {
        public string DisplayName { get; set; }
        public string MasterSKU { get; set; }
    }

    /// <summary>
    /// Category, Sizes and CategorysubCategory start empty, and the ids inside them are int.
    /// </summary>
    public class MobGetFiltersCategoryop
    {
        public List<MobGetFiltersCategory> Category { get; set; } = new List<MobGetFiltersCategory>();
        public List<MobGetFiltersCategoryopSizes> Sizes { get; set; } = new List<MobGetFiltersCategoryopSizes>();
        public List<MobGetFiltersCat> CategorysubCategory { get; set; } = new List<MobGetFiltersCat>();
    }

    public class MobGetFiltersCategory
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class MobGetFiltersCategoryopSizes
    {
        public int SizesId { get; set; }
        public string SizesName { get; set; }
    }

    /// <summary>
    /// Uses subcatId and CatId where MobGetFiltersSubCategory uses Id and CatId, so the two row
    /// types don't share an id name.
    /// </summary>
    public class MobGetFiltersCat
    {
        public int subcatId { get; set; }
        public string subcatName { get; set; }
        public int CatId { get; set; }
        public string CatName { get; set; }
    }

    /// <summary>
    /// CategoryId is a string here while the filter rows hold category ids as int.
    /// </summary>
    public class MobGetFiltersSubCategoryin
    {
        public string CategoryId { get; set; }
    }

    public class MobGetFiltersSubCategoryop
    {
        public List<MobGetFiltersSubCategory> SubCategory { get; set; } = new List<MobGetFiltersSubCategory>();
    }

    public class MobGetFiltersSubCategory
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int CatId { get; set; }
        public string CatName { get; set; }
    }

    public class MOBStpPOSGetCommonDropDownsin
    {
        public string Type { get; set; }
    }

    public class MOBStpPOSGetCommonDropDownsot
    {
        public List<MOBStpPOSGetCommonDropDown> Dropdownoutput { get; set; } = new List<MOBStpPOSGetCommonDropDown>();
    }

    public class MOBStpPOSGetCommonDropDown
    {
        public string Value { get; set; }
        public string Text { get; set; }
    }

    /// <summary>
    /// One input for both adding and removing. Action is a plain string whose accepted values are
    /// set outside this file.
    /// </summary>
    public class MobFavoritesAddandDeleteInput
    {
        public string FBONo { get; set; }
        public string ProductId { get; set; }
        public string Action { get; set; }
    }

    public class MobFavoritesAddandDeleteoutput
    {
        public string Message { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// The list is named NewArrivalproducts, the same property name MobLaunchDataOP uses, but its
    /// rows have a different element type.
    /// </summary>
    public class MobFavoritesgetall
    {
        public List<MobFavoritesgetalloutput> NewArrivalproducts { get; set; } = new List<MobFavoritesgetalloutput>();
    }

    public class MobFavoritesgetalloutput
    {
        public string TradeMarks { get; set; }
        public string DisplayName { get; set; }
        public string MRP { get; set; }
        public string ImgUrl { get; set; }
        public string MasterSKU { get; set; }
        public string CaseCreditsPerUnit { get; set; }
        public string Rating { get; set; }
        public string IsFav { get; set; }
    }

    public class MobSOLSANIXReviewinput
    {
        public string FBONo { get; set; }
        public string ProductId { get; set; }
        public string Ratings { get; set; }
        public string Reviews { get; set; }
        public string Comments { get; set; }
    }

    public class MobSOLSANIXReviewoutput
    {
        public string result { get; set; }
        public string status { get; set; }
    }

    public class MobRatingslistinput
    {
        public string ProductId { get; set; }
    }

    public class MobRatingslistoutput
    {
        public List<MobRatingslist> MobRatingslist { get; set; } = new List<MobRatingslist>();
    }

    /// <summary>
    /// overAllAverage sits on each review row rather than on the wrapper. Ratings is a string like
    /// the other fields.
    /// </summary>
    public class MobRatingslist
    {
        public string Ratings { get; set; }
        public string Reviews { get; set; }
        public string Comments { get; set; }
        public string overAllAverage { get; set; }
        public string ReviewDate { get; set; }
        public string FirstName { get; set; }
    }
    #endregion

    #region Cart and orders
    /// <summary>
    /// Used by both MobCheckAvailStock and MobBlockAvailStock. Items has no initializer, unlike
    /// every other list in this file, so it is null when a request omits it. aS_NEWGUID appears
    /// here, on MobCheckAvailStockOP and on MobGenerateOrderIn, so a value returned by the stock
    /// calls has a matching slot in the order request.
    /// </summary>
    public class MobCheckAvailStock
    {
        public string OfferAction { get; set; }
        public string FBONo { get; set; }
        public string Pincode { get; set; }
        public string DeliveryType { get; set; }
        public string aS_NEWGUID { get; set; }
        public List<MobCheckAvailStockItem> Items { get; set; }
    }

    /// <summary>
    /// Qty is a string, so the quantity is carried as text and has to be parsed for any arithmetic.
    /// </summary>
    public class MobCheckAvailStockItem
    {
        public string ProductId { get; set; }
        public string Qty { get; set; }
    }

    public class MobCheckAvailStockoutput
    {
        public List<MobCheckAvailStockOP> MobCheckAvailStockOP { get; set; } = new List<MobCheckAvailStockOP>();
    }

    /// <summary>
    /// Every field is a string, so quantities, GST percentages and amounts such as grossAmt,
    /// gstAmt, netAmt and finalNetAmt have to be parsed before any arithmetic, and parsing depends
    /// on the culture used. Values such as result, msg, aS_NEWGUID, MaxOrdLmt and currentMonthCCs
    /// sit on each row beside the product fields.
    /// </summary>
    public class MobCheckAvailStockOP
    {
        public string posProductOfferName { get; set; }
        public string posProductType { get; set; }
        public string pincode { get; set; }
        public string delvid { get; set; }
        public string buyProductID { get; set; }
        public string productId { get; set; }
        public string productName { get; set; }
        public string actualproductSKUNo { get; set; }
        public string productSKUNo { get; set; }
        public string skuId { get; set; }
        public string baseBranch { get; set; }
        public string branchID { get; set; }
        public string caseCreditsPerUnit { get; set; }
        public string availQty { get; set; }
        public string saleQty { get; set; }
        public string prdUsedQty { get; set; }
        public string prdSaleLimit { get; set; }
        public string ncpmrp { get; set; }
        public string whpPrice { get; set; }
        public string totalMRP { get; set; }
        public string discountPer { get; set; }
        public string discountAmt { get; set; }
        public string cgstPer { get; set; }
        public string sgstPer { get; set; }
        public string igstPer { get; set; }
        public string grossAmt { get; set; }
        public string gstAmt { get; set; }
        public string netAmt { get; set; }
        public string invoiceCCtotal { get; set; }
        public string deliveryCharges { get; set; }
        public string finalNetAmt { get; set; }
        public string prdType { get; set; }
        public string imgUrl { get; set; }
        public string offerGen { get; set; }
        public string offerItemSno { get; set; }
        public string offerTypeID { get; set; }
        public string offerDiscountPer { get; set; }
        public string offerDiscountAmt { get; set; }
        public string isCart { get; set; }
        public string saleStatus { get; set; }
        public string ActualOfferName { get; set; }
        public string IsSaleVegType { get; set; }
        public string ASHSNCode { get; set; }
        public string result { get; set; }
        public string aS_NEWGUID { get; set; }
        public string sales_NCPFlag { get; set; }
        public string deliveryTypeID { get; set; }
        public string invoiceMinValue { get; set; }
        public string bulkPurchaseApprovedBy { get; set; }
        public string bulkPurchaseCCLimitPM { get; set; }
        public string maximumCCAllowedPM { get; set; }
        public string currentMonthCCs { get; set; }
        public string isSaleLimit { get; set; }
        public string pgName { get; set; }
        public string MBLFBOOfferGen { get; set; }
        public string MaxOrdLmt { get; set; }
        public string MaxOrdLmtMsg { get; set; }
        public string DeliveryChargeName { get; set; }
        public string AddDeliveryCharges { get; set; }
        public string Delv_Type { get; set; }
        public string msg { get; set; }
    }

    /// <summary>
    /// ShipID is also a field of MobGetShippingDetailsOutput and MobGenerateOrderIn, so an id read
    /// back from shipping details has a matching slot in the order request. IsDefault is a string
    /// rather than bool.
    /// </summary>
    public class MobShippingAddressIn
    {
        public string FBONo { get; set; }
        public string ShipID { get; set; }
        public string Name { get; set; }
        public string Residence { get; set; }
        public string MobileNo { get; set; }
        public string Mobile2 { get; set; }
        public string Email { get; set; }
        public string Pincode { get; set; }
        public string PostOfficeId { get; set; }
        public string GSTIN { get; set; }
        public string IsDefault { get; set; }
    }

    public class MobShippingAddressOutput
    {
        public List<MobShippingAddress> MobShippingAddin { get; set; } = new List<MobShippingAddress>();
    }

    public class MobShippingAddress
    {
        public string MSG { get; set; }
        public string ID { get; set; }
    }

    public class MobGetShippingDetailsIn
    {
        public string FBONo { get; set; }
    }

    /// <summary>
    /// Checked, IsDefault, Status and IsActive are all strings rather than bool, so they are
    /// compared as text.
    /// </summary>
    public class MobGetShippingDetailsOutput
    {
        public string ShipID { get; set; }
        public string Name { get; set; }
        public string Residence { get; set; }
        public string MobileNo { get; set; }
        public string StateId { get; set; }
        public string StateName { get; set; }
        public string CityId { get; set; }
        public string CityName { get; set; }
        public string PINID { get; set; }
        public string Pincode { get; set; }
        public string Checked { get; set; }
        public string GSTIN { get; set; }
        public string Mobile2 { get; set; }
        public string Email { get; set; }
        public string PostOfficeId { get; set; }
        public string PostOffice { get; set; }
        public string IsDefault { get; set; }
        public string Status { get; set; }
        public string IsActive { get; set; }
    }

    /// <summary>
    /// Identifies the customer by CustID where most other inputs use FBONo. UseWallet and WalletOTP
    /// are strings. The two wallet result classes also carry an OTP field.
    /// </summary>
    public class MobGenerateOrderIn
    {
        public string CustID { get; set; }
        public string aS_NEWGUID { get; set; }
        public string ShipID { get; set; }
        public string UseWallet { get; set; }
        public string WalletOTP { get; set; }
    }

    public class MobGenerateOrderop
    {
        public string Status { get; set; }
        public string Msg { get; set; }
        public string BillID { get; set; }
        public string OrderNo { get; set; }
        public string BalPmtAmt { get; set; }
        public string OrderDate { get; set; }
        public string MopType { get; set; }
        public string CustID { get; set; }
        public string PostMsg { get; set; }
    }

    /// <summary>
    /// OrderNo, CustID and BalPmtAmt all exist on MobGenerateOrderop, so that result holds every
    /// value this input needs.
    /// </summary>
    public class MobchecksumIn
    {
        public string OrderNo { get; set; }
        public string CustID { get; set; }
        public string BalPmtAmt { get; set; }
    }

    public class Mobchecksumout
    {
        public string checksum { get; set; }
    }

    public class PaytmTestingInput
    {
        public string OrderID { get; set; }
    }
    #endregion

    #region Payments and wallet
    /// <summary>
    /// All names are upper case and all values are strings, including TXNAMOUNT and CHECKSUMHASH.
    /// Newtonsoft matches names case-insensitively when reading by default, but writes them in this
    /// upper-case form.
    /// </summary>
    public class PaymentPGWResponse
    {
        public string ORDERID { get; set; }
        public string MID { get; set; }
        public string TXNID { get; set; }
        public string TXNAMOUNT { get; set; }
        public string PAYMENTMODE { get; set; }
        public string CURRENCY { get; set; }
        public string TXNDATE { get; set; }
        public string STATUS { get; set; }
        public string RESPCODE { get; set; }
        public string RESPMSG { get; set; }
        public string GATEWAYNAME { get; set; }
        public string BANKTXNID { get; set; }
        public string BANKNAME { get; set; }
        public string CHECKSUMHASH { get; set; }
    }

    /// <summary>
    /// BillID also appears on MobGenerateOrderop and GetFAILEDInvoices, and it is a string in each
    /// of them.
    /// </summary>
    public class PGProcessOrderResult
    {
        public string Msg { get; set; }
        public string Status { get; set; }
        public string OrderType { get; set; }
        public string BillID { get; set; }
    }

    public class MobSOLSANIXWalletDeskTopInput
    {
        public string FBONo { get; set; }
    }

    /// <summary>
    /// Shares DId, AvlAmount, OTP and DFBOId with the ROTP result below, and adds NineMonthsAvl and
    /// TotalBal.
    /// </summary>
    public class MobSOLSANIXWalletDeskTopoutput
    {
        public string DId { get; set; }
        public string AvlAmount { get; set; }
        public string OTP { get; set; }
        public string DFBOId { get; set; }
        public string NineMonthsAvl { get; set; }
        public string TotalBal { get; set; }
    }

    public class MobSOLSANIXWalletDeskTopROTPInput
    {
        public string FBONo { get; set; }
    }

    /// <summary>
    /// Has the same first four fields as the wallet result above, plus MobileNo and SmsSts in place
    /// of the balance fields.
    /// </summary>
    public class MobSOLSANIXWalletDeskTopROTPoutput
    {
        public string DId { get; set; }
        public string AvlAmount { get; set; }
        public string OTP { get; set; }
        public string DFBOId { get; set; }
        public string MobileNo { get; set; }
        public string SmsSts { get; set; }
    }
    #endregion

    #region Invoices
    public class MobGetFBOInvList_inputs
    {
        public string FBONo { get; set; }
    }

    /// <summary>
    /// The list property has the same name as its element type, which C# allows. The JSON key comes
    /// from the property name.
    /// </summary>
    public class MobGetFBOInvList_output
    {
        public List<MobGetFBOInvList> MobGetFBOInvList { get; set; } = new List<MobGetFBOInvList>();
    }

    /// <summary>
    /// Amounts, quantities and dates are strings. InvId and EncryInvId are separate fields, so
    /// either can be sent without the other.
    /// </summary>
    public class MobGetFBOInvList
    {
        public string OrderNo { get; set; }
        public string VoucherNo { get; set; }
        public string InvDate { get; set; }
        public string BranchName { get; set; }
        public string TotQty { get; set; }
        public string TotItemsCC { get; set; }
        public string DeliveryCharges { get; set; }
        public string NetAmt { get; set; }
        public string InvPriceType { get; set; }
        public string InvDeliveryType { get; set; }
        public string InvDeliveryStatus { get; set; }
        public string PaymentStatusResult { get; set; }
        public string DeliveryPatner { get; set; }
        public string TrackNo { get; set; }
        public string InvId { get; set; }
        public string EncryInvId { get; set; }
    }

    public class MobGetBulkApproval_input
    {
        public string FBONo { get; set; }
    }

    public class MobGetBulkApprovaloutput
    {
        public List<MobGetBulkApproval> MobGetBulkApproval { get; set; } = new List<MobGetBulkApproval>();
    }

    public class MobGetBulkApproval
    {
        public string BulkApprovalResponse { get; set; }
    }

    public class GetFAILEDInvoices_input
    {
        public string FBONo { get; set; }
    }

    public class GetFAILEDInvoices_output
    {
        public List<GetFAILEDInvoices> GetFAILEDInvoices { get; set; } = new List<GetFAILEDInvoices>();
    }

    /// <summary>
    /// GrossAmount, BillAmount, Tax_Amt, HcAmt and DiscountAmt are strings, so totals have to be
    /// parsed before they are compared or added.
    /// </summary>
    public class GetFAILEDInvoices
    {
        public string BillID { get; set; }
        public string OrderNo { get; set; }
        public string BillNo { get; set; }
        public string BillDate { get; set; }
        public string BillStatus { get; set; }
        public string GrossAmount { get; set; }
        public string BillAmount { get; set; }
        public string Tax_Amt { get; set; }
        public string HcAmt { get; set; }
        public string DiscountAmt { get; set; }
        public string Status { get; set; }
    }
    #endregion
}
