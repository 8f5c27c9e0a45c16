/*
 * Mirrors the live gateway settings with the same property names, but points at staging hosts and
 * the gateway's test endpoints. Code can switch environments by using one class or the other
 * without renaming any field. Like the live class, each value is a constant returned from a
 * get-only property.
 */
using System.Web;

namespace SyneLin.Models
{
    public class AtomFields_Staging
    {

        public string RootURL { get { return "https://staging.shop.example/"; } }

        public string login { get { return "YOUR_ATOM_STAGING_LOGIN"; } }

        public string password { get { return "YOUR_ATOM_STAGING_PASSWORD"; } }

        public string custacc { get { return "YOUR_ATOM_STAGING_CUSTOMER_ACCOUNT"; } }

        /// <summary>
        /// This differs from the live product id, so requests built from each class carry different
        /// products.
        /// </summary>
        public string productid { get { return "NSE"; } }

        // Testing url for staging Parameters          //
        public string ru { get { return "https://staging.shop.example/StoreApi/api/PaymentGateway/ReturnResponseAtom"; } }

        /// <summary>
        /// Mobile return address on the staging host, paired with ru above.
        /// </summary>
        public string Mobru { get { return "https://staging.shop.example/StoreApi/api/PaymentGateway/MobReturnResponseAtom"; } }
        /// <summary>
        /// Request and response keys are separate, as in the live settings.
        /// </summary>
        public string ReqHashKey { get { return "YOUR_ATOM_STAGING_REQUEST_HASH_KEY"; } }

        public string RespHashKey { get { return "YOUR_ATOM_STAGING_RESPONSE_HASH_KEY"; } }



        
       // TESTING STAGING URLS
        public string ATOM_BASE_URL { get { return "https://paynetzuat.atomtech.in/paynetz/epi/fts"; } }

        /// <summary>
        /// Transaction status is queried here instead of at the payment endpoint.
        /// </summary>
        public string ATOM_STATUS_URL { get { return "https://paynetzuat.atomtech.in/paynetz/vfts"; } }

    }
}
