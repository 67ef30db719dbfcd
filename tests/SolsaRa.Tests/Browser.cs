using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;

namespace SolsaRa.Tests
{
    /// <summary>
    /// Plays the browser's part against the site that ./site.sh starts, with its own session cookie,
    /// and reads what the stand-in services printed to their log since it was made.
    /// </summary>
    public class Browser
    {
        public const string Contact = "3f2b8c1e-5a4d-4e6f-9b7a-1c2d3e4f5a6b";
        public const string Invoice = "INV-2026-0001";
        private const string Site = "http://127.0.0.1:8080/";
        private const string Gateway = "http://127.0.0.1:5080/api/rest/version/61/merchant/TESTSOLSARA/session";

        private readonly CookieContainer cookies = new CookieContainer();
        private readonly HttpClient client;
        /// <summary>
        /// Line count of the services log when this browser is made; Records starts from it so
        /// earlier tests' records are not counted.
        /// </summary>
        private readonly int logMark = ServicesLog().Length;

        public Browser()
        {
            // Redirects are not followed, so each call returns the page's own answer. ProcessACS's
            // script answer is read as sent, not the page it leads to.
            client = new HttpClient(new HttpClientHandler { CookieContainer = cookies, AllowAutoRedirect = false });
        }

        /// <summary>The value of the site's session cookie that this browser holds.</summary>
        public string SessionCookie
        {
            // Throws if the site has not yet set a session cookie on this browser, since the
            // collection gives null for a missing name.
            get { return cookies.GetCookies(new Uri(Site))["ASP.NET_SessionId"].Value; }
        }

        /// <summary>The site's own log (Logger.WriteLog).</summary>
        public static string SiteLog()
        {
            return ReadLog("SOLSARA_SITE_LOG");
        }

        public static string[] ServicesLog()
        {
            return ReadLog("SOLSARA_SERVICES_LOG").Split('\n');
        }

        private static string ReadLog(string variable)
        {
            using (var stream = new FileStream(Environment.GetEnvironmentVariable(variable), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return new StreamReader(stream).ReadToEnd();
        }

        /// <summary>The records of that kind that the stand-ins printed since this browser was made.</summary>
        public List<JObject> Records(string kind)
        {
            // Skip(logMark - 1) starts at the last piece of the split. That piece is empty when
            // the log ends in a newline, and the next record lands there. For "a\nb\n", logMark is
            // 3 and reading starts at the empty third piece. Matching kind + " {" keeps
            // "prepayment" from also taking "prepayment ACS status" lines.
            return ServicesLog().Skip(logMark - 1).Where(line => line.StartsWith(kind + " {"))
                .Select(line => JObject.Parse(line.Substring(kind.Length + 1))).ToList();
        }

        /// <summary>What the gateway's card fields do in the browser: a session holding the card.</summary>
        public string CardSession(string number, string month, string year)
        {
            var create = new HttpRequestMessage(HttpMethod.Post, Gateway);
            create.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic",
                Convert.ToBase64String(Encoding.UTF8.GetBytes("merchant.TESTSOLSARA:local-gateway-password")));
            string id = (string)JObject.Parse(Send(create))["session"]["id"];
            string card = new JObject { ["sourceOfFunds"] = new JObject { ["provided"] = new JObject { ["card"] = new JObject {
                ["number"] = number, ["expiry"] = new JObject { ["month"] = month, ["year"] = year }, ["securityCode"] = "123" } } } }.ToString();
            Send(new HttpRequestMessage(HttpMethod.Put, Gateway + "/" + id) { Content = new StringContent(card, Encoding.UTF8, "application/json") });
            return id;
        }

        public string InsertPrepayment(string page, string session, string contactID, string amount)
        {
            string body = new JObject { ["session"] = session, ["contactID"] = contactID, ["invoiceNo"] = Invoice, ["topupAmount"] = amount }.ToString();
            return (string)JObject.Parse(Send(new HttpRequestMessage(HttpMethod.Post, Site + page + "/InsertPrepayment")
                { Content = new StringContent(body, Encoding.UTF8, "application/json") }))["d"];
        }

        public string Get(string page)
        {
            return Send(new HttpRequestMessage(HttpMethod.Get, Site + page));
        }

        /// <summary>Prepayment on the top-up page, then the pages that the 3-D Secure redirect and ProcessACS lead to.</summary>
        public string Pay(string number, string month, string year)
        {
            InsertPrepayment("TopUpConfirmation.aspx", CardSession(number, month, year), Contact, "12.5");
            Get("Modules/AccountManagment/ProcessACS.aspx");
            return Get("Modules/AccountManagment/PaymentResponse.aspx");
        }

        private string Send(HttpRequestMessage request)
        {
            // Blocks on the call and returns the body whatever the status code, so error pages
            // come back as text.
            return client.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
        }
    }
}
