/*
 * Synchronous HTTP helpers that post JSON request objects to configured endpoints and unwrap the
 * Data field of a ResponsResult envelope. Most methods target the service whose base URL is cached
 * in MPGSAPIURL and send fixed BRALENEXKey and DeviceToken headers. When the status is not a
 * success they return a preset fallback: false, an empty list or an empty contact. The two
 * CRM-style methods read their own settings on each call, log each outcome through Logger and
 * swallow exceptions, while the MPGS methods let exceptions reach the caller. Each call creates
 * and disposes its own HttpClient and blocks until the reply arrives.
 */
using SolsaRa.DTO_s;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Text;
using System.Web.Script.Serialization;

using System.Net.Http;
using System.Net.Http.Headers;
using System.Net;

namespace SolsaRa.ConsumeWebAPI
{
    public class PaymentGateway
    {
        /// <summary>
        /// Read once when the type is initialized. The paths below are appended with no separator,
        /// so the setting must end with a slash. If the key is absent, ToString on null fails in
        /// the static initializer, and methods that use this field then throw
        /// TypeInitializationException.
        /// </summary>
        private static string MPGSAPIURL = ConfigurationManager.AppSettings["MPGSAPIURL"].ToString();
        /// <summary>
        /// Serializes the DTO with Newtonsoft, posts it to api/MPGS/AddPrePayment2 and returns the
        /// reply's Data flag, or false for a non-success status. Sending and reading block on
        /// .Result, and exceptions from connecting, sending or parsing are not caught.
        /// </summary>
        public static Boolean AddPrePayment2(PrepaymentDTO2 requestDTO)
        {
            Boolean Result = false;
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                httpClient.DefaultRequestHeaders.Add("BRALENEXKey", "YOUR_API_KEY");
                httpClient.DefaultRequestHeaders.Add("DeviceToken", "YOUR_DEVICE_TOKEN");
                var obj = JsonConvert.SerializeObject(requestDTO);

                var contentData = new StringContent(obj, System.Text.Encoding.UTF8, "application/json");
                // A base URL ending in '/' plus "api/MPGS/AddPrePayment2" forms the full endpoint;
                // without the trailing slash the path segments run together.
                var response = httpClient.PostAsync(MPGSAPIURL + "api/MPGS/AddPrePayment2", contentData).Result;

                if (response.IsSuccessStatusCode)
                {
                    var responseString = response.Content.ReadAsStringAsync().Result;
                    var _jSearializer = new JavaScriptSerializer();
                    // The reply is parsed with JavaScriptSerializer, although the request was
                    // written with Newtonsoft. MessageCode and MessageText are ignored, so a Data
                    // of false and a failed status both come back as false.
                    Result = (_jSearializer.Deserialize<ResponsResult<Boolean>>(responseString)).Data;
                }
            }
            return Result;
        }




        /// <summary>
        /// Same request pattern as AddPrePayment2, posting the status DTO to
        /// api/MPGS/Update3DSCheckStatus. A false result means either a non-success status or a
        /// false Data.
        /// </summary>
        public static Boolean Update3DSCheckStatus(PrepaymentStatusDTO2 requestDTO)
        {
            Boolean Result = false;
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                httpClient.DefaultRequestHeaders.Add("BRALENEXKey", "YOUR_API_KEY");
                httpClient.DefaultRequestHeaders.Add("DeviceToken", "YOUR_DEVICE_TOKEN");
                var obj = JsonConvert.SerializeObject(requestDTO);

                var contentData = new StringContent(obj, System.Text.Encoding.UTF8, "application/json");
                var response = httpClient.PostAsync(MPGSAPIURL + "api/MPGS/Update3DSCheckStatus", contentData).Result;

                if (response.IsSuccessStatusCode)
                {
                    var responseString = response.Content.ReadAsStringAsync().Result;
                    var _jSearializer = new JavaScriptSerializer();
                    Result = (_jSearializer.Deserialize<ResponsResult<Boolean>>(responseString)).Data;
                }
            }
            return Result;
        }




        /// <summary>
        /// Same pattern again for api/MPGS/UpdateProcessACSStatus, taking the same DTO type as
        /// Update3DSCheckStatus.
        /// </summary>
        public static Boolean UpdateProcessACSStatus(PrepaymentStatusDTO2 requestDTO)
        {
            Boolean Result = false;
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                httpClient.DefaultRequestHeaders.Add("BRALENEXKey", "YOUR_API_KEY");
                httpClient.DefaultRequestHeaders.Add("DeviceToken", "YOUR_DEVICE_TOKEN");
                var obj = JsonConvert.SerializeObject(requestDTO);

                var contentData = new StringContent(obj, System.Text.Encoding.UTF8, "application/json");
                var response = httpClient.PostAsync(MPGSAPIURL + "api/MPGS/UpdateProcessACSStatus", contentData).Result;

                if (response.IsSuccessStatusCode)
                {
                    var responseString = response.Content.ReadAsStringAsync().Result;
                    var _jSearializer = new JavaScriptSerializer();
                    Result = (_jSearializer.Deserialize<ResponsResult<Boolean>>(responseString)).Data;
                }
            }
            return Result;
        }




        /// <summary>
        /// Same pattern for api/MPGS/AddPayment2, posting a payment log DTO and returning its Data
        /// flag.
        /// </summary>
        public static Boolean AddPayment2(PaymentLogDTO2 requestDTO)
        {
            Boolean Result = false;
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                httpClient.DefaultRequestHeaders.Add("BRALENEXKey", "YOUR_API_KEY");
                httpClient.DefaultRequestHeaders.Add("DeviceToken", "YOUR_DEVICE_TOKEN");
                var obj = JsonConvert.SerializeObject(requestDTO);

                var contentData = new StringContent(obj, System.Text.Encoding.UTF8, "application/json");
                var response = httpClient.PostAsync(MPGSAPIURL + "api/MPGS/AddPayment2", contentData).Result;

                if (response.IsSuccessStatusCode)
                {
                    var responseString = response.Content.ReadAsStringAsync().Result;
                    var _jSearializer = new JavaScriptSerializer();
                    Result = (_jSearializer.Deserialize<ResponsResult<Boolean>>(responseString)).Data;
                }
            }
            return Result;
        }

        /// <summary>
        /// Sends an invoice status update to the CRM endpoint.
        /// Failures are logged, not thrown.
        /// </summary>
        public static void UpdateCrmInvoiceStatus(string invoiceNumber, string corrId, int stateCode, int statusCode)
        {
            // Only the numeric status is logged. A 4xx or 5xx reply is not treated as a failure
            // and the body is never read, so the caller cannot tell whether the update took
            // effect.
            try
            {
                var url = ConfigurationManager.AppSettings["CRM.UpdateInvoiceStatus.Url"];
                var apikey = ConfigurationManager.AppSettings["CRM.UpdateInvoiceStatus.ApiKey"];

                using (var httpClient = new HttpClient())
                {
                    // Authenticates with the Api_Key header from settings, not the
                    // BRALENEXKey/DeviceToken pair the other methods send.
                    httpClient.DefaultRequestHeaders.Add("accept", "*/*");
                    httpClient.DefaultRequestHeaders.Add("Api_Key", apikey);

                    // Newtonsoft writes these property names as they stand, e.g.
                    // {"Invoice_Number":"INV-1","StateCode":1,"StatusCode":2}.
                    var payload = new
                    {
                        Invoice_Number = invoiceNumber,
                        StateCode = stateCode,
                        StatusCode = statusCode
                    };

                    var json = JsonConvert.SerializeObject(payload);
                    var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");

                    var response = httpClient.PostAsync(url, content).GetAwaiter().GetResult();
                    Logger.WriteLog("\nMethod : UpdateCrmInvoiceStatus --> HTTP "
                        + ((int)response.StatusCode).ToString()
                        + " InvoiceNo=" + invoiceNumber);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("\nMethod : UpdateCrmInvoiceStatus --> Failed: " + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Generic POST to the eService API that returns the envelope's Data, or default(T) on
        /// every failure path: an empty base URL, a non-success status, a body that parses to null,
        /// or any exception. Each path is logged. Reference-type callers therefore get null and
        /// cannot tell a failure from a null Data.
        /// </summary>
        private static T PostToCrmApi<T>(string action, object payload)
        {
            try
            {
                // The ?? turns a missing key into an empty string, so the whitespace check below
                // covers both cases.
                var baseUrl = ConfigurationManager.AppSettings["eServiceAPIUrl"] ?? string.Empty;
                var bralenexKey = ConfigurationManager.AppSettings["eServiceAPIBralenexKey"];

                if (string.IsNullOrWhiteSpace(baseUrl))
                {
                    Logger.WriteLog("\nMethod : PostToCrmApi --> action=" + action + " - eServiceAPIUrl is empty, skipping CRM call");
                    return default(T);
                }

                using (var httpClient = new HttpClient())
                {
                    httpClient.DefaultRequestHeaders.Add("BRALENEXKey", bralenexKey);
                    // Trimming both sides leaves exactly one slash: base "x/" with action
                    // "/UpdateInvoiceRecieptURL" becomes "x/UpdateInvoiceRecieptURL".
                    var url = $"{baseUrl.TrimEnd('/')}/{action.TrimStart('/')}";
                    // A null payload is sent as an empty JSON object "{}" rather than "null".
                    var json = JsonConvert.SerializeObject(payload ?? new { });
                    var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
                    var response = httpClient.PostAsync(url, content).GetAwaiter().GetResult();
                    // The body is read before the status check so that error replies are logged
                    // with their content too.
                    var responseString = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();

                    Logger.WriteLog("\nMethod : PostToCrmApi --> action=" + action
                        + " HTTP " + ((int)response.StatusCode).ToString()
                        + " Response=" + responseString);

                    if (!response.IsSuccessStatusCode)
                        return default(T);

                    // Unlike the MPGS methods, this uses Newtonsoft. An empty or "null" body gives
                    // a null envelope, which is mapped to default(T) instead of throwing.
                    var result = JsonConvert.DeserializeObject<ResponsResult<T>>(responseString);
                    return result == null ? default(T) : result.Data;
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("\nMethod : PostToCrmApi --> action=" + action + " Failed: " + ex.Message + ex.StackTrace);
                return default(T);
            }
        }

        /// <summary>
        /// Returns the string Data from the UpdateInvoiceRecieptURL action. PostToCrmApi already
        /// catches its own failures and returns default, so these arrive here as null. This catch
        /// turns only exceptions that escape the helper into an empty string.
        /// </summary>
        public static string UpdateInvoiceRecieptURL(string invoiceNo, string receiptUrl)
        {
            try
            {
                var result = PostToCrmApi<string>("UpdateInvoiceRecieptURL", new { InvoiceNo = invoiceNo, ReceiptUrl = receiptUrl });
                return result;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Posts the contact DTO to api/CustomRelease/GetCustomDetails. A non-success status
        /// returns the empty list created below, while a success reply with no Data returns null,
        /// so callers may see either.
        /// </summary>
        public static List<RequestDetails> getCustomRequestDetails(ContactDTO requestDTO)
        {
            List<RequestDetails> Result = new List<RequestDetails>();
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                httpClient.DefaultRequestHeaders.Add("BRALENEXKey", "YOUR_API_KEY");
                httpClient.DefaultRequestHeaders.Add("DeviceToken", "YOUR_DEVICE_TOKEN");
                var obj = JsonConvert.SerializeObject(requestDTO);

                var contentData = new StringContent(obj, System.Text.Encoding.UTF8, "application/json");
                var response = httpClient.PostAsync(MPGSAPIURL + "api/CustomRelease/GetCustomDetails", contentData).Result;

                if (response.IsSuccessStatusCode)
                {
                    var responseString = response.Content.ReadAsStringAsync().Result;
                    var _jSearializer = new JavaScriptSerializer();
                    Result = (_jSearializer.Deserialize<ResponsResult<List<RequestDetails>>>(responseString)).Data;
                }
            }
            return Result;
        }

        public static PaymentContactDTO GetContact(ContactDTO requestDTO)
        {
            PaymentContactDTO Result = new PaymentContactDTO();
            // ServicePointManager settings are process-wide. This assignment replaces the protocol
            // flags with TLS 1.2 alone and enables Expect100Continue for every later connection in
            // the process, including those made by this class's other methods.
            ServicePointManager.Expect100Continue = true;
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Accept.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                httpClient.DefaultRequestHeaders.Add("BRALENEXKey", "YOUR_API_KEY");
                httpClient.DefaultRequestHeaders.Add("DeviceToken", "YOUR_DEVICE_TOKEN");
                var obj = JsonConvert.SerializeObject(requestDTO);

                var contentData = new StringContent(obj, System.Text.Encoding.UTF8, "application/json");
                var response = httpClient.PostAsync(MPGSAPIURL + "api/Registration/GetContactByID", contentData).Result;

                if (response.IsSuccessStatusCode)
                {
                    var responseString = response.Content.ReadAsStringAsync().Result;
                    var _jSearializer = new JavaScriptSerializer();
                    // As in getCustomRequestDetails, a failed status returns the empty
                    // PaymentContactDTO created above, while a success reply with no Data returns
                    // null.
                    Result = (_jSearializer.Deserialize<ResponsResult<PaymentContactDTO>>(responseString)).Data;
                }
            }
            return Result;
        }







    }
}
