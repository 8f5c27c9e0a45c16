/*
 * Exposes POST endpoints for mobile clients that pass each request, together with GetEnvironment,
 * to SSDal's CommonService and shape what it returns. The two Json endpoints parse the returned
 * string into a JObject and answer 200. A null body gets 404, and any exception gets 500. The
 * three Pwd list endpoints copy DataTable rows, column by column, into output objects as strings.
 * The login endpoint reads the first row of the first table in a DataSet, fills the result on
 * "SUCCESS", and may email an OTP depending on the request Type.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using SSDal;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Net.Mime;

namespace SyneLin.Controllers
{
	public partial class CommonController : ApiController
	{
		/// <summary>
		/// JObject.Parse needs the service's string to be a JSON object. An array, an empty string
		/// or malformed text throws, which the catch turns into a 500.
		/// </summary>
		[HttpPost]
		[Route("MobLaunchDataJson")]
		public IHttpActionResult MobLaunchDataJson(MobLaunchDataIn obj)
		{
			try
			{
				// A missing or unbindable body arrives as null and is answered with 404 rather
				// than 400.
				if (obj != null)
				{
					string jsonin = SSDal.SSDal.Instance.CommonService.MobLaunchDataJson(GetEnvironment, obj);
					var jout = JObject.Parse(jsonin);
					return Ok(jout);
				}
				return NotFound();
			}
			catch (Exception ex)
			{
				// The exception text travels back as the HTTP reason phrase, and the response has
				// no body.
				var resp = new HttpResponseMessage(HttpStatusCode.InternalServerError)
				{
					ReasonPhrase = ex.Message
				};
				return ResponseMessage(resp);
			}
		}

		/// <summary>
		/// Follows the same pass-through pattern as MobLaunchDataJson, with the same 404 and 500
		/// handling.
		/// </summary>
		[HttpPost]
		[Route("MobGetProductListAllJson")]
		public IHttpActionResult MobGetProductListAllJson(MobGetProductListAll obj)
		{
			try
			{
				if (obj != null)
				{
					string jsonin = SSDal.SSDal.Instance.CommonService.MobGetProductListAllJson(GetEnvironment, obj);
					var jout = JObject.Parse(jsonin);
					return Ok(jout);
				}
				return NotFound();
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
		/// This method has no try/catch, unlike the Json endpoints. A data-layer exception or a
		/// missing column escapes to Web API's default error handling instead of producing a shaped
		/// result.
		/// </summary>
		[HttpPost]
		[Route("MobgetFBODetailsPwd")]
		public MobgetFBODetailsoutput MobgetFBODetailsPwd(MobgetFBODetailsIn obj)
		{
			MobgetFBODetailsoutput result = new MobgetFBODetailsoutput();
			DataTable dt = SSDal.SSDal.Instance.CommonService.MobgetFBODetailsPwd(GetEnvironment, obj);
			// If the table has no rows, the result comes back with no detail entries rather than
			// as an error.
			if (dt.Rows.Count > 0)
			{
				foreach (DataRow dr in dt.Rows)
				{
					MobgetFBODetails fboDetails = new MobgetFBODetails();
					// The indexer throws if the column is absent. A database NULL (DBNull)
					// converts to an empty string through ToString, so callers get "" rather than
					// null.
					fboDetails.FBoId = dr["FBoId"].ToString();
					fboDetails.FirstName = dr["FirstName"].ToString();
					fboDetails.Email = dr["Email"].ToString();
					fboDetails.Mobile1 = dr["Mobile1"].ToString();
					fboDetails.Mobile2 = dr["Mobile2"].ToString();
					fboDetails.Address1 = dr["Address1"].ToString();
					fboDetails.Address2 = dr["Address2"].ToString();
					fboDetails.Pincode = dr["Pincode"].ToString();
					fboDetails.StateId = dr["StateId"].ToString();
					fboDetails.CountryId = dr["CountryId"].ToString();
					fboDetails.CityId = dr["CityId"].ToString();
					fboDetails.CountryName = dr["CountryName"].ToString();
					fboDetails.StateName = dr["StateName"].ToString();
					fboDetails.CityName = dr["CityName"].ToString();
					fboDetails.Level = dr["Level"].ToString();
					fboDetails.PANNo = dr["PANNo"].ToString();
					fboDetails.DateOfBirth = dr["DateOfBirth"].ToString();
					fboDetails.DateOfJoin = dr["DateOfJoin"].ToString();
					fboDetails.FBOAvalBal = dr["FBOAvalBal"].ToString();
					fboDetails.AAdharCardNo = dr["AAdharCardNo"].ToString();
					fboDetails.KYCStatus = dr["KYCStatus"].ToString();
					fboDetails.ProfPic = dr["ProfPic"].ToString();
					fboDetails.FullAddress = dr["FullAddress"].ToString();
					result.getFBODetails.Add(fboDetails);
				}

			}
			return result;
		}

		/// <summary>
		/// Each row becomes one list element. No rows gives an empty list, and missing columns
		/// throw, because nothing is caught here.
		/// </summary>
		[HttpPost]
		[Route("MobGetShippingDetailsPwd")]
		public List<MobGetShippingDetailsOutput> MobGetShippingDetailsPwd(MobGetShippingDetailsIn obj)
		{
			List<MobGetShippingDetailsOutput> result = new List<MobGetShippingDetailsOutput>();
			DataTable dt = SSDal.SSDal.Instance.CommonService.MobGetShippingDetailsPwd(GetEnvironment, obj);
			if (dt.Rows.Count > 0)
			{
				foreach (DataRow dr in dt.Rows)
				{
					result.Add(new MobGetShippingDetailsOutput
					{
						ShipID = dr["ShipID"].ToString(),
						Name = dr["Name"].ToString(),
						Residence = dr["Residence"].ToString(),
						MobileNo = dr["MobileNo"].ToString(),
						StateId = dr["StateId"].ToString(),
						StateName = dr["StateName"].ToString(),
						CityId = dr["CityId"].ToString(),
						CityName = dr["CityName"].ToString(),
						PINID = dr["PINID"].ToString(),
						Pincode = dr["Pincode"].ToString(),
						Checked = dr["Checked"].ToString(),
						GSTIN = dr["GSTIN"].ToString(),
						Mobile2 = dr["Mobile2"].ToString(),
						Email = dr["Email"].ToString(),
						PostOfficeId = dr["PostOfficeId"].ToString(),
						PostOffice = dr["PostOffice"].ToString(),
						IsDefault = dr["IsDefault"].ToString(),
						Status = dr["Status"].ToString(),
						IsActive = dr["IsActive"].ToString()
					});
				}

			}
			return result;
		}

		/// <summary>
		/// Builds one invoice entry per row. The returned object's list stays empty when the data
		/// layer returns no rows.
		/// </summary>
		[HttpPost]
		[Route("MobGetFBOInvListPwd")]
		public MobGetFBOInvList_output MobGetFBOInvListPwd(MobGetFBOInvList_inputs obj)
		{

			MobGetFBOInvList_output result = new MobGetFBOInvList_output();
			DataTable dt = SSDal.SSDal.Instance.CommonService.MobGetFBOInvListPwd(GetEnvironment, obj);
			if (dt.Rows.Count > 0)
			{
				foreach (DataRow dr in dt.Rows)
				{
					MobGetFBOInvList invoice = new MobGetFBOInvList();
					invoice.OrderNo = dr["OrderNo"].ToString();
					invoice.VoucherNo = dr["VoucherNo"].ToString();
					invoice.InvDate = dr["InvDate"].ToString();
					invoice.BranchName = dr["BranchName"].ToString();
					invoice.TotQty = dr["TotQty"].ToString();
					invoice.TotItemsCC = dr["TotItemsCC"].ToString();
					invoice.DeliveryCharges = dr["DeliveryCharges"].ToString();
					invoice.NetAmt = dr["NetAmt"].ToString();
					invoice.InvPriceType = dr["InvPriceType"].ToString();
					invoice.InvDeliveryType = dr["InvDeliveryType"].ToString();
					invoice.InvDeliveryStatus = dr["InvDeliveryStatus"].ToString();
					invoice.PaymentStatusResult = dr["PaymentStatusResult"].ToString();
					// The output property names differ from the columns here: DeliveryPatner comes
					// from CourierName, and TrackNo comes from ReferenceNo.
					invoice.DeliveryPatner = dr["CourierName"].ToString();
					invoice.TrackNo = dr["ReferenceNo"].ToString();

					invoice.InvId = dr["InvId"].ToString();
					invoice.EncryInvId = dr["EncryInvId"].ToString();
					result.MobGetFBOInvList.Add(invoice);
				}

			}
			return result;
		}

		[HttpPost]
		[Route("MobCustLoginPwd")]
		public MobCustLoginResult MobCustLoginPwd(MobCustLoginIn obj)
		{
			// The result is filled in place, so if an exception occurs partway, the fields already
			// set remain alongside the catch's FAILED values.
			MobCustLoginResult result = new MobCustLoginResult();
			try
			{
				DataSet ds = SSDal.SSDal.Instance.CommonService.MobCustLoginPwd(GetEnvironment, obj);
				// Both guards, no tables or no rows in the first table, give Res "FAILED" with Msg
				// "No Data Found".
				if (ds.Tables.Count > 0)
				{
					if (ds.Tables[0].Rows.Count > 0)
					{
						// The comparison is exact and case-sensitive, so "Success" falls to the
						// else branch and is passed through as the service's own Res and Msg.
						if (ds.Tables[0].Rows[0]["Res"].ToString() == "SUCCESS")
						{
							result.Res = ds.Tables[0].Rows[0]["Res"].ToString();
							result.Msg = ds.Tables[0].Rows[0]["Msg"].ToString();
							// The column value is converted to text, then parsed: "12" becomes 12.
							// An empty or non-numeric value (a NULL becomes "") throws
							// FormatException, which the outer catch reports as FAILED.
							result.Id = Convert.ToInt32(ds.Tables[0].Rows[0]["Id"].ToString());
							result.UserNo = ds.Tables[0].Rows[0]["UserNo"].ToString();
							result.FirstName = ds.Tables[0].Rows[0]["FirstName"].ToString();
							result.UserType = Convert.ToInt32(ds.Tables[0].Rows[0]["UserType"].ToString());
							result.Pincode = ds.Tables[0].Rows[0]["Pincode"].ToString();
							// OTP is always blanked in the response. The row's OTP value is used
							// only for the email below.
							result.OTP = "";
							result.FNumber = ds.Tables[0].Rows[0]["FNumber"].ToString();
							result.MOBILEOTPExpired = Convert.ToInt32(ds.Tables[0].Rows[0]["MOBILEOTPExpired"].ToString());
							result.StockRDOID = ds.Tables[0].Rows[0]["StockRDOID"].ToString();

							// A non-empty OTP column triggers sending. Type 1 uses
							// DynamicOTPSending, Type 5 uses DynamicForgotOTPSending, and any
							// other Type sends nothing.
							if (ds.Tables[0].Rows[0]["OTP"].ToString() != "")
							{
								string MobileNo = ds.Tables[0].Rows[0]["MobileNo"].ToString();
								string msg = ds.Tables[0].Rows[0]["SMSMessage"].ToString();

								if (obj.Type == 1)
								{
									// An email goes out only when the row has a non-empty Email
									// value.
									if (ds.Tables[0].Rows[0]["Email"].ToString() != "")
									{
										string FirstName = ds.Tables[0].Rows[0]["FirstName"].ToString();
										string OTP = ds.Tables[0].Rows[0]["OTP"].ToString();
										string Email = ds.Tables[0].Rows[0]["Email"].ToString();
										DynamicOTPSending(FirstName, OTP, Email);
									}
								}


								if (obj.Type == 5)
								{
									if (ds.Tables[0].Rows[0]["Email"].ToString() != "")
									{
										string FirstName = ds.Tables[0].Rows[0]["FirstName"].ToString();
										string OTP = ds.Tables[0].Rows[0]["OTP"].ToString();
										string Email = ds.Tables[0].Rows[0]["Email"].ToString();
										DynamicForgotOTPSending(FirstName, OTP, Email);
									}
								}
							}
						}
						else
						{
							// The column is read as "MSG" here but as "Msg" above.
							// DataColumnCollection lookups by name ignore case, so both resolve to
							// the same column.
							result.Msg = ds.Tables[0].Rows[0]["MSG"].ToString();
							result.Res = ds.Tables[0].Rows[0]["Res"].ToString();
							result.OTP = "";
						}
					}
					else
					{
						result.Res = "FAILED";
						result.Msg = "No Data Found";
					}
				}
				else
				{
					result.Res = "FAILED";
					result.Msg = "No Data Found";
				}

			}

			catch (Exception ex)
			{
				result.Res = "FAILED";
				// The exception message is appended directly after "Error occured", with no
				// separator.
				result.Msg = "Error occured" + ex.Message;
			}
			return result;
		}
	}
}
