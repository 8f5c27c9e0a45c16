using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using MySqlConnector;
using Newtonsoft.Json;

namespace SSDal
{
    /// <summary>
    /// The data layer: each service method calls the MariaDB procedure of its own name (Sql/),
    /// on the connection string that the environment names, with its input as one JSON parameter.
    /// </summary>
    public class SSDal
    {
        public static readonly SSDal Instance = new SSDal();
        public CommonService CommonService { get; } = new CommonService();
        public ShoppingCartService ShoppingCartService { get; } = new ShoppingCartService();
        public StoresService StoresService { get; } = new StoresService();
    }

    public static class DbHelper
    {
        /// <summary>Calls the procedure with one JSON IN parameter and returns every result set.</summary>
        public static DataSet Execute(string environment, string procedure, string json)
        {
            DataSet ds = new DataSet();
            using (MySqlConnection con = new MySqlConnection(ConfigurationManager.ConnectionStrings[environment].ConnectionString))
            using (MySqlCommand cmd = new MySqlCommand("CALL `" + procedure + "`(@p_json)", con))
            {
                cmd.Parameters.AddWithValue("@p_json", json ?? "{}");
                new MySqlDataAdapter(cmd).Fill(ds);
            }
            return ds;
        }

        /// <summary>An EncParam's Info is the request encrypted; the procedure gets it decrypted.</summary>
        public static DataSet Set(string environment, EncParam encInfo, [CallerMemberName] string procedure = null)
        {
            return Execute(environment, procedure, AESEncrytDecry.Decrypt(encInfo.Info));
        }

        /// <summary>A typed input goes to the procedure serialised to JSON.</summary>
        public static DataSet Set(string environment, object input, [CallerMemberName] string procedure = null)
        {
            return Execute(environment, procedure, input as string ?? JsonConvert.SerializeObject(input));
        }

        public static DataTable Table(string environment, object input, [CallerMemberName] string procedure = null)
        {
            DataSet ds = input is EncParam encInfo ? Set(environment, encInfo, procedure) : Set(environment, input, procedure);
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        /// <summary>The first column of the first row, for procedures that answer one value (JSON or a message).</summary>
        public static string Scalar(string environment, object input, [CallerMemberName] string procedure = null)
        {
            DataTable dt = Table(environment, input, procedure);
            return dt.Rows.Count > 0 ? dt.Rows[0][0].ToString() : "";
        }

        /// <summary>Rows to objects, each column to the string property of its name.</summary>
        public static List<T> ToList<T>(DataTable dt) where T : new()
        {
            return dt.Rows.Cast<DataRow>().Select(dr =>
            {
                T item = new T();
                foreach (var p in typeof(T).GetProperties().Where(p => dt.Columns.Contains(p.Name)))
                    p.SetValue(item, dr[p.Name].ToString());
                return item;
            }).ToList();
        }

        /// <summary>The 32 values that the payment-gateway code hands to PGTransLog, under their names.</summary>
        public static string PGTransLogJson(string MID, string ORDERID, string TXNID, string BANKNAME, string TXNAMOUNT, string card_name, string status_code, string PAYMENTMODE, string CURRENCY, string GATEWAYNAME, string NA, string CardNumber, string BANKTXNID, string TXNDATE, string STATUS, string discriminator, string merchant_param1, string merchant_param2, string merchant_param3, string merchant_param4, string merchant_param5, string Reserved1, string Reserved2, string RESPCODE, string RESPMSG, string PostData, string CHECKSUMHASH, string Params, string Description, string billing_email, string discount_value, string mer_amount)
        {
            return JsonConvert.SerializeObject(new { MID, ORDERID, TXNID, BANKNAME, TXNAMOUNT, card_name, status_code, PAYMENTMODE, CURRENCY, GATEWAYNAME, NA, CardNumber, BANKTXNID, TXNDATE, STATUS, discriminator, merchant_param1, merchant_param2, merchant_param3, merchant_param4, merchant_param5, Reserved1, Reserved2, RESPCODE, RESPMSG, PostData, CHECKSUMHASH, Params, Description, billing_email, discount_value, mer_amount });
        }
    }
}
