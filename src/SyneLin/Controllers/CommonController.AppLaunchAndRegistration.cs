/*
 * Web API actions for the mobile app's launch screen, product pages, category-tag listings,
 * registration lookups, dashboard and new-FBO sign-up, each turning a DataSet from the SSDal
 * CommonService into a response object. Each action creates an empty response and calls one
 * CommonService method with GetEnvironment and the request. It then walks the returned tables by
 * fixed position, copying named columns into response fields or list entries. Several actions
 * share the MobLaunchData call and tell its result sets apart only by obj.Action and table index,
 * so each table's position and column names are an agreement with that data layer. Failure
 * handling differs per action: some swallow exceptions and return partial results, others write
 * the error into a message field, and the registration lookups have no try block.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Http;
using static System.Net.Mime.MediaTypeNames;
using System.Drawing;
using System.Data.SqlClient;
using Newtonsoft.Json;
using System.Reflection.Emit;
using SSDal;

namespace SyneLin.Controllers
{
    public partial class CommonController : ApiController
    {
        #region ## Mobile App## 
        /// <summary>
        /// Get Launch Page Info, New Arrival Products, Banner Images, Categories, Favorites,..Etc.,
        /// </summary>
        /// <param name="obj">[ "Action": "All"]</param>
        /// <returns>LaunchPage Data Output</returns>
        /// 
        [HttpPost]
        [Route("MobLaunchData")]
        public MobLaunchDataOP MobLaunchData(MobLaunchDataIn obj)
        {
            #region var
            // Created before the try so the caller receives a response object even after an
            // exception; the lists on it are appended to without any null check.
            MobLaunchDataOP MLDop = new MobLaunchDataOP();
            #endregion

            // Any exception inside, including a missing table or column, is caught and discarded.
            // The client then gets whatever lists were filled before the failure, with no error
            // indication.
            try
            {
                // Only the exact, case-sensitive Action "All" loads data; any other value returns
                // the empty response.
                if (obj.Action == "All")
                {


                    // The same MobLaunchData call serves several actions, and the request with its
                    // Action decides which tables come back. Here tables 0, 1, 2, 3 and 5 are read
                    // by position; table 4 is not read.
                    DataSet ds = SSDal.SSDal.Instance.CommonService.MobLaunchData(GetEnvironment, obj);
                    // Tables.Count > 0 only guarantees that table 0 exists. Reading tables 1 to 5
                    // when fewer exist throws IndexOutOfRangeException, which the catch swallows
                    // after the earlier lists are already filled.
                    if (ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // Table 0 holds new-arrival products, mapped one AllProductoutput per
                            // row in row order. Every value is kept as a string; a DBNull column
                            // becomes an empty string through ToString.
                            foreach (System.Data.DataRow item in ds.Tables[0].Rows)
                            {
                                AllProductoutput Obj = new AllProductoutput();

                                Obj.ProductId = item["ProductId"].ToString();
                                Obj.TradeMarks = item["TradeMarks"].ToString();
                                Obj.DisplayName = item["DisplayName"].ToString();
                                Obj.MRP = item["MRP"].ToString();
                                // Stored image paths are joined to MobGetProductListAlllocation by
                                // plain concatenation. For example, a stored "p1.jpg" becomes that
                                // base immediately followed by "p1.jpg", with no separator
                                // inserted here.
                                Obj.ImgUrl = MobGetProductListAlllocation + item["ImgUrl"].ToString();
                                Obj.MasterSKU = item["MasterSKU"].ToString();
                                Obj.CaseCreditsPerUnit = item["CaseCreditsPerUnit"].ToString();
                                Obj.Rating = item["Rating"].ToString();
                                Obj.IsFav = item["IsFav"].ToString();
                                // The column is read as "availQty" here and as "AvailQty" for
                                // favourites. DataRow lookup by name falls back to a
                                // case-insensitive match, so both spellings reach the same column
                                // when only one casing exists.
                                Obj.availQty = item["availQty"].ToString();
                                Obj.IsStockAvail = item["IsStockAvail"].ToString();
                                Obj.StockMsg = item["StockMsg"].ToString();
                                Obj.CategoryId = item["CategoryId"].ToString();
                                Obj.SubCatId = item["SubCatId"].ToString();
                                MLDop.NewArrivalproducts.Add(Obj);
                            }
                        }
                        // Table 1 holds banner images, which are prefixed with MobGetBannerImages
                        // rather than the product image base.
                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            foreach (System.Data.DataRow item in ds.Tables[1].Rows)
                            {
                                BannerImages Obj = new BannerImages();

                                Obj.BannerImage = MobGetBannerImages + item["BannerImage"].ToString();
                                MLDop.Bannerobj.Add(Obj);
                            }
                        }


                        // Table 2 holds categories. CategoryId goes through Convert.ToInt32 on its
                        // string form, so an empty or non-numeric value throws FormatException.
                        // The catch then ends processing, leaving favourites and order status
                        // unset.
                        if (ds.Tables[2].Rows.Count > 0)
                        {
                            foreach (System.Data.DataRow item in ds.Tables[2].Rows)
                            {
                                Category Obj = new Category();
                                Obj.CategoryId = Convert.ToInt32(item["CategoryId"].ToString());
                                // The category name comes from the column "Name", not
                                // "CategoryName".
                                Obj.CategoryName = item["Name"].ToString();
                                MLDop.Categoryobj.Add(Obj);
                            }
                        }
                        // Table 3 holds the user's favourites, with the same columns as new
                        // arrivals, mapped into MoblanchdataMobFavorites.
                        if (ds.Tables[3].Rows.Count > 0)
                        {
                            foreach (System.Data.DataRow item in ds.Tables[3].Rows)
                            {
                                MoblanchdataMobFavorites Obj = new MoblanchdataMobFavorites();

                                Obj.ProductId = item["ProductId"].ToString();
                                Obj.TradeMarks = item["TradeMarks"].ToString();
                                Obj.DisplayName = item["DisplayName"].ToString();
                                Obj.MRP = item["MRP"].ToString();
                                Obj.ImgUrl = MobGetProductListAlllocation + item["ImgUrl"].ToString();
                                Obj.MasterSKU = item["MasterSKU"].ToString();
                                Obj.CaseCreditsPerUnit = item["CaseCreditsPerUnit"].ToString();
                                Obj.Rating = item["Rating"].ToString();
                                Obj.IsFav = item["IsFav"].ToString();
                                Obj.AvailQty = item["AvailQty"].ToString();
                                Obj.IsStockAvail = item["IsStockAvail"].ToString();
                                Obj.StockMsg = item["StockMsg"].ToString();
                                Obj.CategoryId = item["CategoryId"].ToString();
                                Obj.SubCatId = item["SubCatId"].ToString();
                                MLDop.MyFavorites.Add(Obj);
                            }
                        }
                        // Table 5 holds the order status. The loop overwrites Orderstatus on every
                        // row, so with several rows the last one wins, and with none the field
                        // keeps its default.
                        if (ds.Tables[5].Rows.Count > 0)
                        {
                            foreach (System.Data.DataRow item in ds.Tables[5].Rows)
                            {
                                MLDop.Orderstatus = item["Orderstatus"].ToString();
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {

            }
            // Reached both on success and after a swallowed exception, so the two cases look alike
            // to the client.
            return MLDop;
        }

        /// <summary>
        /// Follows the same pattern as MobLaunchData but fills only the best-seller list, with the
        /// same silent exception handling.
        /// </summary>
        [HttpPost]
        [Route("MobLaunchDataBestseller")]
        public MobLaunchDataBestsellerOP MobLaunchDataBestseller(MobLaunchDataIn obj)
        {
            #region var
            MobLaunchDataBestsellerOP MLDop = new MobLaunchDataBestsellerOP();
            #endregion

            try
            {
                // Only the Action "BestSellerOnly" is served. For that Action, table 0 of the
                // MobLaunchData result is read as the best-seller list.
                if (obj.Action == "BestSellerOnly")
                {


                    DataSet ds = SSDal.SSDal.Instance.CommonService.MobLaunchData(GetEnvironment, obj);
                    if (ds.Tables.Count > 0)
                    {
                        // Only table 0 is read; any further tables in the result are ignored.
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            foreach (System.Data.DataRow item in ds.Tables[0].Rows)
                            {
                                AllProductoutput Obj = new AllProductoutput();

                                Obj.ProductId = item["ProductId"].ToString();
                                Obj.TradeMarks = item["TradeMarks"].ToString();
                                Obj.DisplayName = item["DisplayName"].ToString();
                                Obj.MRP = item["MRP"].ToString();
                                Obj.ImgUrl = MobGetProductListAlllocation + item["ImgUrl"].ToString();
                                Obj.MasterSKU = item["MasterSKU"].ToString();
                                Obj.CaseCreditsPerUnit = item["CaseCreditsPerUnit"].ToString();
                                Obj.Rating = item["Rating"].ToString();
                                Obj.IsFav = item["IsFav"].ToString();
                                Obj.availQty = item["availQty"].ToString();
                                Obj.IsStockAvail = item["IsStockAvail"].ToString();
                                Obj.StockMsg = item["StockMsg"].ToString();
                                Obj.CategoryId = item["CategoryId"].ToString();
                                Obj.SubCatId = item["SubCatId"].ToString();
                                MLDop.MobLaunchDataBestseller.Add(Obj);
                            }
                        }


                    }
                }



            }
            catch (Exception ex)
            {

            }
            return MLDop;
        }

        /// <summary>
        /// Returns only the favourites result set. The response object is always returned, empty
        /// when the Action does not match or an exception occurs.
        /// </summary>
        [Route("MobLaunchDataMyFavorites")]
        public MobLaunchDataMyFavoritesOP MobLaunchDataMyFavorites(MobLaunchDataIn obj)
        {
            #region var
            MobLaunchDataMyFavoritesOP MLDop = new MobLaunchDataMyFavoritesOP();
            #endregion

            try
            {
                // This action also gates on "BestSellerOnly", so a client calling it must send
                // that Action value; any other value returns an empty list.
                if (obj.Action == "BestSellerOnly")
                {


                    DataSet ds = SSDal.SSDal.Instance.CommonService.MobLaunchData(GetEnvironment, obj);
                    if (ds.Tables.Count > 0)
                    {
                        // Favourites are read from table 3, the same position MobLaunchData uses
                        // for them. If the result for this Action has fewer than four tables, the
                        // exception is swallowed and the list stays empty.
                        if (ds.Tables[3].Rows.Count > 0)
                        {
                            foreach (System.Data.DataRow item in ds.Tables[3].Rows)
                            {
                                // Rows are mapped into AllProductoutput, the same type used for
                                // new arrivals, rather than the favourites type.
                                AllProductoutput Obj = new AllProductoutput();

                                Obj.ProductId = item["ProductId"].ToString();
                                Obj.TradeMarks = item["TradeMarks"].ToString();
                                Obj.DisplayName = item["DisplayName"].ToString();
                                Obj.MRP = item["MRP"].ToString();
                                Obj.ImgUrl = MobGetProductListAlllocation + item["ImgUrl"].ToString();
                                Obj.MasterSKU = item["MasterSKU"].ToString();
                                Obj.CaseCreditsPerUnit = item["CaseCreditsPerUnit"].ToString();
                                Obj.Rating = item["Rating"].ToString();
                                Obj.IsFav = item["IsFav"].ToString();
                                Obj.availQty = item["availQty"].ToString();
                                Obj.IsStockAvail = item["IsStockAvail"].ToString();
                                Obj.StockMsg = item["StockMsg"].ToString();
                                Obj.CategoryId = item["CategoryId"].ToString();
                                Obj.SubCatId = item["SubCatId"].ToString();
                                MLDop.MobLaunchDataMyFavorites.Add(Obj);
                            }
                        }


                    }
                }



            }
            catch (Exception ex)
            {

            }
            return MLDop;
        }
        #endregion /## Mobile App## 

        #region Product Single
        /// <summary>
        /// Builds the single-product page. Tables are read in the order 1 (images), 2 (related
        /// products), 3 (attributes) and then 0 (product detail). A failure in an earlier table
        /// therefore leaves every scalar detail field unset, while lists already filled are still
        /// returned.
        /// </summary>
        [HttpPost]
        [Route("MobLaunchoneData")]
        public MobLaunchoneDataOP MobLaunchoneData(MobLaunchDataIn obj)
        {
            #region var
            MobLaunchoneDataOP MLDop = new MobLaunchoneDataOP();
            #endregion

            try
            {
                // Only Action "Product" is handled; any other value returns the empty response.
                if (obj.Action == "Product")
                {

                    DataSet ds = SSDal.SSDal.Instance.CommonService.MobLaunchData(GetEnvironment, obj);
                    if (ds.Tables.Count > 0)
                    {
                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            foreach (System.Data.DataRow item in ds.Tables[1].Rows)
                            {
                                ImageUrl Obj = new ImageUrl();

                                // Gallery rows use the column "ImageUrl", while product lists use
                                // "ImgUrl"; both get the same base prefix.
                                Obj.Image = MobGetProductListAlllocation + item["ImageUrl"].ToString();
                                MLDop.ImageUrls.Add(Obj);
                            }
                        }
                        if (ds.Tables[2].Rows.Count > 0)
                        {
                            foreach (System.Data.DataRow item in ds.Tables[2].Rows)
                            {
                                // Related products are given no CategoryId or SubCatId here,
                                // unlike the other product lists.
                                Relatedproducts Obj = new Relatedproducts();

                                Obj.ProductId = item["ProductId"].ToString();
                                Obj.TradeMarks = item["TradeMarks"].ToString();
                                Obj.DisplayName = item["DisplayName"].ToString();
                                Obj.MRP = item["MRP"].ToString();
                                Obj.ImgUrl = MobGetProductListAlllocation + item["ImgUrl"].ToString();
                                Obj.MasterSKU = item["MasterSKU"].ToString();
                                Obj.CaseCreditsPerUnit = item["CaseCreditsPerUnit"].ToString();
                                Obj.Rating = item["Rating"].ToString();
                                Obj.IsFav = item["IsFav"].ToString();
                                Obj.availQty = item["availQty"].ToString();
                                Obj.IsStockAvail = item["IsStockAvail"].ToString();
                                Obj.StockMsg = item["StockMsg"].ToString();
                                MLDop.Relatedproductslist.Add(Obj);
                            }
                        }

                        // Each row copies an attribute and an option side by side into one flat
                        // entry together with its IsSelect, IsDisable and Pcode values. No
                        // grouping by AttributeID is done here, so an attribute with several
                        // options appears once per row.
                        if (ds.Tables[3].Rows.Count > 0)
                        {
                            foreach (System.Data.DataRow item in ds.Tables[3].Rows)
                            {
                                Attributes Obj = new Attributes();
                                Obj.AttributeID = item["AttributeID"].ToString();
                                Obj.AttributeCode = item["AttributeCode"].ToString();
                                Obj.AttributeName = item["AttributeName"].ToString();

                                Obj.OptionID = item["OptionID"].ToString();
                                Obj.OptionCode = item["OptionCode"].ToString();
                                Obj.OptionValue = item["OptionValue"].ToString();
                                Obj.ProductId = item["ProductId"].ToString();

                                Obj.IsSelect = item["IsSelect"].ToString();
                                Obj.Pcode = item["Pcode"].ToString();
                                Obj.IsDisable = item["IsDisable"].ToString();
                         
                                MLDop.Attributes.Add(Obj);
                            }
                        }



                        // Table 0 holds the product itself. The loop assigns scalar fields, so if
                        // several rows come back, the last row's values are returned.
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            foreach (System.Data.DataRow item in ds.Tables[0].Rows)
                            {
                                MLDop.ProductName = item["ProductName"].ToString();
                                MLDop.DisplayName = item["DisplayName"].ToString();
                                MLDop.ShortDescription = item["ShortDescription"].ToString();
                                MLDop.LongDescription = item["LongDescription"].ToString();
                                MLDop.MasterSKU = item["MasterSKU"].ToString();
                                MLDop.SubCatID = item["SubCatID"].ToString();
                                // Columns with the "Product." prefix are looked up by their full
                                // dotted name, so the data layer must return them under those
                                // exact names. A missing column throws ArgumentException, the
                                // catch swallows it, and the remaining fields stay unset.
                                MLDop.ProductId = item["Product.ProductId"].ToString();
                                MLDop.ProductProductName = item["Product.ProductName"].ToString();
                                MLDop.Code = item["Product.Code"].ToString();
                                MLDop.CategoryId = item["Product.CategoryId"].ToString();
                                MLDop.ProductCategoryName = item["Product.CategoryName"].ToString();
                                MLDop.ProductSubCategoryId = item["Product.SubCategoryId"].ToString();
                                MLDop.ProductSubCategoryName = item["Product.SubCategoryName"].ToString();
                                MLDop.MRP = item["MRP"].ToString();
                                // The main image gets the same base prefix as the list images.
                                MLDop.ProductImgUrl = MobGetProductListAlllocation + item["Product.ImgUrl"].ToString();
                                MLDop.ProductNETContent = item["Product.NETContent"].ToString();
                                MLDop.CaseCreditsPerUnit = item["Product.CaseCreditsPerUnit"].ToString();
                                MLDop.ProductIsVegetarian = item["Product.IsVegetarian"].ToString();
                                MLDop.GSTPer = item["GSTPer"].ToString();
                                MLDop.SKUId = item["SKUId"].ToString();
                                MLDop.Rating = item["Rating"].ToString();
                                MLDop.IsFav = item["IsFav"].ToString();
                                MLDop.OptionID = item["OptionID"].ToString();
                                MLDop.AvailQty = item["AvailQty"].ToString();
                                MLDop.IsStockAvail = item["IsStockAvail"].ToString();
                                MLDop.StockMsg = item["StockMsg"].ToString();
                                MLDop.ProductType = item["ProductType"].ToString();
                                if (item["InstructionForUse"].ToString()!= null)
                                {
                                    MLDop.InstructionForUse = item["InstructionForUse"].ToString();
                                }
                                else
                                {
                                    MLDop.InstructionForUse = "";
                                }
                               
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {

            }
            return MLDop;
        }
        #endregion

        #region CatTag
        /// <summary>
        /// Lists products for a category tag. Unlike the launch actions it checks no Action value,
        /// and on failure it reports the error inside the product list instead of dropping it.
        /// </summary>
        [HttpPost]
        [Route("MobCatTag")]
        public MobCatTagProdcuts MobCatTagdata(MobLaunchDataIn obj)
        {
            #region var
            MobCatTagProdcuts MLDop = new MobCatTagProdcuts();
            #endregion

            try
            {

                // Whatever Action the client sends is passed straight to MobLaunchData; only table
                // 0 is read.
                DataSet ds = SSDal.SSDal.Instance.CommonService.MobLaunchData(GetEnvironment, obj);
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow item in ds.Tables[0].Rows)
                        {
                            // Fills the same product columns as the other lists, reading AvailQty
                            // with a capital A.
                            BestsellerProducts Obj = new BestsellerProducts();
                            Obj.ProductId = item["ProductId"].ToString();
                            Obj.TradeMarks = item["TradeMarks"].ToString();
                            Obj.DisplayName = item["DisplayName"].ToString();
                            Obj.MRP = item["MRP"].ToString();
                            Obj.ImgUrl = MobGetProductListAlllocation + item["ImgUrl"].ToString();
                            Obj.MasterSKU = item["MasterSKU"].ToString();
                            Obj.Rating = item["Rating"].ToString();
                            Obj.IsFav = item["IsFav"].ToString();
                            Obj.IsStockAvail = item["IsStockAvail"].ToString();
                            Obj.StockMsg = item["StockMsg"].ToString();
                            Obj.AvailQty = item["AvailQty"].ToString();
                            Obj.CategoryId = item["CategoryId"].ToString();
                            Obj.SubCatId = item["SubCatId"].ToString();
                            Obj.CaseCreditsPerUnit = item["CaseCreditsPerUnit"].ToString();
                            MLDop.CatTagProdcuts.Add(Obj);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On any exception a marker entry is appended: its DisplayName holds the exception
                // message and its other listed fields are empty strings, so the client sees the
                // error as a product. Entries added before the failure stay ahead of it, and
                // ProductId and the category fields are not set on this entry.
                BestsellerProducts Obj = new BestsellerProducts();

                Obj.DisplayName = ex.Message;
                Obj.MRP = "";
                Obj.ImgUrl = "";
                Obj.MasterSKU = "";
                Obj.Rating = "";
                Obj.IsFav = "";
                Obj.IsStockAvail = "";
                Obj.StockMsg = "";
                MLDop.CatTagProdcuts.Add(Obj);             
            }
            return MLDop;
        }
        #endregion

        #region ## Registration

        /// <summary>
        /// Get State and City detains against pincode
        /// </summary>
        /// <param name="obj">[ "Action": "StateCities"]</param>
        /// <returns>State and City Details Data Output</returns>
        /// 
        [HttpPost]
        [Route("MOBRegInput")]
        public MOBRegoutput MOBRegInput(MOBRegInputIn obj)
        {
            // There is no try block here, so a data-layer error or a non-numeric Stateid, CityId
            // or OfficeId propagates out of the action to Web API.
            MOBRegoutput MOBRegoutputRes = new MOBRegoutput();
            // Only Action "StateCities" is served; other values return the empty response with
            // nothing set.
            if (obj.Action == "StateCities")
            {


                DataSet ds = SSDal.SSDal.Instance.CommonService.MOBRegInput(GetEnvironment, obj);
                // "Invalid Pincode" is reported only when the data layer returns no tables at all.
                // If table 0 exists but is empty, Msg stays unset and the city and office tables
                // are still read.
                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // Only the first row of table 0 is used. Stateid goes through its string
                        // form into Convert.ToInt32, so a DBNull or non-numeric value throws.
                        MOBRegoutputRes.Stateid = Convert.ToInt32(ds.Tables[0].Rows[0]["Stateid"].ToString());
                        MOBRegoutputRes.StateName = ds.Tables[0].Rows[0]["StateName"].ToString();
                        MOBRegoutputRes.PinId = ds.Tables[0].Rows[0]["PinId"].ToString();
                        MOBRegoutputRes.StockRDOID = ds.Tables[0].Rows[0]["StockRDOID"].ToString();
                        MOBRegoutputRes.Msg = "SUCCESS";
                    }
                    // Table 1 lists the cities for the pincode, each CityId converted to an int
                    // the same way.
                    if (ds.Tables[1].Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow item in ds.Tables[1].Rows)
                        {
                            MOBRegOfficeCity ObjMOBRegOfficeCity = new MOBRegOfficeCity();
                            ObjMOBRegOfficeCity.CityId = Convert.ToInt32(item["CityId"].ToString());
                            ObjMOBRegOfficeCity.CityName = item["CityName"].ToString();

                            MOBRegoutputRes.Citydata.Add(ObjMOBRegOfficeCity);

                        }
                    }
                    // Table 2 lists offices, with the display name read from the lowercase column
                    // "name".
                    if (ds.Tables[2].Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow item in ds.Tables[2].Rows)
                        {
                            MOBRegOfficeoutput Obj = new MOBRegOfficeoutput();
                            Obj.OfficeId = Convert.ToInt32(item["OfficeId"].ToString());
                            Obj.Name = item["name"].ToString();
                            MOBRegoutputRes.MOBRegOfficeoutput.Add(Obj);
                        }
                    }
                }
                else
                {
                    // In the failure defaults PinId is the string "0" while Stateid is the integer
                    // 0, and StockRDOID is left unset.
                    MOBRegoutputRes.Stateid = 0;
                    MOBRegoutputRes.StateName = "";
                    MOBRegoutputRes.PinId = "0";
                    MOBRegoutputRes.Msg = "Invalid Pincode";
                }



            }
            return MOBRegoutputRes;

        }


        /// <summary>
        /// Get Age and Address Proof methods 
        /// </summary>
        /// <param name="obj">[ "Action": "AgeAddressPrfs"]</param>
        /// <returns>Age and Address Proof Details Data Output</returns>
        /// 
        [HttpPost]
        [Route("MOBRegAgeAdd")]
        public MOBRegageAddoutput MOBRegAgeAdd(MOBRegInputIn obj)
        {
            // Uses the same data-layer call as MOBRegInput; the Action decides which tables come
            // back. There is no try block, so errors propagate.
            MOBRegageAddoutput MOBRegAgeAddoutputRes = new MOBRegageAddoutput();
            // Only "AgeAddressPrfs" is served; other values return empty lists.
            if (obj.Action == "AgeAddressPrfs")
            {


                DataSet ds = SSDal.SSDal.Instance.CommonService.MOBRegInput(GetEnvironment, obj);
                if (ds.Tables.Count > 0)
                {
                    // Table 0 lists address proofs, with the id taken from AddressProofId and the
                    // label from "name".
                    if (ds.Tables[0].Rows.Count > 0)
                    {

                        foreach (System.Data.DataRow item in ds.Tables[0].Rows)
                        {
                            MOBRegAddoutput Obj = new MOBRegAddoutput();
                            Obj.AddressProofId = item["AddressProofId"].ToString();
                            Obj.AddressProofName = item["name"].ToString();
                            MOBRegAgeAddoutputRes.MOBRegAddoutput.Add(Obj);
                        }
                    }
                    // Table 1 lists age proofs, but their id is also read from the AddressProofId
                    // column, so the second table must expose that column name too.
                    if (ds.Tables[1].Rows.Count > 0)
                    {
                        foreach (System.Data.DataRow item in ds.Tables[1].Rows)
                        {
                            MOBRegAgeoutput Obj = new MOBRegAgeoutput();
                            Obj.AgeProofId = item["AddressProofId"].ToString();
                            Obj.AgeProofName = item["name"].ToString();
                            MOBRegAgeAddoutputRes.MOBRegAgeoutput.Add(Obj);
                        }
                    }
                }

            }
            return MOBRegAgeAddoutputRes;

        }
        /// <summary>
        /// Dashboard methods 
        /// </summary>
        /// <param name="obj">fbono:</param>
        /// <returns>Dashboard Details Data Output</returns>
        /// 
        [HttpPost]
        [Route("MobDashboard")]
        public MobDashboardInResult MobDashboard(MobDashboardIn obj)
        {

            // Builds the dashboard for one distributor. The first row of table 0 supplies the
            // summary fields, and table 1 supplies per-page notice messages.
            MobDashboardInResult MDashboardInResultRes = new MobDashboardInResult();
            // Any exception, including a missing column or an absent table 1, sets Msg to "Error
            // occured" followed by the message. Fields read before the failure are kept.
            try
            {

                DataSet ds = SSDal.SSDal.Instance.CommonService.MobDashboard(GetEnvironment, obj);
                if (ds.Tables.Count > 0)
                {
                    // If table 0 is empty, Msg is left unset; only a result with no tables at all
                    // gets " FAILED".
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // SUCCESS is written before the fields are read, so a later failure
                        // overwrites it in the catch.
                        MDashboardInResultRes.Msg = "SUCCESS";
                        MDashboardInResultRes.Rankname = ds.Tables[0].Rows[0]["Rankname"].ToString();
                        MDashboardInResultRes.LastpurchaseCC = ds.Tables[0].Rows[0]["LastpurchaseCC"].ToString();
                        MDashboardInResultRes.InvNo = ds.Tables[0].Rows[0]["InvNo"].ToString();
                        MDashboardInResultRes.InvDate = ds.Tables[0].Rows[0]["InvDate"].ToString();
                        MDashboardInResultRes.PrevCC = ds.Tables[0].Rows[0]["PrevCC"].ToString();
                        MDashboardInResultRes.CurrCC = ds.Tables[0].Rows[0]["CurrCC"].ToString();
                        MDashboardInResultRes.totalCC = ds.Tables[0].Rows[0]["totalCC"].ToString();
                        MDashboardInResultRes.LastMonBonus = ds.Tables[0].Rows[0]["LastMonBonus"].ToString();
                        MDashboardInResultRes.TotalBonus = ds.Tables[0].Rows[0]["TotalBonus"].ToString();
                        MDashboardInResultRes.SponsorCount = ds.Tables[0].Rows[0]["SponsorCount"].ToString();
                        MDashboardInResultRes.FBOAvalBal = ds.Tables[0].Rows[0]["FBOAvalBal"].ToString();
                        MDashboardInResultRes.SaleNCPFlag = ds.Tables[0].Rows[0]["SaleNCPFlag"].ToString();
                        MDashboardInResultRes.ShopStatus = ds.Tables[0].Rows[0]["ShopStatus"].ToString();
                        MDashboardInResultRes.ShopMsg = ds.Tables[0].Rows[0]["ShopMsg"].ToString();
                        MDashboardInResultRes.MaxOrdLmt = ds.Tables[0].Rows[0]["MaxOrdLmt"].ToString();
                        MDashboardInResultRes.MaxOrdLmtMsg = ds.Tables[0].Rows[0]["MaxOrdLmtMsg"].ToString();
                        MDashboardInResultRes.MinOrdLmtPrm = ds.Tables[0].Rows[0]["MinOrdLmtPrm"].ToString();
                        MDashboardInResultRes.MinOrdLmtPrmMsg = ds.Tables[0].Rows[0]["MinOrdLmtPrmMsg"].ToString();
                        MDashboardInResultRes.MinOrdLmtSec = ds.Tables[0].Rows[0]["MinOrdLmtSec"].ToString();
                        MDashboardInResultRes.MinOrdLmtSecMsg = ds.Tables[0].Rows[0]["MinOrdLmtSecMsg"].ToString();
                        MDashboardInResultRes.KYCStatus = ds.Tables[0].Rows[0]["KYCStatus"].ToString();
                        // Convert.ToString is used here and for ProfPic; like ToString, it turns
                        // DBNull into an empty string.
                        MDashboardInResultRes.NotSts = Convert.ToString(ds.Tables[0].Rows[0]["NotSts"]);
                        // The setting is read through ToString, so if the key
                        // redirect_API_Page_url is absent from AppSettings, this throws and the
                        // catch reports the error.
                        string path = System.Configuration.ConfigurationManager.AppSettings["redirect_API_Page_url"].ToString();

                        // ProfPic is returned as stored, without any base URL prefix.
                        MDashboardInResultRes.ProfPic = (Convert.ToString(ds.Tables[0].Rows[0]["ProfPic"]));
                        MDashboardInResultRes.Orderstatus = ds.Tables[0].Rows[0]["Orderstatus"].ToString();
                        MDashboardInResultRes.Refcheckmsg = ds.Tables[0].Rows[0]["Refcheckmsg"].ToString();
                        MDashboardInResultRes.OrderNotElgMsg = ds.Tables[0].Rows[0]["OrderNotElgMsg"].ToString();
                        MDashboardInResultRes.FBOStatus = ds.Tables[0].Rows[0]["FBOStatus"].ToString();
                        MDashboardInResultRes.KYCUpload = ds.Tables[0].Rows[0]["KYCUpload"].ToString();
                        // Table 1 is read only when table 0 had rows, because it sits inside that
                        // branch.
                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            foreach (System.Data.DataRow item in ds.Tables[1].Rows)
                            {
                                string strRoute = item["Route"].ToString();
                                // PageID goes through Convert.ToInt16, so a value outside -32768
                                // to 32767 throws OverflowException and an empty value throws
                                // FormatException.
                                int PageID = Convert.ToInt16(item["PageID"].ToString());
                                // PageID picks the target field: 1 home, 2 checkout, 3 cart, 4
                                // category, 5 quick order, 6 single product. Other ids are
                                // ignored, and a repeated id lets the later row overwrite the
                                // earlier message. For example, rows (1,"A"), (3,"B"), (1,"C")
                                // leave HomePagemsg "C" and cartmsg "B".
                                if (PageID == 1)
                                {
                                    MDashboardInResultRes.HomePagemsg = item["NoticeMsg"].ToString();
                                }
                                if (PageID == 2)
                                {
                                    MDashboardInResultRes.checkoutmsg = item["NoticeMsg"].ToString();
                                }
                                if (PageID == 3)
                                {
                                    MDashboardInResultRes.cartmsg = item["NoticeMsg"].ToString();
                                }
                                if (PageID == 4)
                                {
                                    MDashboardInResultRes.categorymsg = item["NoticeMsg"].ToString();
                                }
                                if (PageID == 5)
                                {
                                    MDashboardInResultRes.QuickOrdermsg = item["NoticeMsg"].ToString();
                                }
                                if (PageID == 6)
                                {
                                    MDashboardInResultRes.productsinglemsg = item["NoticeMsg"].ToString();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The value has a leading space, " FAILED", and clients comparing the text
                    // must match it exactly.
                    MDashboardInResultRes.Msg = " FAILED";

                }

            }
            catch (Exception e)
            {
                // No space separates "Error occured" from the exception message.
                MDashboardInResultRes.Msg = "Error occured" + e.Message;


            }


            return MDashboardInResultRes;

        }
        #region B2BRegistration
        /// <summary>
        /// Register Advance FBO
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>Advance FBO Id</returns>
        /// 

        #region //B2B Mobile app
        [HttpPost]
        [Route("MobInsUpdFBO")]
        public MobInsUpdFBOOutput MobInsUpdFBO(MobInsUpdFBOIn obj)
        {
            // Registers a new FBO. An optional Base64 age-proof image is saved first, then basic
            // fields are checked and the data layer is called. On Success, a congratulation call
            // is made with details of the new FBO, sponsor and distributor taken from the returned
            // row.
            MobInsUpdFBOOutput MInsUpdFBOOutputRes = new MobInsUpdFBOOutput();
            try
            {
                #region Age proof image upload
                string GUID, strresult;
                // A null or empty AgeProof skips the upload and is normalised to an empty string
                // before the data layer sees obj.
                if (!string.IsNullOrEmpty(obj.AgeProof))
                {

                    GUID = Guid.NewGuid().ToString();

                    // Convert.FromBase64String throws FormatException on invalid input, which the
                    // catch turns into the result message.
                    byte[] byteArrayImage = Convert.FromBase64String(obj.AgeProof);

                    // holding our converted image path
                    string newImagePath = "panpr_" + GUID;

                    // Substring(0, 18) keeps the 6-character "panpr_" prefix plus the first 12
                    // characters of the GUID string: its first 8 hex digits, the first hyphen and
                    // 3 more hex digits. This gives a name such as "panpr_1a2b3c4d-5e6.jpg".
                    var strFilename = newImagePath.Substring(0, 18);
                    // obj.AgeProof is overwritten with the file name, so the data layer receives
                    // the name rather than the Base64 content.
                    obj.AgeProof = strFilename + ".jpg";
                    // upload the image to our server
                    strresult = UploadFiles(byteArrayImage, obj.AgeProof);
                    // Any upload result other than the exact string "OK" stops registration before
                    // the data layer is called, and that text is returned as result.
                    if (strresult != "OK")
                    {
                        MInsUpdFBOOutputRes.result = strresult;
                        return MInsUpdFBOOutputRes;

                    }
                }
                else
                {
                    obj.AgeProof = "";
                    strresult = null;
                }
                #endregion
                string strName = obj.Salutation + " " + obj.FirstName + " " + obj.LastName;
                string strSalutation = obj.Salutation;
                string strMotherMaidenName = obj.mothermedian;
                string strMaritalStatus = "";
                // MaritalStatus 1 maps to Single, 2 to Married, and every other value, including
                // 0, to Single.
                if (obj.MaritalStatus == 1)
                {
                    strMaritalStatus = "Single";
                }
                else if (obj.MaritalStatus == 2)
                {
                    strMaritalStatus = "Married";
                }
                else
                {
                    strMaritalStatus = "Single";
                }
                string strTotalAddress = obj.Address1 + "," + obj.Address2 + "," + obj.Address3 + "," + obj.Address4;
                string strDob = obj.DateOfBirth;
                string strAadharID = obj.AAdharCardNo;
                string strPanID = obj.PANNo;
                string strLatitude = obj.Latitude;
                string strLongitude = obj.Longitude;
                string strIpaddress = obj.IpAddress;

                // Only lengths are checked: PANNo and Mobile1 must be exactly 10 characters and
                // Email longer than 2. A null in any of them throws NullReferenceException, which
                // the catch reports as "Error occured" plus the message instead of the validation
                // text.
                if (obj.PANNo.Length == 10 && obj.Mobile1.Length == 10 && obj.Email.Length > 2)
                {
                    // obj is passed whole, with AgeProof already replaced by the file name or an
                    // empty string.
                    DataSet ds = SSDal.SSDal.Instance.CommonService.MobInsUpdFBO(GetEnvironment, obj);
                    if (ds.Tables.Count > 0)
                    {
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // result is passed through unchanged. Only the exact, case-sensitive
                            // "Success" fills FBONo and triggers the notification call.
                            MInsUpdFBOOutputRes.result = ds.Tables[0].Rows[0]["result"].ToString();
                            if (ds.Tables[0].Rows[0]["result"].ToString() == "Success")
                            {
                                MInsUpdFBOOutputRes.FBONo = ds.Tables[0].Rows[0]["FBONo"].ToString();
                                MInsUpdFBOOutputRes.PurchaseLimitFromMaster = ds.Tables[0].Rows[0]["PurchaseLimitFromMaster"].ToString();
                                #region //sponsor and Distributor Email and sms API
                                // All sponsor, distributor and address values come from the first
                                // row of table 0. A missing column throws ArgumentException after
                                // FBONo has been set, and the catch then replaces result with the
                                // error text.
                                string strFBONO = ds.Tables[0].Rows[0]["FBONo"].ToString();
                                string strSpnFullName = ds.Tables[0].Rows[0]["SponFname"].ToString() + " " + ds.Tables[0].Rows[0]["SponLname"].ToString();
                                string strSpnLName = ds.Tables[0].Rows[0]["SponLname"].ToString();
                                string strDistFullName = ds.Tables[0].Rows[0]["DistFname"].ToString() + " " + ds.Tables[0].Rows[0]["DistLname"].ToString();
                                string strDistLName = ds.Tables[0].Rows[0]["DistLname"].ToString();
                                string strStateName = ds.Tables[0].Rows[0]["Statename"].ToString();
                                string strCityName = ds.Tables[0].Rows[0]["Cityname"].ToString();
                                string strCountry = ds.Tables[0].Rows[0]["CountryName"].ToString();
                                string strMobile1 = ds.Tables[0].Rows[0]["Mobile1"].ToString();
                                string strMobile2 = ds.Tables[0].Rows[0]["Mobile2"].ToString();
                                string strPinCode = ds.Tables[0].Rows[0]["PinCode"].ToString();
                                string strEmail = ds.Tables[0].Rows[0]["Email"].ToString();
                                string strAboutCouple = ds.Tables[0].Rows[0]["FBOSpouseId"].ToString();
                                string strSponsorEmail = ds.Tables[0].Rows[0]["SponEmail"].ToString();
                                string strSponsorMobile = ds.Tables[0].Rows[0]["SponMobile"].ToString();
                                string strSponSalutation = ds.Tables[0].Rows[0]["SponSalutation"].ToString();
                                string strPostalOfficeName = ds.Tables[0].Rows[0]["PostalOfficeName"].ToString();
                                string strSponMname = ds.Tables[0].Rows[0]["SponMname"].ToString();
                                string strDistMname = ds.Tables[0].Rows[0]["DistMname"].ToString();
                                string strAddress1 = ds.Tables[0].Rows[0]["FboAddress1"].ToString();
                                string strAddress2 = ds.Tables[0].Rows[0]["FboAddress2"].ToString();
                                string strAddress3 = ds.Tables[0].Rows[0]["FboAddress3"].ToString();
                                string strAddress4 = ds.Tables[0].Rows[0]["FboAddress4"].ToString();
                                string strSponsorAdddress = ds.Tables[0].Rows[0]["SponAddress"].ToString();
                                string strSponFname = ds.Tables[0].Rows[0]["SponFname"].ToString();
                                string strDistFname = ds.Tables[0].Rows[0]["DistFname"].ToString();
                                string strMailerDispatch = ds.Tables[0].Rows[0]["MailerDispatch"].ToString();
                                // CongratulateSponsorApp receives only the first address line of
                                // the FBO. If it throws, result becomes the error text while FBONo
                                // and PurchaseLimitFromMaster from this row are kept.
                                CongratulateSponsorApp(strFBONO, strSpnFullName, strSpnLName, strDistFullName, strDistLName, strAddress1, strStateName, strCityName, strCountry, strMobile1, strMobile2, strPinCode, strEmail, strSponsorEmail);
                                #endregion
                            }
                            else
                            {
                                // For any result other than Success, FBONo is an empty string and
                                // PurchaseLimitFromMaster is left unset.
                                MInsUpdFBOOutputRes.FBONo = "";
                            }

                        }
                    }
                }
                else
                {
                    // This message is returned for any length failure, not only for empty fields.
                    MInsUpdFBOOutputRes.result = "PAN/Mobile/Email is Empty Please try again";
                }
            }
            catch (Exception Ex)
            {

                // Errors are returned in result, again with no space before the exception message.
                MInsUpdFBOOutputRes.result = "Error occured" + Ex.Message;
            }
            return MInsUpdFBOOutputRes;
        }
        #endregion
        #endregion
        #endregion
    }

}
