// Stand-in for the outside library DUC.Utilities.CryptoEngine (not served by any registry):
// only CryptoEngine.Encrypt(string, bool), which PaymentResponse.aspx.cs calls for the card token.
// AES with a random IV, the key from the appSetting CryptoEngine.Key; Base64 output.
using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace DUC.Utilities.CryptoEngine
{
    public static class CryptoEngine
    {
        /// <summary>
        /// Encrypts the text; with useHashing the key setting is hashed to an AES key, else its UTF-8 bytes are the key.
        /// </summary>
        public static string Encrypt(string toEncrypt, bool useHashing)
        {
            byte[] key = Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["CryptoEngine.Key"]);
            if (useHashing)
            {
                using (SHA256 sha = SHA256.Create())
                    key = sha.ComputeHash(key);
            }
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                byte[] plain = Encoding.UTF8.GetBytes(toEncrypt);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                byte[] result = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(result, 0);
                cipher.CopyTo(result, aes.IV.Length);
                return Convert.ToBase64String(result);
            }
        }
    }
}
