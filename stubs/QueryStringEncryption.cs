// Stand-in for the outside library CITRAPG.Classes.Utilities (not served by any registry):
// only QueryStringEncryption.Encrypt(string), which PaymentResponse.aspx.cs calls for the receipt URL's query.
// AES with a random IV and a key hashed from the appSetting QueryStringEncryption.Key; URL-safe Base64 output.
using System.Configuration;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace CITRAPG.Classes.Utilities
{
    public static class QueryStringEncryption
    {
        public static string Encrypt(string query)
        {
            using (SHA256 sha = SHA256.Create())
            using (Aes aes = Aes.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["QueryStringEncryption.Key"]));
                byte[] plain = Encoding.UTF8.GetBytes(query);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                byte[] result = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(result, 0);
                cipher.CopyTo(result, aes.IV.Length);
                return HttpServerUtility.UrlTokenEncode(result);
            }
        }
    }
}
