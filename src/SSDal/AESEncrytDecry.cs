/*
 * Turns text into Base64 cipher text and back with a key hashed from configuration, and reads an
 * encrypted JSON request as a typed object. Util.GetObject depends on Decrypt, which expects
 * exactly the layout that Encrypt writes.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace SSDal
{
    /// <summary>AES-256-CBC with the key from appSettings "AESKey"; the cipher text is Base64 of IV + data.</summary>
    public static class AESEncrytDecry
    {
        static byte[] Key
        {
            // The key is hashed on every read, so a changed setting takes effect at once. SHA-256
            // always yields 32 bytes, whatever the setting's length. A missing setting makes
            // GetBytes throw.
            get { using (SHA256 sha = SHA256.Create()) return sha.ComputeHash(Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["AESKey"])); }
        }

        public static string Encrypt(string plainText)
        {
            using (Aes aes = Aes.Create())
            using (MemoryStream ms = new MemoryStream())
            {
                aes.Key = Key;
                ms.Write(aes.IV, 0, aes.IV.Length);
                // Disposing this stream writes the final padded block, so ToArray has to run after
                // the using block ends.
                using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(plainText);
                    cs.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static string Decrypt(string cipherText)
        {
            byte[] data = Convert.FromBase64String(cipherText);
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key;
                // The first 16 bytes are the IV that Encrypt wrote. Input shorter than that makes
                // the count below negative, and the call throws.
                aes.IV = data.Take(16).ToArray();
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 16, data.Length - 16));
            }
        }
    }

    public static class Util
    {
        /// <summary>The request that an EncParam carries, decrypted and read as T.</summary>
        public static T GetObject<T>(EncParam encInfo)
        {
            return JsonConvert.DeserializeObject<T>(AESEncrytDecry.Decrypt(encInfo.Info));
        }
    }
}
