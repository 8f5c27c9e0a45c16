/*
 * Logs payment-gateway results for the shopping cart and for stockists. Each method packs the 32
 * gateway values into one JSON object with DbHelper.PGTransLogJson and runs a stored procedure
 * through DbHelper. The procedure's name comes from the calling method through CallerMemberName
 * unless it is passed in, so renaming a method changes which procedure it calls. Single-table
 * answers are mapped row by row onto PGProcessOrderResult, copying as a string each column whose
 * name matches a property. The email variant returns every result set unmapped.
 */
using System.Collections.Generic;
using System.Data;

namespace SSDal
{
    /// <summary>
    /// Both methods send the same JSON and differ in the procedure they reach, PGTransLog or
    /// PGTransLogWithEmail after their own names, and in what comes back. PGTransLog keeps only the
    /// first result set and gives an empty list when the procedure returns none.
    /// PGTransLogWithEmail keeps all result sets, so a caller that needs more than one table must
    /// use it.
    /// </summary>
    public class ShoppingCartService
    {
        /// <summary>Logs a payment request or answer and sets the order's payment status.</summary>
        public List<PGProcessOrderResult> PGTransLog(string environment, string MID, string ORDERID, string TXNID, string BANKNAME, string TXNAMOUNT, string card_name, string status_code, string PAYMENTMODE, string CURRENCY, string GATEWAYNAME, string NA, string CardNumber, string BANKTXNID, string TXNDATE, string STATUS, string discriminator, string merchant_param1, string merchant_param2, string merchant_param3, string merchant_param4, string merchant_param5, string Reserved1, string Reserved2, string RESPCODE, string RESPMSG, string PostData, string CHECKSUMHASH, string Params, string Description, string billing_email, string discount_value, string mer_amount)
            => DbHelper.ToList<PGProcessOrderResult>(DbHelper.Table(environment, DbHelper.PGTransLogJson(MID, ORDERID, TXNID, BANKNAME, TXNAMOUNT, card_name, status_code, PAYMENTMODE, CURRENCY, GATEWAYNAME, NA, CardNumber, BANKTXNID, TXNDATE, STATUS, discriminator, merchant_param1, merchant_param2, merchant_param3, merchant_param4, merchant_param5, Reserved1, Reserved2, RESPCODE, RESPMSG, PostData, CHECKSUMHASH, Params, Description, billing_email, discount_value, mer_amount)));

        /// <summary>Logs the gateway's answer and settles the order; returns its header, lines and invoices.</summary>
        public DataSet PGTransLogWithEmail(string environment, string MID, string ORDERID, string TXNID, string BANKNAME, string TXNAMOUNT, string card_name, string status_code, string PAYMENTMODE, string CURRENCY, string GATEWAYNAME, string NA, string CardNumber, string BANKTXNID, string TXNDATE, string STATUS, string discriminator, string merchant_param1, string merchant_param2, string merchant_param3, string merchant_param4, string merchant_param5, string Reserved1, string Reserved2, string RESPCODE, string RESPMSG, string PostData, string CHECKSUMHASH, string Params, string Description, string billing_email, string discount_value, string mer_amount)
            => DbHelper.Set(environment, DbHelper.PGTransLogJson(MID, ORDERID, TXNID, BANKNAME, TXNAMOUNT, card_name, status_code, PAYMENTMODE, CURRENCY, GATEWAYNAME, NA, CardNumber, BANKTXNID, TXNDATE, STATUS, discriminator, merchant_param1, merchant_param2, merchant_param3, merchant_param4, merchant_param5, Reserved1, Reserved2, RESPCODE, RESPMSG, PostData, CHECKSUMHASH, Params, Description, billing_email, discount_value, mer_amount));
    }

    /// <summary>
    /// Unlike the cart's method, this PGTransLog names its procedure explicitly, so it calls
    /// Stores_PGTransLog rather than the cart's PGTransLog despite sharing the method name. A null
    /// argument is serialised as JSON null. A property whose column is absent from the result stays
    /// unset on each row's object.
    /// </summary>
    public class StoresService
    {
        /// <summary>Logs a stockist's payment and credits the e-wallet or security deposit (procedure Stores_PGTransLog).</summary>
        public List<PGProcessOrderResult> PGTransLog(string environment, string MID, string ORDERID, string TXNID, string BANKNAME, string TXNAMOUNT, string card_name, string status_code, string PAYMENTMODE, string CURRENCY, string GATEWAYNAME, string NA, string CardNumber, string BANKTXNID, string TXNDATE, string STATUS, string discriminator, string merchant_param1, string merchant_param2, string merchant_param3, string merchant_param4, string merchant_param5, string Reserved1, string Reserved2, string RESPCODE, string RESPMSG, string PostData, string CHECKSUMHASH, string Params, string Description, string billing_email, string discount_value, string mer_amount)
            => DbHelper.ToList<PGProcessOrderResult>(DbHelper.Table(environment, DbHelper.PGTransLogJson(MID, ORDERID, TXNID, BANKNAME, TXNAMOUNT, card_name, status_code, PAYMENTMODE, CURRENCY, GATEWAYNAME, NA, CardNumber, BANKTXNID, TXNDATE, STATUS, discriminator, merchant_param1, merchant_param2, merchant_param3, merchant_param4, merchant_param5, Reserved1, Reserved2, RESPCODE, RESPMSG, PostData, CHECKSUMHASH, Params, Description, billing_email, discount_value, mer_amount), "Stores_PGTransLog"));
    }
}
