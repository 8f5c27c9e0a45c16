// Stand-in for Paytm's checksum utilities (the PaytmChecksum class Paytm.Checksum and the legacy
// paytm.CheckSum), which no package registry serves. Written from the callers: a signature is a
// random salt and an HMAC-SHA256, keyed with the merchant key, over the salt and the signed text
// (a JSON body, or the parameter values sorted by name and joined with "|"). Verify recomputes it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Paytm
{
    public class Checksum
    {
        public static string generateSignature(string body, string key)
        {
            byte[] salt = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create()) rng.GetBytes(salt);
            return Sign(body, key, Convert.ToBase64String(salt));
        }

        public static bool verifySignature(string body, string key, string checksum)
        {
            string salt = (checksum ?? "").Split(':')[0];
            return salt != "" && Sign(body, key, salt) == checksum;
        }

        public static bool verifySignature(Dictionary<string, string> parameters, string key, string checksum)
        {
            return verifySignature(Join(parameters), key, checksum);
        }

        public static string Join(Dictionary<string, string> parameters)
        {
            return string.Join("|", parameters.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Value ?? ""));
        }

        static string Sign(string text, string key, string salt)
        {
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key ?? "")))
                return salt + ":" + Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(salt + "|" + text)));
        }
    }
}

namespace paytm
{
    public class CheckSum
    {
        public static string generateCheckSum(string masterKey, Dictionary<string, string> parameters)
        {
            return Paytm.Checksum.generateSignature(Paytm.Checksum.Join(parameters), masterKey);
        }

        public static bool verifyCheckSum(string masterKey, Dictionary<string, string> parameters, string checksum)
        {
            return Paytm.Checksum.verifySignature(parameters, masterKey, checksum);
        }
    }
}
