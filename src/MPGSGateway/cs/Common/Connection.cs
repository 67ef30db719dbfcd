using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace SolsaRa
{
    /// <summary>
    /// Sends a transaction to the payment gateway's REST API.
    /// </summary>
    public class Connection
    {
        private Merchant merchant;

        public Connection(Merchant merchant)
        {
            this.merchant = merchant;
        }

        /// <summary>
        /// Sends the JSON to merchant.GatewayUrl and returns the answer's body, also when its status is an error.
        /// </summary>
        public string SendTransaction(string json, HTTPMethods method)
        {
            using (var httpClient = new HttpClient())
            {
                string credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes("merchant." + merchant.MerchantId + ":" + merchant.Password));
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", credentials);

                var request = new HttpRequestMessage(new HttpMethod(method.ToString()), merchant.GatewayUrl);
                request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                var response = httpClient.SendAsync(request).GetAwaiter().GetResult();
                return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            }
        }
    }
}
