/*
 * Gives the web and mobile layers one method per database operation, each a single-line forward to
 * DbHelper with the environment name and the request. A request arrives in one of two forms. It is
 * either an EncParam, whose Info is passed on still encrypted because this class never calls
 * Util.GetObject, or a typed input class from Models.cs. The declared return type fixes the
 * DbHelper call: DataTable results go through Table, DataSet results through Set, and string
 * results through Scalar. Changing a return type therefore means changing the call with it. The
 * class keeps no fields, so instances share nothing and calls can come in any order.
 */
using System.Data;
using System.Linq;

namespace SSDal
{
    /// <summary>
    /// No method checks its arguments. A null request, a null EncParam.Info or an empty environment
    /// reaches DbHelper unchanged, and any exception DbHelper throws goes straight to the caller.
    /// </summary>
    public class CommonService
    {
        #region Login
        /// <summary>
        /// CustLogin and CustRegister have identical bodies. No method here passes a command name,
        /// so whatever tells these operations apart lies outside this class. Keep that in mind
        /// before renaming or merging methods.
        /// </summary>
        public DataTable CustLogin(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataTable CustRegister(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        /// <summary>
        /// MobCustLogin and MobCustLoginPwd likewise share an input type, a body and a return type;
        /// only the method name differs.
        /// </summary>
        public DataSet MobCustLogin(string environment, MobCustLoginIn obj) => DbHelper.Set(environment, obj);
        public DataSet MobCustLoginPwd(string environment, MobCustLoginIn obj) => DbHelper.Set(environment, obj);
        public DataTable MobCustLogout(string environment, MobCustLogoutIn obj) => DbHelper.Table(environment, obj);
        /// <summary>
        /// Takes CustLogin_Input, the only input class with an AppNotification field, next to
        /// UserId and DeviceId.
        /// </summary>
        public DataTable MobUpdateAppNot(string environment, CustLogin_Input obj) => DbHelper.Table(environment, obj);
        public DataTable MobSecuAnswer(string environment, MobSecuAnswer obj) => DbHelper.Table(environment, obj);
        #endregion

        #region FBO registration
        /// <summary>
        /// Both OTP methods accept the same MOBRegistationOTPInput, so a field added there reaches
        /// both of them.
        /// </summary>
        public DataSet MOBRegistationOTP(string environment, MOBRegistationOTPInput obj) => DbHelper.Set(environment, obj);
        public DataSet MOBRegistationOTPEmail(string environment, MOBRegistationOTPInput obj) => DbHelper.Set(environment, obj);
        public DataTable MOBRegCheckInputs(string environment, MOBRegCheckInputs obj) => DbHelper.Table(environment, obj);
        public DataTable MobSponsorCheck(string environment, MobSponsorCheckInput obj) => DbHelper.Table(environment, obj);
        public DataSet MOBPancheck(string environment, MOBPancheck obj) => DbHelper.Set(environment, obj);
        public DataSet MOBRegInput(string environment, MOBRegInputIn obj) => DbHelper.Set(environment, obj);
        public DataTable Getstatecitypostal(string environment, GetstatecitypostalIn obj) => DbHelper.Table(environment, obj);
        public DataTable GetPincodes(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataTable GetPostalCodes(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        /// <summary>
        /// Returns a DataSet, while the encrypted GetPincodes and GetPostalCodes above each return
        /// a single DataTable.
        /// </summary>
        public DataSet MobGetPostalCodes(string environment, MobGetPostalCodes_Inputs obj) => DbHelper.Set(environment, obj);
        public DataTable GetAddressProof(string environment, GetAddressProofinput obj) => DbHelper.Table(environment, obj);
        public DataSet MOBGetAddressAgeProof(string environment, MOBGetAddressAgeProof obj) => DbHelper.Set(environment, obj);
        /// <summary>
        /// MobInsUpdFBO, MobInsUpdFBOJson and MOBGETRegistation all take the full MobInsUpdFBOIn,
        /// so every registration field is passed to each of the three.
        /// </summary>
        public DataSet MobInsUpdFBO(string environment, MobInsUpdFBOIn obj) => DbHelper.Set(environment, obj);
        public DataSet MobInsUpdFBOJson(string environment, MobInsUpdFBOIn obj) => DbHelper.Set(environment, obj);
        public DataSet MOBGETRegistation(string environment, MobInsUpdFBOIn obj) => DbHelper.Set(environment, obj);
        public DataTable GetMobFBOKYC(string environment, GetMobFBOKYCIN obj) => DbHelper.Table(environment, obj);
        public DataTable GetCountries(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        #endregion

        #region FBO profile and dashboard
        public DataTable getFBODetails(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataSet MobgetFBODetails(string environment, MobgetFBODetailsIn obj) => DbHelper.Set(environment, obj);
        /// <summary>
        /// Takes the same input as MobgetFBODetails but reads through Table, so callers get one
        /// DataTable instead of a DataSet. The Pwd variants for shipping details and the invoice
        /// list below follow the same pattern.
        /// </summary>
        public DataTable MobgetFBODetailsPwd(string environment, MobgetFBODetailsIn obj) => DbHelper.Table(environment, obj);
        /// <summary>
        /// Goes through Scalar, so the caller receives one string rather than rows, and the whole
        /// answer has to fit in that single value.
        /// </summary>
        public string UpdateFBODetails(string environment, EncParam encInfo) => DbHelper.Scalar(environment, encInfo);
        public DataTable GetStoreFBODetails(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataTable MobUpdateProfilePic(string environment, MobProfilePic obj) => DbHelper.Table(environment, obj);
        public DataTable MobStoreName(string environment, MobStoreNameinput obj) => DbHelper.Table(environment, obj);
        public DataTable FBOLinkShare(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataTable UpdateFBOPaymentGateway(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataSet MobDashboard(string environment, MobDashboardIn obj) => DbHelper.Set(environment, obj);
        public DataTable NoticeBoardMessagesSelect(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        /// <summary>
        /// The literal "{}" is the text of an empty JSON object. It is passed here because this
        /// method takes no request. MobGetFiltersCategory, Getfilters and PAYMENTSELECT do the
        /// same.
        /// </summary>
        public DataTable MObAleoStrPolicie(string environment) => DbHelper.Table(environment, "{}");
        public DataTable GetTorviRioPolicies(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataTable GetRDOAddress(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        #endregion

        #region Catalogue
        /// <summary>
        /// The three MobLaunchData methods share MobLaunchDataIn and differ only in the form of
        /// their result: a DataSet, a DataSet again for the cattag variant, and a single string for
        /// the Json variant.
        /// </summary>
        public DataSet MobLaunchData(string environment, MobLaunchDataIn obj) => DbHelper.Set(environment, obj);
        public DataSet MobLaunchDatacattag(string environment, MobLaunchDataIn obj) => DbHelper.Set(environment, obj);
        public string MobLaunchDataJson(string environment, MobLaunchDataIn obj) => DbHelper.Scalar(environment, obj);
        public DataTable GetProductList(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataTable GetBestSeller(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataTable GetProductsLite(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataTable GetProductDetails(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataTable GetRelatedProducts(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        /// <summary>
        /// The product list and its Json twin take the same input. The Json one returns Scalar's
        /// string instead of a DataTable.
        /// </summary>
        public DataTable MobGetProductListAll(string environment, MobGetProductListAll obj) => DbHelper.Table(environment, obj);
        public string MobGetProductListAllJson(string environment, MobGetProductListAll obj) => DbHelper.Scalar(environment, obj);
        public DataSet MobGetFiltersCategory(string environment) => DbHelper.Set(environment, "{}");
        public DataSet MobGetFiltersSubCategory(string environment, MobGetFiltersSubCategoryin obj) => DbHelper.Set(environment, obj);
        public string Getfilters(string environment) => DbHelper.Scalar(environment, "{}");
        public DataTable GetCommonDropDownsFilter(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataTable StpPOSGetCommonDropDowns(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataSet MOBStpPOSGetCommonDropDowns(string environment, MOBStpPOSGetCommonDropDownsin obj) => DbHelper.Set(environment, obj);
        public DataTable GetBannerDisplay(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataSet MobFavoritesAddandDelete(string environment, MobFavoritesAddandDeleteInput obj) => DbHelper.Set(environment, obj);
        public DataTable SOLSANIXFavorites(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataSet MobSOLSANIXReview(string environment, MobSOLSANIXReviewinput obj) => DbHelper.Set(environment, obj);
        public DataSet MobRatingslist(string environment, MobRatingslistinput obj) => DbHelper.Set(environment, obj);
        public DataTable SOLSANIXReviewDetails(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        /// <summary>
        /// Unlike SOLSANIXReviewDetails above, which returns one table, this review read returns a
        /// DataSet.
        /// </summary>
        public DataSet SOLSANIXGetReviewDetailsByID(string environment, EncParam encInfo) => DbHelper.Set(environment, encInfo);
        #endregion

        #region Cart and orders
        /// <summary>
        /// The encrypted stock methods (check, block, block temp) and GenerateOrderTemp each return
        /// a DataTable. Nothing in this class enforces any calling sequence among them, so the
        /// order of calls is left to the caller.
        /// </summary>
        public DataTable CheckAvailStock(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        /// <summary>
        /// MobCheckAvailStock and MobBlockAvailStock take the same MobCheckAvailStock request, so
        /// the payload built for a stock check can be passed unchanged to the block call.
        /// </summary>
        public DataTable MobCheckAvailStock(string environment, MobCheckAvailStock obj) => DbHelper.Table(environment, obj);
        public DataTable BlockAvailStock(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataTable MobBlockAvailStock(string environment, MobCheckAvailStock obj) => DbHelper.Table(environment, obj);
        public DataTable BlockAvailStockTemp(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataTable GenerateOrderTemp(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataTable ShippingAddress(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataSet MobShippingAddress(string environment, MobShippingAddressIn obj) => DbHelper.Set(environment, obj);
        public DataTable GetShippingDetails(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataSet MobGetShippingDetails(string environment, MobGetShippingDetailsIn obj) => DbHelper.Set(environment, obj);
        public DataTable MobGetShippingDetailsPwd(string environment, MobGetShippingDetailsIn obj) => DbHelper.Table(environment, obj);
        /// <summary>
        /// GenerateOrder returns a DataSet, unlike the Temp variant above, which returns a
        /// DataTable.
        /// </summary>
        public DataSet GenerateOrder(string environment, EncParam encInfo) => DbHelper.Set(environment, encInfo);
        /// <summary>
        /// MobGenerateOrderIn carries aS_NEWGUID and ShipID. The same field names appear in the
        /// stock-check request and in the shipping-details rows.
        /// </summary>
        public DataSet MobGenerateOrder(string environment, MobGenerateOrderIn obj) => DbHelper.Set(environment, obj);
        public DataTable InsofferMissinginsert(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        #endregion

        #region Payments and wallet
        /// <summary>
        /// Another no-input operation that passes the empty JSON object text.
        /// </summary>
        public DataTable PAYMENTSELECT(string environment) => DbHelper.Table(environment, "{}");
        public DataSet SOLSANIXWalletDeskTop(string environment, EncParam encInfo) => DbHelper.Set(environment, encInfo);
        /// <summary>
        /// The wallet read and its ROTP variant each have their own one-field input class holding
        /// FBONo.
        /// </summary>
        public DataSet MobSOLSANIXWalletDeskTop(string environment, MobSOLSANIXWalletDeskTopInput obj) => DbHelper.Set(environment, obj);
        public DataSet MobSOLSANIXWalletDeskTopROTP(string environment, MobSOLSANIXWalletDeskTopROTPInput obj) => DbHelper.Set(environment, obj);
        #endregion

        #region Invoices
        public DataSet GetFBOInvList(string environment, EncParam encInfo) => DbHelper.Set(environment, encInfo);
        public DataSet MobGetFBOInvList(string environment, MobGetFBOInvList_inputs obj) => DbHelper.Set(environment, obj);
        public DataTable MobGetFBOInvListPwd(string environment, MobGetFBOInvList_inputs obj) => DbHelper.Table(environment, obj);
        public DataTable GetFBOOrders(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataSet InvoicePrintOrder(string environment, EncParam encInfo) => DbHelper.Set(environment, encInfo);
        public DataTable GetFBOInvPrint(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        public DataSet MobGetFAILEDInvoices(string environment, GetFAILEDInvoices_input obj) => DbHelper.Set(environment, obj);
        public DataSet GetBulkApproval(string environment, EncParam encInfo) => DbHelper.Set(environment, encInfo);
        public DataSet MobGetBulkApproval(string environment, MobGetBulkApproval_input obj) => DbHelper.Set(environment, obj);
        public DataTable GetNCPInvCC(string environment, EncParam encInfo) => DbHelper.Table(environment, encInfo);
        /// <summary>
        /// Maps the table rows to Result_Output and keeps only the first. Extra rows are ignored,
        /// and a table with no rows yields null, so callers must check the result before reading
        /// Result or Msg.
        /// </summary>
        public Result_Output EmailSubscription(string environment, EncParam encInfo) => DbHelper.ToList<Result_Output>(DbHelper.Table(environment, encInfo)).FirstOrDefault();
        #endregion
    }
}
