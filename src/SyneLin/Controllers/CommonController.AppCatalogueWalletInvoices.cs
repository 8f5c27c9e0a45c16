/*
 * Exposes HTTP POST endpoints on CommonController that pass a request and GetEnvironment to
 * SSDal.SSDal.Instance.CommonService and shape what comes back. The Mob-prefixed actions take
 * typed input and copy named columns of the first result table, row by row, into typed output
 * objects, converting every value with ToString. The EncParam actions check only that Info is
 * non-empty. They return the data layer's DataTable or DataSet through Ok, give 404 when Info is
 * empty, and give 500 with the exception message as reason phrase on failure. The wallet actions
 * also mail an OTP through DynamicResendOTP, and Mobchecksum builds a Paytm checksum from
 * application settings without calling the data layer.
 */
using SSDal;
using System;
using System.Collections.Generic;
using System.Data;
using System.Web.Http;
using System.Net.Http;
using System.Security.Cryptography;
using System.Net;
using System.Diagnostics;
using System.Web.Security;
using Newtonsoft.Json;
using System.Net.Mail;
using Newtonsoft.Json.Linq;
using System.Data.SqlClient;

namespace SyneLin.Controllers
{
    public partial class CommonController : ApiController
    {
        /// <summary>
        /// Returns the products tagged for a category, with each row of the first table becoming
        /// one entry. On failure the list ends with a pseudo-product whose DisplayName carries the
        /// exception message, so callers must inspect DisplayName rather than expect an HTTP error.
        /// </summary>
        [HttpPost]
        [Route("MobLaunchDatacattag")]
        public MobCatTagProdcuts MobLaunchDatacattag(MobLaunchDataIn obj)
        {
            // Created before the try so the normal path and the catch both add to the same list;
            // rows mapped before an exception stay in the list ahead of the error entry.
            MobCatTagProdcuts _MobCatTagProdcuts = new MobCatTagProdcuts();
            try
            {
                DataSet ds = SSDal.SSDal.Instance.CommonService.MobLaunchDatacattag(GetEnvironment, obj);



                // An empty DataSet or an empty first table yields an empty CatTagProdcuts list
                // rather than an error. Only the first table is read; any further tables are
                // ignored.
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            BestsellerProducts _BestsellerProducts = new BestsellerProducts();
                            // The DataRow indexer throws if a column name is absent, and the catch
                            // turns that into the error entry; a DBNull value becomes "" through
                            // ToString.
                            _BestsellerProducts.ProductId = dr["ProductId"].ToString();
                            _BestsellerProducts.TradeMarks = dr["TradeMarks"].ToString();
                            _BestsellerProducts.DisplayName = dr["DisplayName"].ToString();
                            _BestsellerProducts.MRP = dr["MRP"].ToString();
                            // The stored image path is appended to the
                            // MobGetProductListAlllocation prefix by plain concatenation, so the
                            // prefix must carry any separator; a DBNull path gives the prefix
                            // alone.
                            _BestsellerProducts.ImgUrl = MobGetProductListAlllocation + dr["ImgUrl"].ToString();
                            _BestsellerProducts.MasterSKU = dr["MasterSKU"].ToString();
                            _BestsellerProducts.Rating = dr["Rating"].ToString();
                            _BestsellerProducts.IsFav = dr["IsFav"].ToString();
                            _BestsellerProducts.IsStockAvail = dr["IsStockAvail"].ToString();
                            _BestsellerProducts.StockMsg = dr["StockMsg"].ToString();
                            _BestsellerProducts.AvailQty = dr["AvailQty"].ToString();
                            _BestsellerProducts.CategoryId = dr["CategoryId"].ToString();
                            _BestsellerProducts.SubCatId = dr["SubCatId"].ToString();
                            _MobCatTagProdcuts.CatTagProdcuts.Add(_BestsellerProducts);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only display-oriented fields are filled here; ProductId, TradeMarks, AvailQty,
                // CategoryId and SubCatId stay at the defaults of BestsellerProducts.
                BestsellerProducts _BestsellerProducts = new BestsellerProducts();
                _BestsellerProducts.DisplayName = ex.Message;
                _BestsellerProducts.MRP = "";
                _BestsellerProducts.ImgUrl = "";
                _BestsellerProducts.MasterSKU = "";
                _BestsellerProducts.Rating = "";
                _BestsellerProducts.IsFav = "";
                _BestsellerProducts.IsStockAvail = "";
                _BestsellerProducts.StockMsg = "";
                _MobCatTagProdcuts.CatTagProdcuts.Add(_BestsellerProducts);
            }

            return _MobCatTagProdcuts;
        }




        /// <summary>
        /// Maps sub-category filter rows to Id, Name, CatId and CatName. There is no try/catch, so
        /// any exception, such as one from a missing column, leaves the action and reaches the Web
        /// API pipeline.
        /// </summary>
        [HttpPost]
        [Route("MobGetFiltersSubCategory")]
        public MobGetFiltersSubCategoryop MobGetFiltersSubCategory(MobGetFiltersSubCategoryin obj)
        {
            MobGetFiltersSubCategoryop _op = new MobGetFiltersSubCategoryop();
            DataSet ds = SSDal.SSDal.Instance.CommonService.MobGetFiltersSubCategory(GetEnvironment, obj);



            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        MobGetFiltersSubCategory FiltersSubCategory = new MobGetFiltersSubCategory();
                        // The value goes through ToString first, so a DBNull Id becomes "" and
                        // Convert.ToInt32("") throws FormatException. A value such as "12" becomes
                        // 12, and a value beyond the Int32 range throws OverflowException.
                        FiltersSubCategory.Id = Convert.ToInt32(dr["Id"].ToString());
                        FiltersSubCategory.Name = dr["Name"].ToString();
                        FiltersSubCategory.CatId = Convert.ToInt32(dr["CatId"].ToString());
                        FiltersSubCategory.CatName = dr["CatName"].ToString();
                        _op.SubCategory.Add(FiltersSubCategory);
                    }
                }
            }
            return _op;
        }






        /// <summary>
        /// Checks a sponsor and returns the values of the first row only; further rows are ignored,
        /// and an empty table leaves every field at the output object's defaults.
        /// </summary>
        [HttpPost]
        [Route("MobSponsorCheck")]
        public MobSponsorCheckoutput MobSponsorCheck(MobSponsorCheckInput obj)
        {
            MobSponsorCheckoutput _op = new MobSponsorCheckoutput();
            try
            {
                DataTable dt = SSDal.SSDal.Instance.CommonService.MobSponsorCheck(GetEnvironment, obj);



                if (dt.Rows.Count > 0)
                {
                    _op.Res = dt.Rows[0]["Res"].ToString();
                    _op.Msg = dt.Rows[0]["Msg"].ToString();
                    // FBOId is parsed after Res and Msg are already copied. If FBOId is empty or
                    // not numeric, the catch replaces Msg with the error text while Res keeps its
                    // row value, and FBONo and Name stay unset. For example, FBOId "" throws
                    // FormatException and Msg becomes "Error occured" followed by the exception
                    // message.
                    _op.FBOId = Convert.ToInt32(dt.Rows[0]["FBOId"].ToString());
                    _op.FBONo = dt.Rows[0]["FBONo"].ToString();
                    _op.Name = dt.Rows[0]["Name"].ToString();
                }

            }
            catch (Exception ex)
            {
                // The prefix and the exception message are joined with no separator between them.
                _op.Msg = "Error occured" + ex.Message;
            }

            return _op;
        }






        /// <summary>
        /// Looks up the wallet figures and mails the OTP from the data layer through
        /// DynamicResendOTP. The OTP itself is not returned, because every branch sets OTP to "".
        /// There is no try/catch, so a failure in the data call, a missing column or the mail step
        /// propagates out of the action.
        /// </summary>
        [HttpPost]
        [Route("MobSOLSANIXWalletDeskTop")]
        public MobSOLSANIXWalletDeskTopoutput MobSOLSANIXWalletDeskTop(MobSOLSANIXWalletDeskTopInput obj)
        {
            MobSOLSANIXWalletDeskTopoutput _op = new MobSOLSANIXWalletDeskTopoutput();


            DataSet ds = SSDal.SSDal.Instance.CommonService.MobSOLSANIXWalletDeskTop(GetEnvironment, obj);



            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Every row overwrites the same output fields, so with several rows the last
                    // row's values are returned. DynamicResendOTP runs once per row with that
                    // row's name, OTP and address, so two rows mean two messages.
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        _op.DId = dr["DId"].ToString();
                        _op.AvlAmount = dr["AvlAmount"].ToString();
                        _op.OTP = "";
                        _op.DFBOId = dr["DFBOId"].ToString();
                        _op.NineMonthsAvl = dr["NineMonthsAvl"].ToString();
                        _op.TotalBal = dr["TotalBal"].ToString();
                        // Called after the fields are copied; if sending throws, the action fails
                        // even though the figures were read.
                        DynamicResendOTP(dr["DName"].ToString(), dr["OTP"].ToString(), dr["Email"].ToString());

                    }
                }
                else
                {
                    // The no-row path and the no-table path give the same result: empty
                    // identifiers and "0.00" for both amounts, so the amounts read as zero rather
                    // than empty.
                    _op.DId = "";
                    _op.AvlAmount = "0.00";
                    _op.OTP = "";
                    _op.DFBOId = "";
                    _op.NineMonthsAvl = "";
                    _op.TotalBal = "0.00";
                }
            }
            else
            {
                _op.DId = "";
                _op.AvlAmount = "0.00";
                _op.OTP = "";
                _op.DFBOId = "";
                _op.NineMonthsAvl = "";
                _op.TotalBal = "0.00";
            }






            return _op;
        }






        /// <summary>
        /// Variant that also returns MobileNo and SmsSts. With no table or no rows it returns the
        /// output object untouched and sends nothing.
        /// </summary>
        [HttpPost]
        [Route("MobSOLSANIXWalletDeskTopROTP")]
        public MobSOLSANIXWalletDeskTopROTPoutput MobSOLSANIXWalletDeskTopROTP(MobSOLSANIXWalletDeskTopROTPInput obj)
        {
            MobSOLSANIXWalletDeskTopROTPoutput _op = new MobSOLSANIXWalletDeskTopROTPoutput();


            DataSet ds = SSDal.SSDal.Instance.CommonService.MobSOLSANIXWalletDeskTopROTP(GetEnvironment, obj);



            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        // Each row overwrites these fields, so the last row's values are returned.
                        _op.DId = dr["DId"].ToString();
                        _op.AvlAmount = dr["AvlAmount"].ToString();
                        _op.OTP = "";
                        _op.DFBOId = dr["DFBOId"].ToString();
                        _op.MobileNo = dr["MobileNo"].ToString();
                        _op.SmsSts = dr["SmsSts"].ToString();

                        // These three values are read from row 0 on every pass, not from the
                        // current row dr. With n rows, the first row's OTP is therefore sent n
                        // times, while the returned fields come from the last row.
                        string FBOName = ds.Tables[0].Rows[0]["DName"].ToString();
                        string OTP = ds.Tables[0].Rows[0]["OTP"].ToString();
                        string FBOEmailId = ds.Tables[0].Rows[0]["Email"].ToString();
                        DynamicResendOTP(FBOName, OTP, FBOEmailId);

                    }
                }
            }






            return _op;
        }






        #region postal code
        /// <summary>
        /// Returns postal codes as Text/Value pairs, one per row of the first table, in the order
        /// the data layer gives them; no rows give an empty list.
        /// </summary>
        [HttpPost]
        [Route("MobGetPostalCodes")]
        public GetPostalCodes MobGetPostalCodes(MobGetPostalCodes_Inputs obj)
        {

            GetPostalCodes _GetPostalCodes = new GetPostalCodes();

            DataSet ds = SSDal.SSDal.Instance.CommonService.MobGetPostalCodes(GetEnvironment, obj);




            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        MobGetPostalCodes_output _MobGetPostalCodes_output = new MobGetPostalCodes_output();
                        _MobGetPostalCodes_output.Text = dr["Text"].ToString();
                        _MobGetPostalCodes_output.Value = dr["Value"].ToString();
                        _GetPostalCodes.MobGetPostalCodesoutput.Add(_MobGetPostalCodes_output);
                    }
                }
            }
            return _GetPostalCodes;




        }
        #endregion



        #region POS commons
        /// <summary>
        /// Returns the favourites table as the data layer built it. Info is checked only for being
        /// non-empty, and encInfo is passed on unchanged.
        /// </summary>
        [HttpPost]
        [Route("SOLSANIXFavorites")]
        public IHttpActionResult SOLSANIXFavorites(EncParam encInfo)
        {
            try
            {
                // An empty or null Info gives 404. A null encInfo throws NullReferenceException at
                // this check, and the catch turns that into a 500.
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    DataTable dsTable = SSDal.SSDal.Instance.CommonService.SOLSANIXFavorites(GetEnvironment, encInfo);
                    // Ok hands the DataTable to Web API's formatter; Json.NET, which this file
                    // references, writes a DataTable as an array of objects keyed by column name.
                    return Ok(dsTable);
                }
                else
                {
                    return NotFound();
                }

            }
            catch (Exception ex)
            {
                // The exception message becomes the HTTP reason phrase and the body stays empty,
                // so clients see the failure text only in the status line.
                var resp = new HttpResponseMessage(HttpStatusCode.InternalServerError)
                {
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }

        }






        /// <summary>
        /// Follows the same pattern as SOLSANIXFavorites: a non-empty Info gives the drop-down
        /// table through Ok, an empty Info gives 404, and any exception gives 500.
        /// </summary>
        [HttpPost]
        [Route("StpPOSGetCommonDropDowns")]
        public IHttpActionResult StpPOSGetCommonDropDowns(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    DataTable dsTable = SSDal.SSDal.Instance.CommonService.StpPOSGetCommonDropDowns(GetEnvironment, encInfo);
                    return Ok(dsTable);
                }
                else
                {
                    return NotFound();
                }

            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage(HttpStatusCode.InternalServerError)
                {
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }

        }

        /// <summary>
        /// Web counterpart of MobSOLSANIXWalletDeskTop. It returns the full DataSet, but first
        /// mails the OTP from the first row and removes the OTP column.
        /// </summary>
        [HttpPost]
        [Route("SOLSANIXWalletDeskTop")]
        public IHttpActionResult SOLSANIXWalletDeskTop(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    DataSet ds = SSDal.SSDal.Instance.CommonService.SOLSANIXWalletDeskTop(GetEnvironment, encInfo);

                    if (ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // Process the first row only
                            string FBOName = ds.Tables[0].Rows[0]["DName"].ToString();
                            string OTP = ds.Tables[0].Rows[0]["OTP"].ToString();
                            string FBOEmailId = ds.Tables[0].Rows[0]["Email"].ToString();

                            DynamicResendOTP(FBOName, OTP, FBOEmailId);
                            // Removed after the mail is sent and before Ok, so the serialized
                            // first table carries no OTP. This line is reached only when there is
                            // at least one row, so an empty first table is returned with its OTP
                            // column still present. If the table has no OTP column, the read above
                            // has already thrown and the catch returned 500.
                            ds.Tables[0].Columns.Remove("OTP");
                        }
                    }

                    // Tables after the first are returned untouched.
                    return Ok(ds);
                }
                else
                {
                    return NotFound();
                }
            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage(HttpStatusCode.InternalServerError)
                {
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }
        }



        /// <summary>
        /// Maps drop-down rows to Value/Text pairs in row order; there is no try/catch, so errors
        /// propagate.
        /// </summary>
        [HttpPost]
        [Route("MOBStpPOSGetCommonDropDowns")]
        public MOBStpPOSGetCommonDropDownsot MOBStpPOSGetCommonDropDowns(MOBStpPOSGetCommonDropDownsin obj)
        {
            MOBStpPOSGetCommonDropDownsot _op = new MOBStpPOSGetCommonDropDownsot();
            DataSet ds = SSDal.SSDal.Instance.CommonService.MOBStpPOSGetCommonDropDowns(GetEnvironment, obj);


            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        MOBStpPOSGetCommonDropDown _DropDown = new MOBStpPOSGetCommonDropDown();
                        _DropDown.Value = dr["Value"].ToString();
                        _DropDown.Text = dr["Text"].ToString();
                        _op.Dropdownoutput.Add(_DropDown);
                    }
                }

            }
            return _op;
        }






        /// <summary>
        /// Builds one invoice entry per row. Every column is copied as text, so dates and amounts
        /// take whatever string form ToString gives the database values under the server's culture.
        /// </summary>
        [HttpPost]
        [Route("MobGetFBOInvList")]
        public MobGetFBOInvList_output MobGetFBOInvList(MobGetFBOInvList_inputs obj)
        {


            MobGetFBOInvList_output _MobGetFBOInvList_output = new MobGetFBOInvList_output();


            DataSet ds = SSDal.SSDal.Instance.CommonService.MobGetFBOInvList(GetEnvironment, obj);


            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        MobGetFBOInvList _MobGetFBOInvList = new MobGetFBOInvList();
                        _MobGetFBOInvList.OrderNo = dr["OrderNo"].ToString();
                        _MobGetFBOInvList.VoucherNo = dr["VoucherNo"].ToString();
                        _MobGetFBOInvList.InvDate = dr["InvDate"].ToString();
                        _MobGetFBOInvList.BranchName = dr["BranchName"].ToString();
                        _MobGetFBOInvList.TotQty = dr["TotQty"].ToString();
                        _MobGetFBOInvList.TotItemsCC = dr["TotItemsCC"].ToString();
                        _MobGetFBOInvList.DeliveryCharges = dr["DeliveryCharges"].ToString();
                        _MobGetFBOInvList.NetAmt = dr["NetAmt"].ToString();
                        _MobGetFBOInvList.InvPriceType = dr["InvPriceType"].ToString();
                        _MobGetFBOInvList.InvDeliveryType = dr["InvDeliveryType"].ToString();
                        _MobGetFBOInvList.InvDeliveryStatus = dr["InvDeliveryStatus"].ToString();
                        _MobGetFBOInvList.PaymentStatusResult = dr["PaymentStatusResult"].ToString();
                        // Output names differ from column names here: DeliveryPatner comes from
                        // CourierName and TrackNo from ReferenceNo, so renaming either column
                        // breaks this mapping.
                        _MobGetFBOInvList.DeliveryPatner = dr["CourierName"].ToString();
                        _MobGetFBOInvList.TrackNo = dr["ReferenceNo"].ToString();
                        _MobGetFBOInvList.InvId = dr["InvId"].ToString();
                        _MobGetFBOInvList.EncryInvId = dr["EncryInvId"].ToString();

                        _MobGetFBOInvList_output.MobGetFBOInvList.Add(_MobGetFBOInvList);
                    }
                }

            }






            return _MobGetFBOInvList_output;
        }






        /// <summary>
        /// Returns the address table for the request, with the same Info check and error handling
        /// as the other EncParam actions.
        /// </summary>
        [HttpPost]
        [Route("GetRDOAddress")]
        public IHttpActionResult GetRDOAddress(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    DataTable dsTable = SSDal.SSDal.Instance.CommonService.GetRDOAddress(GetEnvironment, encInfo);
                    return Ok(dsTable);
                }
                else
                {
                    return NotFound();
                }

            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage(HttpStatusCode.InternalServerError)
                {
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }

        }






        /// <summary>
        /// Returns the policies table, with the same Info check and error handling as the other
        /// EncParam actions.
        /// </summary>
        [HttpPost]
        [Route("GetTorviRioPolicies")]
        public IHttpActionResult GetTorviRioPolicies(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    DataTable dsTable = SSDal.SSDal.Instance.CommonService.GetTorviRioPolicies(GetEnvironment, encInfo);
                    return Ok(dsTable);
                }
                else
                {
                    return NotFound();
                }

            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage(HttpStatusCode.InternalServerError)
                {
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }

        }


        /// <summary>
        /// Returns a single Message/Status pair. If the first table has several rows the last row
        /// wins, and with no rows both fields stay at the output object's defaults.
        /// </summary>
        [HttpPost]
        [Route("MobFavoritesAddandDelete")]
        public MobFavoritesAddandDeleteoutput MobFavoritesAddandDelete(MobFavoritesAddandDeleteInput obj)
        {
            MobFavoritesAddandDeleteoutput _op = new MobFavoritesAddandDeleteoutput();
            DataSet ds = SSDal.SSDal.Instance.CommonService.MobFavoritesAddandDelete(GetEnvironment, obj);


            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        _op.Message = dr["Message"].ToString();
                        _op.Status = dr["Status"].ToString();
                    }
                }

            }

            return _op;
        }





        #region "generatechecksum"
        /// <summary>
        /// Builds the parameter set for a Paytm transaction and returns only its checksum; nothing
        /// is stored or sent to the gateway here.
        /// </summary>
        [HttpPost]
        [Route("Mobchecksum")]
        public Mobchecksumout Mobchecksum(MobchecksumIn obj)
        {
            Mobchecksumout _op = new Mobchecksumout();


            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // Each setting is read and then ToString is called on it, so a missing key throws
            // NullReferenceException; with no try/catch, the request then fails.
            string PaytmMerchantID = System.Configuration.ConfigurationManager.AppSettings["PaytmMerchantid"].ToString();
            string PaytmMerchantKey = System.Configuration.ConfigurationManager.AppSettings["PaytmMerchantKey"].ToString();
            string PaytmCHANNEL_ID = System.Configuration.ConfigurationManager.AppSettings["PaytmCHANNEL_ID"].ToString();
            string PaytmINDUSTRY_TYPE_ID = System.Configuration.ConfigurationManager.AppSettings["PaytmINDUSTRY_TYPE_ID"].ToString();
            string PaytmWEBSITE = System.Configuration.ConfigurationManager.AppSettings["PaytmWEBSITE"].ToString();
            string redirect = System.Configuration.ConfigurationManager.AppSettings["redirect_PGW_API_url"].ToString();
            // Joined by plain concatenation, so redirect_PGW_API_url must end with its own
            // separator for the callback path to be well formed.
            string callbackUrl = redirect + "PaymentGateway/ReturnResponsePAYTM";
            // The checksum is computed over exactly these eight entries, so any key or value
            // changed here changes the resulting checksum. The keys are distinct, so Add does not
            // throw for duplicates.
            parameters.Add("MID", PaytmMerchantID);
            parameters.Add("ORDER_ID", obj.OrderNo);
            parameters.Add("CUST_ID", obj.CustID);
            parameters.Add("TXN_AMOUNT", obj.BalPmtAmt);
            parameters.Add("CHANNEL_ID", PaytmCHANNEL_ID);
            parameters.Add("INDUSTRY_TYPE_ID", PaytmINDUSTRY_TYPE_ID);
            parameters.Add("WEBSITE", PaytmWEBSITE);
            parameters.Add("CALLBACK_URL", callbackUrl);

            // The merchant key is used only to compute the checksum; it is placed neither in
            // parameters nor in the output.
            _op.checksum = paytm.CheckSum.generateCheckSum(PaytmMerchantKey, parameters);

            return _op;



        }
        #endregion
        #region favorites getall
        /// <summary>
        /// Calls the same data method as MobFavoritesAddandDelete with the same input type, but
        /// reads the rows as product entries, so the first table must carry every column mapped
        /// below.
        /// </summary>
        [HttpPost]
        [Route("MobFavoritesgetall")]
        public MobFavoritesgetall MobFavoritesgetall(MobFavoritesAddandDeleteInput obj)
        {
            MobFavoritesgetall _MobFavoritesgetall = new MobFavoritesgetall();
            DataSet ds = SSDal.SSDal.Instance.CommonService.MobFavoritesAddandDelete(GetEnvironment, obj);


            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        MobFavoritesgetalloutput _MobFavoritesgetalloutput = new MobFavoritesgetalloutput();
                        _MobFavoritesgetalloutput.TradeMarks = dr["TradeMarks"].ToString();
                        _MobFavoritesgetalloutput.DisplayName = dr["DisplayName"].ToString();
                        _MobFavoritesgetalloutput.MRP = dr["MRP"].ToString();
                        // Unlike in MobLaunchDatacattag, the image path is returned without a
                        // location prefix.
                        _MobFavoritesgetalloutput.ImgUrl = dr["ImgUrl"].ToString();
                        _MobFavoritesgetalloutput.MasterSKU = dr["MasterSKU"].ToString();
                        _MobFavoritesgetalloutput.CaseCreditsPerUnit = dr["CaseCreditsPerUnit"].ToString();
                        _MobFavoritesgetalloutput.Rating = dr["Rating"].ToString();
                        _MobFavoritesgetalloutput.IsFav = dr["IsFav"].ToString();
                        _MobFavoritesgetall.NewArrivalproducts.Add(_MobFavoritesgetalloutput);
                    }
                }

            }



            return _MobFavoritesgetall;
        }
        #endregion





        /// <summary>
        /// Returns result/status from the first table. The last row wins, and no rows leave both
        /// fields at their defaults.
        /// </summary>
        [HttpPost]
        [Route("MobSOLSANIXReview")]
        public MobSOLSANIXReviewoutput MobSOLSANIXReview(MobSOLSANIXReviewinput obj)
        {
            MobSOLSANIXReviewoutput _op = new MobSOLSANIXReviewoutput();
            DataSet ds = SSDal.SSDal.Instance.CommonService.MobSOLSANIXReview(GetEnvironment, obj);


            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        _op.result = dr["result"].ToString();
                        _op.status = dr["status"].ToString();
                    }
                }

            }

            return _op;
        }






        /// <summary>
        /// Builds one rating entry per row. overAllAverage is copied onto each entry exactly as its
        /// row gives it.
        /// </summary>
        [HttpPost]
        [Route("MobRatingslist")]
        public MobRatingslistoutput MobRatingslist(MobRatingslistinput obj)
        {
            MobRatingslistoutput _MobRatingslistoutput = new MobRatingslistoutput();
            DataSet ds = SSDal.SSDal.Instance.CommonService.MobRatingslist(GetEnvironment, obj);


            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        MobRatingslist _MobRatingslist = new MobRatingslist();
                        _MobRatingslist.Ratings = dr["Ratings"].ToString();
                        _MobRatingslist.Reviews = dr["Reviews"].ToString();
                        _MobRatingslist.Comments = dr["Comments"].ToString();
                        _MobRatingslist.overAllAverage = dr["overAllAverage"].ToString();
                        _MobRatingslist.ReviewDate = dr["ReviewDate"].ToString();

                        _MobRatingslist.FirstName = dr["FirstName"].ToString();
                        _MobRatingslistoutput.MobRatingslist.Add(_MobRatingslist);
                    }
                }

            }

            return _MobRatingslistoutput;
        }






        /// <summary>
        /// Each row gives an MSG/ID pair in MobShippingAddin; there is no try/catch, so errors
        /// propagate.
        /// </summary>
        [HttpPost]
        [Route("MobShippingAddress")]
        public MobShippingAddressOutput MobShippingAddress(MobShippingAddressIn obj)
        {
            MobShippingAddressOutput _MobShippingAddressOutput = new MobShippingAddressOutput();
            DataSet ds = SSDal.SSDal.Instance.CommonService.MobShippingAddress(GetEnvironment, obj);


            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        MobShippingAddress _MobShippingAddress = new MobShippingAddress();
                        _MobShippingAddress.MSG = dr["MSG"].ToString();
                        _MobShippingAddress.ID = dr["ID"].ToString();
                        _MobShippingAddressOutput.MobShippingAddin.Add(_MobShippingAddress);
                    }
                }

            }

            return _MobShippingAddressOutput;
        }


        /// <summary>
        /// Copies profile columns row by row. Every listed column must exist in the first table,
        /// because a missing one makes the DataRow indexer throw and, with no try/catch, fails the
        /// request.
        /// </summary>
        [HttpPost]
        [Route("MobgetFBODetails")]
        public MobgetFBODetailsoutput MobgetFBODetails(MobgetFBODetailsIn obj)
        {
            MobgetFBODetailsoutput _MobgetFBODetailsoutput = new MobgetFBODetailsoutput();
            DataSet ds = SSDal.SSDal.Instance.CommonService.MobgetFBODetails(GetEnvironment, obj);


            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        MobgetFBODetails _MobgetFBODetails = new MobgetFBODetails();
                        _MobgetFBODetails.FBoId = dr["FBoId"].ToString();
                        _MobgetFBODetails.FirstName = dr["FirstName"].ToString();
                        _MobgetFBODetails.Email = dr["Email"].ToString();
                        _MobgetFBODetails.Mobile1 = dr["Mobile1"].ToString();
                        _MobgetFBODetails.Mobile2 = dr["Mobile2"].ToString();
                        _MobgetFBODetails.Address1 = dr["Address1"].ToString();
                        _MobgetFBODetails.Address2 = dr["Address2"].ToString();
                        _MobgetFBODetails.Pincode = dr["Pincode"].ToString();
                        _MobgetFBODetails.StateId = dr["StateId"].ToString();
                        _MobgetFBODetails.CountryId = dr["CountryId"].ToString();
                        _MobgetFBODetails.CityId = dr["CityId"].ToString();
                        _MobgetFBODetails.CountryName = dr["CountryName"].ToString();
                        _MobgetFBODetails.StateName = dr["StateName"].ToString();
                        _MobgetFBODetails.CityName = dr["CityName"].ToString();
                        _MobgetFBODetails.Level = dr["Level"].ToString();
                        _MobgetFBODetails.PANNo = dr["PANNo"].ToString();
                        _MobgetFBODetails.DateOfBirth = dr["DateOfBirth"].ToString();
                        _MobgetFBODetails.DateOfJoin = dr["DateOfJoin"].ToString();
                        _MobgetFBODetails.FBOAvalBal = dr["FBOAvalBal"].ToString();
                        _MobgetFBODetails.AAdharCardNo = dr["AAdharCardNo"].ToString();
                        _MobgetFBODetails.KYCStatus = dr["KYCStatus"].ToString();
                        _MobgetFBODetails.ProfPic = dr["ProfPic"].ToString();
                        _MobgetFBODetails.FullAddress = dr["FullAddress"].ToString();
                        _MobgetFBODetailsoutput.getFBODetails.Add(_MobgetFBODetails);
                    }
                }

            }

            return _MobgetFBODetailsoutput;
        }





        #region GetFBOInvList New API

        /// <summary>
        /// Returns every table of the DataSet from the data layer unchanged.
        /// </summary>
        [HttpPost]
        [Route("GetFBOInvList")]
        public IHttpActionResult GetFBOInvList(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    DataSet objDataSet = SSDal.SSDal.Instance.CommonService.GetFBOInvList(GetEnvironment, encInfo);


                    return Ok(objDataSet);
                }
                else
                {
                    return NotFound();
                }

            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage(HttpStatusCode.InternalServerError)
                {
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }

        }
        #endregion






        /// <summary>
        /// Returns the bulk-approval DataSet unchanged, with the same Info check and error
        /// handling.
        /// </summary>
        [HttpPost]
        [Route("GetBulkApproval")]
        public IHttpActionResult GetBulkApproval(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    DataSet objDataSet = SSDal.SSDal.Instance.CommonService.GetBulkApproval(GetEnvironment, encInfo);


                    return Ok(objDataSet);
                }
                else
                {
                    return NotFound();
                }

            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage(HttpStatusCode.InternalServerError)
                {
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }

        }






        /// <summary>
        /// Returns the orders as a single table, with the same Info check and error handling.
        /// </summary>
        [HttpPost]
        [Route("GetFBOOrders")]
        public IHttpActionResult GetFBOOrders(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    DataTable dsTable = SSDal.SSDal.Instance.CommonService.GetFBOOrders(GetEnvironment, encInfo);
                    return Ok(dsTable);
                }
                else
                {
                    return NotFound();
                }

            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage(HttpStatusCode.InternalServerError)
                {
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }

        }






        /// <summary>
        /// Each row contributes only its BulkApprovalResponse text; other columns are ignored.
        /// </summary>
        [HttpPost]
        [Route("MobGetBulkApproval")]
        public MobGetBulkApprovaloutput MobGetBulkApproval(MobGetBulkApproval_input obj)
        {

            MobGetBulkApprovaloutput _MobGetBulkApprovaloutput = new MobGetBulkApprovaloutput();
            DataSet ds = SSDal.SSDal.Instance.CommonService.MobGetBulkApproval(GetEnvironment, obj);


            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        MobGetBulkApproval _GetbulkApproval = new MobGetBulkApproval();

                        _GetbulkApproval.BulkApprovalResponse = dr["BulkApprovalResponse"].ToString();
                        _MobGetBulkApprovaloutput.MobGetBulkApproval.Add(_GetbulkApproval);
                    }
                }

            }

            return _MobGetBulkApprovaloutput;
        }






        /// <summary>
        /// Builds one failed-invoice entry per row, with amounts as text. No filtering happens
        /// here, so which bills appear depends entirely on the data layer.
        /// </summary>
        [HttpPost]
        [Route("MobGetFAILEDInvoices")]
        public GetFAILEDInvoices_output MobGetFAILEDInvoices(GetFAILEDInvoices_input obj)
        {

            GetFAILEDInvoices_output _GetFAILEDInvoices_output = new GetFAILEDInvoices_output();
            DataSet ds = SSDal.SSDal.Instance.CommonService.MobGetFAILEDInvoices(GetEnvironment, obj);


            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        GetFAILEDInvoices _GetFAILEDInvoices = new GetFAILEDInvoices();
                        _GetFAILEDInvoices.BillID = dr["BillID"].ToString();
                        _GetFAILEDInvoices.OrderNo = dr["OrderNo"].ToString();
                        _GetFAILEDInvoices.BillNo = dr["BillNo"].ToString();
                        _GetFAILEDInvoices.BillDate = dr["BillDate"].ToString();
                        _GetFAILEDInvoices.BillStatus = dr["BillStatus"].ToString();
                        _GetFAILEDInvoices.GrossAmount = dr["GrossAmount"].ToString();
                        _GetFAILEDInvoices.BillAmount = dr["BillAmount"].ToString();
                        _GetFAILEDInvoices.Tax_Amt = dr["Tax_Amt"].ToString();
                        _GetFAILEDInvoices.HcAmt = dr["HcAmt"].ToString();
                        _GetFAILEDInvoices.DiscountAmt = dr["DiscountAmt"].ToString();
                        _GetFAILEDInvoices.Status = dr["Status"].ToString();
                        _GetFAILEDInvoices_output.GetFAILEDInvoices.Add(_GetFAILEDInvoices);
                    }
                }

            }

            return _GetFAILEDInvoices_output;
        }
        #region
        /// <summary>
        /// Returns Result from the first row. No rows leave Result at its default, and a failure
        /// puts "Error occured" plus the exception message into Result.
        /// </summary>
        [HttpPost]
        [Route("MobStoreName")]
        public MobStoreNameoutput MobStoreName(MobStoreNameinput obj)
        {
            MobStoreNameoutput _op = new MobStoreNameoutput();
            try
            {
                DataTable dt = SSDal.SSDal.Instance.CommonService.MobStoreName(GetEnvironment, obj);



                if (dt.Rows.Count > 0)
                {
                    _op.Result = dt.Rows[0]["Result"].ToString();

                }

            }
            catch (Exception ex)
            {
                _op.Result = "Error occured" + ex.Message;
            }

            return _op;
        }
        #endregion





        /// <summary>
        /// Returns the store FBO details table, with the same Info check and error handling as the
        /// other EncParam actions.
        /// </summary>
        [HttpPost]
        [Route("GetStoreFBODetails")]
        public IHttpActionResult GetStoreFBODetails(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    DataTable dsTable = SSDal.SSDal.Instance.CommonService.GetStoreFBODetails(GetEnvironment, encInfo);
                    return Ok(dsTable);
                }
                else
                {
                    return NotFound();
                }

            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage(HttpStatusCode.InternalServerError)
                {
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }

        }


        #endregion
    }
}
