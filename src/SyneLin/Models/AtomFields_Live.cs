/*
 * Supplies fixed live settings for a payment gateway: site root, payment and status endpoints, web
 * and mobile return addresses, merchant credentials, a product id, and separate request and
 * response hash keys. Each member is a get-only property returning a constant, so all instances
 * hold the same values.
 */
using System.Web;

namespace SyneLin.Models
{
    public class AtomFields_Live
    {
     
        public string RootURL { get { return "https://uat.shop.example/"; } }
        public string ATOM_BASE_URL { get { return "https://payment.atomtech.in/paynetz/epi/fts"; } }
        public string ATOM_STATUS_URL { get { return "https://payment.atomtech.in/paynetz/vfts"; } }

        /// <summary>
        /// The gateway sends web payment results back to this address.
        /// </summary>
        public string ru { get { return "https://shop.example/StoreApi/api/PaymentGateway/ReturnResponseAtom"; } }

        /// <summary>
        /// Mobile payment results return here instead of to ru.
        /// </summary>
        public string Mobru { get { return "https://shop.example/StoreApi/api/PaymentGateway/MobReturnResponseAtom"; } }

        public string login { get { return "YOUR_ATOM_LIVE_LOGIN"; } }

        public string password { get { return "YOUR_ATOM_LIVE_PASSWORD"; } }

        public string custacc { get { return "YOUR_ATOM_LIVE_CUSTOMER_ACCOUNT"; } }

        public string productid { get { return "TRADING"; }  }


        /// <summary>
        /// Used with outgoing payment requests; responses use RespHashKey.
        /// </summary>
        public string ReqHashKey { get { return "YOUR_ATOM_LIVE_REQUEST_HASH_KEY"; } }

        public string RespHashKey { get { return "YOUR_ATOM_LIVE_RESPONSE_HASH_KEY"; } }
    }
}
