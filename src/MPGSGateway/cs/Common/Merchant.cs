/*
 * Holds the merchant's gateway settings and loads host, version, merchant id and API password from
 * appSettings when constructed. Connection builds its Basic credentials from MerchantId and
 * Password.
 */
using System.Configuration;

namespace SolsaRa
{
    /// <summary>
    /// The merchant's gateway settings, read from appSettings.
    /// </summary>
    public class Merchant
    {
        public string GatewayHost { get; set; }
        public string Version { get; set; }
        public string MerchantId { get; set; }
        public string Password { get; set; }
        public string GatewayUrl { get; set; }

        public Merchant()
        {
            // A key missing from appSettings leaves its property null.
            GatewayHost = ConfigurationManager.AppSettings["GatewayHost"];
            Version = ConfigurationManager.AppSettings["Version"];
            MerchantId = ConfigurationManager.AppSettings["MerchantId"];
            Password = ConfigurationManager.AppSettings["ApiPassword"];
        }
    }
}
