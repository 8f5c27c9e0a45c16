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
		[HttpPost]
		[Route("MobLaunchDataJson")]
		public IHttpActionResult MobLaunchDataJson(MobLaunchDataIn obj)
		{
			try
			{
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
				var resp = new HttpResponseMessage(HttpStatusCode.InternalServerError)
				{
					ReasonPhrase = ex.Message
				};
				return ResponseMessage(resp);
			}
		}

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

		[HttpPost]
		[Route("MobgetFBODetailsPwd")]
		public MobgetFBODetailsoutput MobgetFBODetailsPwd(MobgetFBODetailsIn obj)
		{
			MobgetFBODetailsoutput result = new MobgetFBODetailsoutput();
			DataTable dt = SSDal.SSDal.Instance.CommonService.MobgetFBODetailsPwd(GetEnvironment, obj);
			if (dt.Rows.Count > 0)
			{
				foreach (DataRow dr in dt.Rows)
				{
					MobgetFBODetails obj11 = new MobgetFBODetails();
					obj11.FBoId = dr["FBoId"].ToString();
					obj11.FirstName = dr["FirstName"].ToString();
					obj11.Email = dr["Email"].ToString();
					obj11.Mobile1 = dr["Mobile1"].ToString();
					obj11.Mobile2 = dr["Mobile2"].ToString();
					obj11.Address1 = dr["Address1"].ToString();
					obj11.Address2 = dr["Address2"].ToString();
					obj11.Pincode = dr["Pincode"].ToString();
					obj11.StateId = dr["StateId"].ToString();
					obj11.CountryId = dr["CountryId"].ToString();
					obj11.CityId = dr["CityId"].ToString();
					obj11.CountryName = dr["CountryName"].ToString();
					obj11.StateName = dr["StateName"].ToString();
					obj11.CityName = dr["CityName"].ToString();
					obj11.Level = dr["Level"].ToString();
					obj11.PANNo = dr["PANNo"].ToString();
					obj11.DateOfBirth = dr["DateOfBirth"].ToString();
					obj11.DateOfJoin = dr["DateOfJoin"].ToString();
					obj11.FBOAvalBal = dr["FBOAvalBal"].ToString();
					obj11.AAdharCardNo = dr["AAdharCardNo"].ToString();
					obj11.KYCStatus = dr["KYCStatus"].ToString();
					obj11.ProfPic = dr["ProfPic"].ToString();
					obj11.FullAddress = dr["FullAddress"].ToString();
					result.getFBODetails.Add(obj11);
				}

			}
			return result;
		}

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
					MobGetFBOInvList list = new MobGetFBOInvList();
					list.OrderNo = dr["OrderNo"].ToString();
					list.VoucherNo = dr["VoucherNo"].ToString();
					list.InvDate = dr["InvDate"].ToString();
					list.BranchName = dr["BranchName"].ToString();
					list.TotQty = dr["TotQty"].ToString();
					list.TotItemsCC = dr["TotItemsCC"].ToString();
					list.DeliveryCharges = dr["DeliveryCharges"].ToString();
					list.NetAmt = dr["NetAmt"].ToString();
					list.InvPriceType = dr["InvPriceType"].ToString();
					list.InvDeliveryType = dr["InvDeliveryType"].ToString();
					list.InvDeliveryStatus = dr["InvDeliveryStatus"].ToString();
					list.PaymentStatusResult = dr["PaymentStatusResult"].ToString();
					list.DeliveryPatner = dr["CourierName"].ToString();
					list.TrackNo = dr["ReferenceNo"].ToString();

					list.InvId = dr["InvId"].ToString();
					list.EncryInvId = dr["EncryInvId"].ToString();
					result.MobGetFBOInvList.Add(list);
				}

			}
			return result;
		}

		[HttpPost]
		[Route("MobCustLoginPwd")]
		public MobCustLoginResult MobCustLoginPwd(MobCustLoginIn obj)
		{
			MobCustLoginResult result = new MobCustLoginResult();
			try
			{
				DataSet dt = SSDal.SSDal.Instance.CommonService.MobCustLoginPwd(GetEnvironment, obj);
				if (dt.Tables.Count > 0)
				{
					if (dt.Tables[0].Rows.Count > 0)
					{
						if (dt.Tables[0].Rows[0]["Res"].ToString() == "SUCCESS")
						{
							result.Res = dt.Tables[0].Rows[0]["Res"].ToString();
							result.Msg = dt.Tables[0].Rows[0]["Msg"].ToString();
							result.Id = Convert.ToInt32(dt.Tables[0].Rows[0]["Id"].ToString());
							result.UserNo = dt.Tables[0].Rows[0]["UserNo"].ToString();
							result.FirstName = dt.Tables[0].Rows[0]["FirstName"].ToString();
							result.UserType = Convert.ToInt32(dt.Tables[0].Rows[0]["UserType"].ToString());
							result.Pincode = dt.Tables[0].Rows[0]["Pincode"].ToString();
							result.OTP = "";
							result.FNumber = dt.Tables[0].Rows[0]["FNumber"].ToString();
							result.MOBILEOTPExpired = Convert.ToInt32(dt.Tables[0].Rows[0]["MOBILEOTPExpired"].ToString());
							result.StockRDOID = dt.Tables[0].Rows[0]["StockRDOID"].ToString();

							if (dt.Tables[0].Rows[0]["OTP"].ToString() != "")
							{
								string MobileNo = dt.Tables[0].Rows[0]["MobileNo"].ToString();
								string msg = dt.Tables[0].Rows[0]["SMSMessage"].ToString();

								if (obj.Type == 1)
								{
									if (dt.Tables[0].Rows[0]["Email"].ToString() != "")
									{
										string FirstName = dt.Tables[0].Rows[0]["FirstName"].ToString();
										string OTP = dt.Tables[0].Rows[0]["OTP"].ToString();
										string Email = dt.Tables[0].Rows[0]["Email"].ToString();
										DynamicOTPSending(FirstName, OTP, Email);
									}
								}


								if (obj.Type == 5)
								{
									if (dt.Tables[0].Rows[0]["Email"].ToString() != "")
									{
										string FirstName = dt.Tables[0].Rows[0]["FirstName"].ToString();
										string OTP = dt.Tables[0].Rows[0]["OTP"].ToString();
										string Email = dt.Tables[0].Rows[0]["Email"].ToString();
										DynamicForgotOTPSending(FirstName, OTP, Email);
									}
								}
							}
						}
						else
						{
							result.Msg = dt.Tables[0].Rows[0]["MSG"].ToString();
							result.Res = dt.Tables[0].Rows[0]["Res"].ToString();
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
				result.Msg = "Error occured" + ex.Message;
			}
			return result;
		}
	}
}
