/*
 * Exposes POST endpoints that each hand an encrypted request parameter, plus the current
 * GetEnvironment value, to the CommonService of the SSDal singleton. The first five actions share
 * one pattern. An empty Info gives NotFound, the service result is wrapped in Ok, and any
 * exception becomes a 500 response whose reason phrase carries the exception message.
 * MobGetShippingDetails works differently. It takes a typed input, reads a DataSet from the
 * service and copies each row of its first table into an output object, with no exception handling
 * of its own.
 */
using SSDal;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace SyneLin.Controllers
{
    public partial class CommonController : ApiController
    {
        #region OrderDetails
        /// <summary>
        /// Returns the service output for an invoice print request unchanged; the controller
        /// neither reads nor decrypts Info.
        /// </summary>
        [HttpPost]
        [Route("InvoicePrintOrder")]
        public IHttpActionResult InvoicePrintOrder(EncParam encInfo)
        {
            try
            {
                // Only null or empty Info is rejected here, so whether the payload is well formed
                // is left to the service. A null encInfo throws inside the try and ends up as a
                // 500 rather than NotFound.
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    var output = SSDal.SSDal.Instance.CommonService
                        .InvoicePrintOrder(GetEnvironment, encInfo);
                    return Ok(output);
                }
                // NotFound is reused to signal missing input, so clients cannot tell an empty
                // payload from a missing route by status code alone.
                return NotFound();
            }
            catch (Exception ex)
            {
                // Sending the exception text as ReasonPhrase puts the failure detail in the status
                // line instead of a response body.
                var resp = new HttpResponseMessage
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }
        }
        #endregion
        #region Pincodes
        /// <summary>
        /// Behaves like InvoicePrintOrder, with the same empty-input and error handling, but calls
        /// the service's GetPincodes.
        /// </summary>
        [HttpPost]
        [Route("GetPincodes")]
        public IHttpActionResult GetPincodes(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    var output = SSDal.SSDal.Instance.CommonService
                        .GetPincodes(GetEnvironment, encInfo);
                    return Ok(output);
                }
                return NotFound();
            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }
        }
        #endregion
        #region Postal Codes
        /// <summary>
        /// Behaves like GetPincodes, but forwards to GetPostalCodes.
        /// </summary>
        [HttpPost]
        [Route("GetPostalCodes")]
        public IHttpActionResult GetPostalCodes(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    var output = SSDal.SSDal.Instance.CommonService
                        .GetPostalCodes(GetEnvironment, encInfo);
                    return Ok(output);
                }
                return NotFound();
            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }
        }
        #endregion
        #region Shipping Address
        /// <summary>
        /// Behaves like the other encrypted-parameter actions, returning whatever ShippingAddress
        /// yields.
        /// </summary>
        [HttpPost]
        [Route("ShippingAddress")]
        public IHttpActionResult ShippingAddress(EncParam encInfo)
        {
            try
            {
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    var output = SSDal.SSDal.Instance.CommonService
                        .ShippingAddress(GetEnvironment, encInfo);
                    return Ok(output);
                }
                return NotFound();
            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }
        }
        #endregion
        #region Email Subscription
        /// <summary>
        /// Behaves like the other encrypted-parameter actions; the service result is typed as
        /// Result_Output here.
        /// </summary>
        [HttpPost]
        [Route("EmailSubscription")]
        public IHttpActionResult EmailSubscription(EncParam encInfo)
        {
            try
            {
                Result_Output output = new Result_Output();
                if (!string.IsNullOrEmpty(encInfo.Info))
                {
                    output = SSDal.SSDal.Instance.CommonService
                        .EmailSubscription(GetEnvironment, encInfo);
                    return Ok(output);
                }
                return NotFound();
            }
            catch (Exception ex)
            {
                var resp = new HttpResponseMessage
                {
                    StatusCode = HttpStatusCode.InternalServerError,
                    ReasonPhrase = ex.Message
                };
                return ResponseMessage(resp);
            }
        }
        #endregion


        #region MobGetShippingDetails

        /// <summary>
        /// Returns the list itself, so Web API serialises it with a 200 status. Because there is no
        /// try/catch, any service or column-lookup exception escapes to the framework's default
        /// error handling.
        /// </summary>
        [HttpPost]
        [Route("MobGetShippingDetails")]
        public List<MobGetShippingDetailsOutput> MobGetShippingDetails(MobGetShippingDetailsIn obj)
        {
            List<MobGetShippingDetailsOutput> listOutput = new List<MobGetShippingDetailsOutput>();

            var ds = SSDal.SSDal.Instance.CommonService.MobGetShippingDetails(GetEnvironment, obj);
            // With no tables, or an empty first table, the method returns an empty list rather
            // than an error. Any tables after the first are ignored.
            if (ds.Tables.Count > 0)
            {
                if (ds.Tables[0].Rows.Count > 0)
                {
                    // Rows keep the order the service returned, one output object per row, so a
                    // table of three rows yields a list of three.
                    foreach (System.Data.DataRow dr in ds.Tables[0].Rows)
                    {
                        MobGetShippingDetailsOutput cOutput = new MobGetShippingDetailsOutput();
                        // Every column is copied with ToString, so a DBNull value turns into an
                        // empty string. A column missing from the result set throws instead.
                        cOutput.ShipID = dr["ShipID"].ToString();
                        cOutput.Name = dr["Name"].ToString();
                        cOutput.Residence = dr["Residence"].ToString();
                        cOutput.MobileNo = dr["MobileNo"].ToString();
                        cOutput.StateId = dr["StateId"].ToString();
                        cOutput.StateName = dr["StateName"].ToString();
                        cOutput.CityId = dr["CityId"].ToString();
                        cOutput.CityName = dr["CityName"].ToString();
                        cOutput.PINID = dr["PINID"].ToString();
                        cOutput.Pincode = dr["Pincode"].ToString();
                        // Flags such as Checked, IsDefault and IsActive are passed on as text in
                        // whatever form the database produced, with no conversion to bool.
                        cOutput.Checked = dr["Checked"].ToString();
                        cOutput.GSTIN = dr["GSTIN"].ToString();
                        cOutput.Mobile2 = dr["Mobile2"].ToString();
                        cOutput.Email = dr["Email"].ToString();
                        cOutput.PostOfficeId = dr["PostOfficeId"].ToString();
                        cOutput.PostOffice = dr["PostOffice"].ToString();
                        cOutput.IsDefault = dr["IsDefault"].ToString();
                        cOutput.Status = dr["Status"].ToString();
                        cOutput.IsActive = dr["IsActive"].ToString(); 

                        listOutput.Add(cOutput);
                    }
                }
            }

            // The list is never null; callers get at least an empty list when the service returns
            // a DataSet.
            return listOutput;
        }
        #endregion

       
    }
}
