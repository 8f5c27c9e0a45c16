/*
 * Two Web API endpoints load a PAN-check dataset from the data layer and turn its tables into a
 * MOBPancheckOP response. MOBPancheck also checks the PAN number with an external ID-search
 * service before it fills the lists, and MOBNoPancheck skips that check. The request and response
 * for that service are AES-CBC encrypted by doEncryption and doDecryption. Both derive the key
 * from the same token the same way and exchange text shaped as "base64(cipher):base64(iv)", so one
 * can read what the other writes. getIV supplies a fresh 16-character IV for each encryption.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using SSDal;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using System.Net.Http.Headers;
using System.Data.SqlClient;
using System.Runtime.Serialization.Json;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.Drawing.Drawing2D;
using Newtonsoft.Json.Linq;
using paytm;
using System.Diagnostics;
using Newtonsoft.Json;


namespace SyneLin.Controllers
{
    public partial class CommonController : ApiController
    {
        /// <summary>
        /// The external check runs only when table 0 reports Success, and a failure in it does not
        /// stop the lookup lists from being filled afterwards.
        /// </summary>
        [HttpPost]
        [Route("MOBPancheck")]
        public MOBPancheckOP MOBPancheck(MOBPancheck obj)
        {
            MOBPancheckOP OutPut = new MOBPancheckOP();
            try
            {
                DataSet ds = SSDal.SSDal.Instance.CommonService.MOBPancheck(GetEnvironment, obj);

                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            // With several rows in table 0 the last row's value wins, because each
                            // pass overwrites result.
                            OutPut.result = dr["result"].ToString();
                        }
                    }

                    // Ordinal, case-sensitive comparison, so "success" does not enter this branch.
                    if (OutPut.result == "Success")
                    {
                        try
                        {

                            Random rnd = new Random();
                            // transID is the text form of a random double such as "0.4183...", and
                            // docType is sent as the string "2".
                            string requestJson = "{\"transID\":\"" + Convert.ToString(rnd.NextDouble()) + "\",\"docType\":\"2\",\"docNumber\":\"" + obj.PANNo + "\"}";

                            string key = "YOUR_API_KEY";

                            // The result has the shape "cipherBase64:ivBase64", and the service
                            // receives it as requestData.
                            string encrypted = doEncryption(requestJson, key);

                            // These ServicePointManager settings apply to the whole process, so
                            // later outgoing requests also get TLS 1.2 and Expect100Continue.
                            System.Net.ServicePointManager.Expect100Continue = true;
                            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

                            // If the host setting is missing, null concatenates to a relative path
                            // and WebRequest.Create throws, which lands in the inner catch.
                            var httpWebRequest = (HttpWebRequest)WebRequest.Create(System.Configuration.ConfigurationManager.AppSettings["TruthScreenHost"] + "/api/v2.2/idsearch");
                            httpWebRequest.ContentType = "application/json";
                            httpWebRequest.Method = "POST";
                            httpWebRequest.Headers.Add("username", " production@customer.example");

                            // The writer must be disposed, which closes the request stream and
                            // sends the body, before GetResponse is called.
                            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
                            {
                                string json = "{\"requestData\":\"" + encrypted + "\"}";

                                streamWriter.Write(json);
                            }
                            // A non-success HTTP status makes GetResponse throw WebException,
                            // which is handled by the inner catch below.
                            var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                            var result = "";

                            using (var streamReader1 = new StreamReader(httpResponse.GetResponseStream()))
                            {
                                result = streamReader1.ReadToEnd();
                            }
                            // The reply must carry responseData in the same "cipher:iv" form, and
                            // it is decrypted with the same token as the request.
                            dynamic responseJson = JObject.Parse(result);
                            string decrypted = doDecryption(Convert.ToString(responseJson.responseData), key);

                            dynamic panResult = JObject.Parse(decrypted); 
                            // Status "1" means a match, and msg is then an object with a Name
                            // field; for any other status msg is copied as plain text.
                            if (Convert.ToString(panResult.status) == "1")
                            {
                                OutPut.PANResp = "SUCCESS";
                                OutPut.PANname = Convert.ToString(panResult.msg.Name);
                            }
                            else
                            {

                                OutPut.PANResp = Convert.ToString(panResult.msg);
                                OutPut.PANname = "";
                                // Overwriting result means the caller no longer sees "Success"
                                // even though the lists below are still filled.
                                OutPut.result = Convert.ToString(panResult.msg);
                            }
                          

                        } 

                        catch (Exception ex)
                        {
                            // Any failure in the external step, such as a network, JSON or
                            // decryption error, ends here, and the exception text goes into
                            // result.
                            OutPut.PANResp = "Invalid PAN";
                            OutPut.PANname = "";
                            OutPut.result = ex.Message;
                        }


                        // Tables 1 to 4 are indexed directly; a dataset with fewer tables throws
                        // IndexOutOfRangeException, which the outer catch turns into an error
                        // result.
                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            foreach (DataRow dr in ds.Tables[1].Rows)
                            {
                                FboDispatch fbo = new FboDispatch();
                                fbo.Did = dr["Did"].ToString();
                                fbo.Name = dr["Name"].ToString();
                                OutPut.FboDispatchdetails.Add(fbo);
                            }
                        }

                        if (ds.Tables[2].Rows.Count > 0)
                        {
                            foreach (DataRow dr in ds.Tables[2].Rows)
                            {
                                FboSecuQuestions fbo = new FboSecuQuestions();
                                fbo.SQId = dr["SQId"].ToString();
                                fbo.Question = dr["Question"].ToString();
                                OutPut.FboSecuQuestions.Add(fbo);
                            }
                        }
                        if (ds.Tables[3].Rows.Count > 0)
                        {
                            foreach (DataRow dr in ds.Tables[3].Rows)
                            {
                                FBONationality fbo = new FBONationality();
                                fbo.Code = dr["Code"].ToString();
                                fbo.Name = dr["Name"].ToString();
                                OutPut.FBONationality.Add(fbo);
                            }
                        }
                        if (ds.Tables[4].Rows.Count > 0)
                        {
                            foreach (DataRow dr in ds.Tables[4].Rows)
                            {
                                NationalityOthers fbo = new NationalityOthers();
                                fbo.NOId = dr["NOId"].ToString();
                                fbo.Name = dr["Name"].ToString();
                                OutPut.NationalityOthers.Add(fbo);
                            }
                        }
                    }
                }
                return OutPut;
            }
            catch (Exception ex)
            {
                // No separator is added, so a "Timeout" message becomes "Error occuredTimeout".
                OutPut.result = "Error occured" + ex.Message;
                return OutPut;
            }
        }


        /// <summary>
        /// Same data call and list filling as MOBPancheck, but no external verification, so PANResp
        /// and PANname are never set here.
        /// </summary>
        [HttpPost]
        [Route("MOBNoPancheck")]
        public MOBPancheckOP MOBNoPancheck(MOBPancheck obj)
        {
            MOBPancheckOP OutPut = new MOBPancheckOP();
            try
            {
                DataSet ds = SSDal.SSDal.Instance.CommonService.MOBPancheck(GetEnvironment, obj);

                if (ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            OutPut.result = dr["result"].ToString();
                        }
                    }

                    if (OutPut.result == "Success")
                    {

                        OutPut.result = "Success";

                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            foreach (DataRow dr in ds.Tables[1].Rows)
                            {
                                FboDispatch fbo = new FboDispatch();
                                fbo.Did = dr["Did"].ToString();
                                fbo.Name = dr["Name"].ToString();
                                OutPut.FboDispatchdetails.Add(fbo);
                            }
                        }

                        if (ds.Tables[2].Rows.Count > 0)
                        {
                            foreach (DataRow dr in ds.Tables[2].Rows)
                            {
                                FboSecuQuestions fbo = new FboSecuQuestions();
                                fbo.SQId = dr["SQId"].ToString();
                                fbo.Question = dr["Question"].ToString();
                                OutPut.FboSecuQuestions.Add(fbo);
                            }
                        }
                        if (ds.Tables[3].Rows.Count > 0)
                        {
                            foreach (DataRow dr in ds.Tables[3].Rows)
                            {
                                FBONationality fbo = new FBONationality();
                                fbo.Code = dr["Code"].ToString();
                                fbo.Name = dr["Name"].ToString();
                                OutPut.FBONationality.Add(fbo);
                            }
                        }
                        if (ds.Tables[4].Rows.Count > 0)
                        {
                            foreach (DataRow dr in ds.Tables[4].Rows)
                            {
                                NationalityOthers fbo = new NationalityOthers();
                                fbo.NOId = dr["NOId"].ToString();
                                fbo.Name = dr["Name"].ToString();
                                OutPut.NationalityOthers.Add(fbo);
                            }
                        }
                    }
                }
                return OutPut;
            }
            catch (Exception ex)
            {
                OutPut.result = "Error occured" + ex.Message;
                return OutPut;
            }
        }



        /// <summary>
        /// Each character comes from a cryptographic random byte taken modulo the 16-character
        /// alphabet, and 256 divides evenly by 16, so every character is equally likely. For
        /// example, byte 37 gives index 37 % 16 = 5. The alphabet is ASCII, so the 16 characters
        /// become exactly 16 UTF-8 bytes, one AES block.
        /// </summary>
        protected static string getIV()
        {
            string chars = "1234567890!@#$%^";
            StringBuilder ivBuilder = new StringBuilder();
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                byte[] randomByte = new byte[1];
                while (ivBuilder.Length < 16)
                {
                    random.GetBytes(randomByte);
                    int index = randomByte[0] % chars.Length;
                    ivBuilder.Append(chars[index]);
                }
            }
            // This overload treats the first argument as the message and the IV as the category.
            System.Diagnostics.Debug.WriteLine("MyIV", ivBuilder.ToString());
            return ivBuilder.ToString();
        }



        /// <summary>
        /// The key is built from the SHA-512 hash of the token, turned into lowercase hex. Its
        /// first 16 hex characters are taken as UTF-8 bytes, which gives a 128-bit AES key. Because
        /// it is built from the hex text rather than the raw hash, every key byte is an ASCII digit
        /// or a letter from a to f.
        /// </summary>
        public string doEncryption(string jsonstring, string token)
        {
            string IV = getIV();
            using (Aes aes = System.Security.Cryptography.Aes.Create())
            {
                RijndaelManaged rijAlg = new RijndaelManaged();
                SHA512 hash = System.Security.Cryptography.SHA512.Create();
                byte[] hashBytes = UTF8Encoding.UTF8.GetBytes(token);
                byte[] keyByte = hash.ComputeHash(hashBytes);
                // BitConverter returns text like "AB-0C-..."; removing the dashes and lowering it
                // gives "ab0c...", 128 characters for the 64 hash bytes.
                string hex = BitConverter.ToString(keyByte).Replace("-", string.Empty).ToLower();
                string mKey = hex.Substring(0, 16);
                byte[] key = UTF8Encoding.UTF8.GetBytes(mKey);

                rijAlg.Key = key;
                byte[] IVByte = UTF8Encoding.UTF8.GetBytes(IV);
                rijAlg.IV = IVByte;
                rijAlg.Mode = CipherMode.CBC;
                // RijndaelManaged pads with PKCS7 by default, so the ciphertext length is the
                // plaintext length rounded up to the next multiple of 16, for example 40 bytes
                // becoming 48.
                ICryptoTransform encryptor = rijAlg.CreateEncryptor();
                byte[] plainByte = UTF8Encoding.UTF8.GetBytes(jsonstring);
                byte[] cipherByte = encryptor.TransformFinalBlock(plainByte, 0, plainByte.Length);
                // The IV is sent in the clear after the colon, so the receiver can rebuild the
                // decryptor without a shared IV.
                string prefix = Convert.ToBase64String(UTF8Encoding.UTF8.GetBytes(IV));
                return Convert.ToBase64String(cipherByte) + ":" + prefix;
            }
        }

        /// <summary>
        /// This reverses doEncryption and works only if the token is the one used to encrypt, since
        /// the key is derived the same way.
        /// </summary>
        public string doDecryption(string encryptedString, string token)
        {
            using (MemoryStream input = new MemoryStream())
            {
                using (var provider = new System.Security.Cryptography.RijndaelManaged())
                {
                    SHA512 hash = System.Security.Cryptography.SHA512.Create();
                    byte[] hashBytes = UTF8Encoding.UTF8.GetBytes(token);
                    byte[] keyByte = hash.ComputeHash(hashBytes);
                    string hex = BitConverter.ToString(keyByte).Replace("-", string.Empty).ToLower();
                    string mKey = hex.Substring(0, 16);
                    // The Base64 alphabet has no colon, so well-formed input splits into exactly
                    // two parts; input without a colon throws IndexOutOfRangeException on the next
                    // line.
                    string[] encryptArr = encryptedString.Split(':');
                    byte[] ivByte = Convert.FromBase64String(encryptArr[1]);
                    string encryptStr = encryptArr[0];
                    byte[] keyBytes = UTF8Encoding.UTF8.GetBytes(mKey);
                    RijndaelManaged rijAlg = new RijndaelManaged();
                    rijAlg.Key = keyBytes;
                    // The decoded IV must be 16 bytes, or setting it throws
                    // CryptographicException.
                    rijAlg.IV = ivByte;
                    rijAlg.Mode = CipherMode.CBC;
                    ICryptoTransform decryptor = rijAlg.CreateDecryptor();
                    byte[] cipherTextBytes = Convert.FromBase64String(encryptStr);
                    // A wrong key or damaged ciphertext usually fails the PKCS7 padding check here
                    // with CryptographicException rather than returning garbage.
                    byte[] plainText = decryptor.TransformFinalBlock(cipherTextBytes, 0, cipherTextBytes.Length);
                    return UTF8Encoding.UTF8.GetString(plainText);
                }
            }
        }

    }
}
