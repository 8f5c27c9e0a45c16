/*
 * Runs the catalogue routes end to end against the running API and the catalogue rows its test
 * database holds: launch screens, product lists, stock flags, filters, banners, favourites and
 * reviews. Tests that need per-user state (favourites, reviews, a pincode) make fresh customers
 * through AccountTests.NewCustomer, so only their own additions show up. Product, category and
 * banner expectations are shared by every test. Requests go either as plain JSON through
 * Api.PostJson or through Api.PostInfo, which first has the API's EncDecValue encrypt the request.
 * Most assertions compare ordered arrays, so any change to sort order or catalogue rows fails
 * them.
 */
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace SyneLin.Tests
{
    public class CatalogueTests
    {
        /// <summary>
        /// Expected image URLs are built by appending a file name to this prefix, matching the
        /// ImgUrl and ProductImgUrl values the API returns.
        /// </summary>
        const string ProductImages = "http://127.0.0.1:8080/FBO_Documents/ProductImages/";

        /// <summary>
        /// Projects product objects to their DisplayName in the order the API sent them, so
        /// Assert.Equal on the result checks order as well as content. A row without DisplayName
        /// yields null.
        /// </summary>
        static string[] Names(JToken list)
        {
            return list.Select(p => (string)p["DisplayName"]).ToArray();
        }

        [Fact]
        public void MobLaunchData_All_gives_new_arrivals_banners_categories_favourites_and_order_status()
        {
            // A fresh customer starts with no favourites and no orders, so MyFavorites and
            // Orderstatus below reflect only this test.
            string user = AccountTests.NewCustomer().UserNo;
            // Product 4 is favourited so that MyFavorites holds exactly one entry, which the
            // launch data must name "Aloe Lotion".
            Api.PostJson("api/Common/MobFavoritesAddandDelete", new { FBONo = user, ProductId = 4, Action = "ADD" });
            // Action "All" fills every section in one answer; the last assertion shows that other
            // actions leave NewArrivalproducts empty.
            var launch = Api.PostJson("api/Common/MobLaunchData", new { Action = "All", FBONo = user });
            Assert.Equal("Product Brochure", (string)launch["NewArrivalproducts"][0]["DisplayName"]);
            Assert.Equal(ProductImages + "brochure.jpg", (string)launch["NewArrivalproducts"][0]["ImgUrl"]);
            Assert.Equal(new[] { "http://127.0.0.1:8080/FBO_Documents/BannerImages/summer-sale.jpg", "http://127.0.0.1:8080/FBO_Documents/BannerImages/new-fiber.jpg" },
                launch["Bannerobj"].Select(b => (string)b["BannerImage"]));
            Assert.Equal(new[] { "Drinks", "Personal Care" }, launch["Categoryobj"].Select(c => (string)c["CategoryName"]));
            Assert.Equal(new[] { "Aloe Lotion" }, Names(launch["MyFavorites"]));
            // The text answer for a customer with no orders, not an empty field.
            Assert.Equal("No orders yet", (string)launch["Orderstatus"]);
            Assert.Empty(Api.PostJson("api/Common/MobLaunchData", new { Action = "Product", FBONo = user })["NewArrivalproducts"]);
        }

        [Fact]
        public void MobLaunchData_other_actions_give_best_sellers_favourites_a_product_and_a_category()
        {
            string user = AccountTests.NewCustomer().UserNo;
            // Favouriting product 3 means MobLaunchDataMyFavorites must return Forever Fiber even
            // though the request's Action is BestSellerOnly.
            Api.PostJson("api/Common/MobFavoritesAddandDelete", new { FBONo = user, ProductId = 3, Action = "ADD" });
            Assert.Equal(6, Api.PostJson("api/Common/MobLaunchDataBestseller", new { Action = "BestSellerOnly", FBONo = user })["MobLaunchDataBestseller"].Count());
            Assert.Equal(new[] { "Forever Fiber" }, Names(Api.PostJson("api/Common/MobLaunchDataMyFavorites", new { Action = "BestSellerOnly", FBONo = user })["MobLaunchDataMyFavorites"]));

            // One product's detail view: names, category, code, main image, extra images, related
            // products and its selectable attributes.
            var product = Api.PostJson("api/Common/MobLaunchoneData", new { Action = "Product", ProductId = 1, FBONo = user });
            Assert.Equal(("Aloe Vera Gel", "Drinks", "P100", ProductImages + "avg.jpg"), ((string)product["DisplayName"], (string)product["ProductCategoryName"], (string)product["Code"], (string)product["ProductImgUrl"]));
            Assert.Equal(2, product["ImageUrls"].Count());
            Assert.Equal(new[] { "Aloe Berry Nectar" }, Names(product["Relatedproductslist"]));
            // Each attribute pairs an OptionValue with IsSelect, "1" for the selected option and
            // "0" for the others.
            Assert.Equal(new[] { ("Original", "1"), ("Berry", "0") }, product["Attributes"].Select(a => ((string)a["OptionValue"], (string)a["IsSelect"])));

            // Category 2 products and tag 2 products are expected in display-name order.
            Assert.Equal(new[] { "Aloe Lotion", "Aloe Sunscreen", "Product Brochure" }, Names(Api.PostJson("api/Common/MobCatTag", new { CategoryId = 2, FBONo = user })["CatTagProdcuts"]));
            Assert.Equal(new[] { "Aloe Berry Nectar", "Aloe Vera Gel" }, Names(Api.PostJson("api/Common/MobLaunchDatacattag", new { TagId = 2 })["CatTagProdcuts"]));
            // The Json launch variant names its sections NewArrivals, Favorites and Banners
            // instead of the names MobLaunchData uses.
            var json = Api.PostJson("api/Common/MobLaunchDataJson", new { FBONo = user });
            Assert.Equal(("Product Brochure", "Forever Fiber", 2), ((string)json["NewArrivals"][0]["DisplayName"], (string)json["Favorites"][0]["DisplayName"], json["Banners"].Count()));
        }

        [Fact]
        public void Stock_flags_come_from_the_branch_that_serves_the_users_pincode()
        {
            // The second customer gets pincode 400050; the first keeps whatever pincode
            // NewCustomer gives by default. Their stock answers must differ, because each pincode
            // is served by its own branch.
            string bengaluru = AccountTests.NewCustomer().UserNo, mumbai = AccountTests.NewCustomer(new { Pincode = "400050" }).UserNo;
            var here = Api.PostJson("api/Common/MobGetProductListAll", new { FBONo = bengaluru, SearchText = "Sunscreen" })["CatTagProdcuts"].Single();
            // At the default customer's branch Sunscreen has none: AvailQty and IsStockAvail are
            // both "0" and the message says out of stock.
            Assert.Equal(("0", "0", "Out of stock"), ((string)here["AvailQty"], (string)here["IsStockAvail"], (string)here["StockMsg"]));
            var there = Api.PostJson("api/Common/MobGetProductListAll", new { FBONo = mumbai, SearchText = "Sunscreen" })["CatTagProdcuts"].Single();
            // At the branch for 400050 the same product shows 5 units in stock.
            Assert.Equal(("5", "In stock"), ((string)there["AvailQty"], (string)there["StockMsg"]));
        }

        [Fact]
        public void Product_lists_for_the_web_and_the_app()
        {
            // The web lists go through PostInfo; category 1 holds three products, in name order.
            Assert.Equal(new[] { "Aloe Berry Nectar", "Aloe Vera Gel", "Forever Fiber" }, Names(Api.PostInfo("GetProductList", new { CategoryId = 1 })));
            Assert.Equal(6, Api.PostInfo("GetBestSeller", new { }).Count());
            // Only the first two codes are checked, so more matches may follow.
            Assert.Equal(new[] { "P101", "P300" }, Api.PostInfo("GetProductsLite", new { SearchText = "Aloe" }).Take(2).Select(p => (string)p["Code"]));
            Assert.Equal("30 x 6 g", (string)Api.PostInfo("GetProductDetails", new { ProductId = 3 })[0]["Product.NETContent"]);
            Assert.Equal(new[] { "Aloe Sunscreen" }, Names(Api.PostInfo("GetRelatedProducts", new { ProductId = 4 })));
            Assert.Equal(new[] { "Aloe Lotion", "Aloe Sunscreen" }, Names(Api.PostJson("api/Common/MobGetProductListAll", new { CategoryId = 2, SubCatId = 3 })["CatTagProdcuts"]));
            // Four products match "Aloe" and two of them share the MasterSKU "AVG".
            Assert.Equal(new[] { "AVG", "LOT", "SUN", "AVG" }, Api.PostJson("api/Common/MobGetProductListPname", new { SearchText = "Aloe" })["ProductsList"].Select(p => (string)p["MasterSKU"]));
            Assert.Equal(new[] { "Forever Fiber" }, Names(Api.PostJson("api/Common/MobGetProductListAllJson", new { SearchText = "Fiber" })["Products"]));
            // An empty Info cannot be decrypted; the route answers 404 rather than an empty list.
            Assert.Equal(HttpStatusCode.NotFound, Api.Post("api/Common/GetProductList", new { Info = "" }).StatusCode);
        }

        [Fact]
        public void Filters_and_drop_downs()
        {
            // Api.Post sends a string body unchanged, so this posts an empty body; the filters do
            // not depend on request fields.
            var filters = Api.PostJson("api/Common/MobGetFiltersCategory", "");
            // Two categories, five sizes and four category/subcategory pairs.
            Assert.Equal((2, 5, 4), (filters["Category"].Count(), filters["Sizes"].Count(), filters["CategorysubCategory"].Count()));
            Assert.Equal(new[] { "Literature", "Skin Care" }, Api.PostJson("api/Common/MobGetFiltersSubCategory", new { CategoryId = "2" })["SubCategory"].Select(s => (string)s["Name"]));
            // Getfilters answers with a JSON string, which is parsed a second time to reach
            // Categories.
            Assert.Equal(2, JObject.Parse((string)Api.PostInfo("Getfilters", new { }))["Categories"].Count());
            Assert.Equal(new[] { "Aloe Drinks", "Nutrition" }, Api.PostInfo("GetCommonDropDownsFilter", new { Type = "SubCategory", CategoryId = 1 }).Select(d => (string)d["Text"]));
            Assert.Equal(3, Api.PostInfo("StpPOSGetCommonDropDowns", new { Type = "Branch" }).Count());
            Assert.Equal("Karnataka", (string)Api.PostJson("api/Common/MOBStpPOSGetCommonDropDowns", new { Type = "State" })["Dropdownoutput"][0]["Text"]);
            // An unknown drop-down type gives an empty array, not an error.
            Assert.Empty(Api.PostInfo("StpPOSGetCommonDropDowns", new { Type = "Nothing" }));
        }

        [Fact]
        public void GetBannerDisplay_shows_the_active_banners_in_order()
        {
            Assert.Equal(new[] { "summer-sale.jpg", "new-fiber.jpg" }, Api.PostInfo("GetBannerDisplay", new { }).Select(b => (string)b["BannerImage"]));
        }

        [Fact]
        public void Favourites_are_added_listed_and_deleted()
        {
            string user = AccountTests.NewCustomer().UserNo;
            Assert.Equal("Added to favourites", (string)Api.PostJson("api/Common/MobFavoritesAddandDelete", new { FBONo = user, ProductId = 2, Action = "ADD" })["Message"]);
            // The web route adds product 5 for the same user; the app listing below shows both, so
            // both routes write the same favourites.
            Api.PostInfo("SOLSANIXFavorites", new { UserNo = user, ProductId = 5, Action = "ADD" });
            var all = Api.PostJson("api/Common/MobFavoritesgetall", new { FBONo = user, Action = "LIST" })["NewArrivalproducts"];
            // Each listed product carries IsFav "1".
            Assert.Equal(new[] { ("Aloe Berry Nectar", "1"), ("Aloe Sunscreen", "1") }, all.Select(p => ((string)p["DisplayName"], (string)p["IsFav"])));
            Assert.Equal("Removed from favourites", (string)Api.PostJson("api/Common/MobFavoritesAddandDelete", new { FBONo = user, ProductId = 2, Action = "DELETE" })["Message"]);
            // Without an Action, SOLSANIXFavorites lists the favourites; only Sunscreen remains
            // after the delete.
            Assert.Equal(new[] { "Aloe Sunscreen" }, Names(Api.PostInfo("SOLSANIXFavorites", new { UserNo = user })));
            // An unknown FBO number is answered with Status "FAILED".
            Assert.Equal("FAILED", (string)Api.PostJson("api/Common/MobFavoritesAddandDelete", new { FBONo = "nobody", ProductId = 2, Action = "ADD" })["Status"]);
        }

        [Fact]
        public void Reviews_make_the_rating_that_the_lists_show()
        {
            var a = AccountTests.NewCustomer();
            var b = AccountTests.NewCustomer();
            // Two customers rate product 5 with 4 and 2.
            Assert.Equal("SUCCESS", (string)Api.PostJson("api/Common/MobSOLSANIXReview", new { FBONo = a.UserNo, ProductId = 5, Ratings = 4, Reviews = "Good", Comments = "Works" })["status"]);
            Api.PostJson("api/Common/MobSOLSANIXReview", new { FBONo = b.UserNo, ProductId = 5, Ratings = 2, Reviews = "Meh", Comments = "Sticky" });
            // A rating outside 1 to 5 is refused with this message in "result".
            Assert.Equal("Rate the product from 1 to 5", (string)Api.PostJson("api/Common/MobSOLSANIXReview", new { FBONo = b.UserNo, ProductId = 5, Ratings = 6 })["result"]);

            var reviews = Api.PostJson("api/Common/MobRatingslist", new { ProductId = 5 })["MobRatingslist"];
            Assert.Contains(reviews, r => (string)r["Reviews"] == "Meh" && (string)r["FirstName"] == "Cust");
            // The average is compared with GetProductDetails' Rating rather than a fixed number,
            // so the check holds however many other reviews product 5 carries.
            double average = (double)reviews[0]["overAllAverage"];
            Assert.Equal(average, (double)Api.PostInfo("GetProductDetails", new { ProductId = 5 })[0]["Rating"]);
            // The first ReviewId from the review details list is fed back to the by-ID lookup.
            var byId = Api.PostInfo("SOLSANIXGetReviewDetailsByID", new { ReviewId = (int)Api.PostInfo("SOLSANIXReviewDetails", new { ProductId = 5 })[0]["ReviewId"] });
            Assert.Equal(("Aloe Sunscreen", 5), ((string)byId["Table"][0]["DisplayName"], byId["Table1"].Count()));
        }
    }
}
