/*
 * Runs the card PAY call against the payment gateway on the first load of this page. It uses the
 * one-row order table that TopUpConfirmation stores in Session["PayDetails"] and the gateway
 * session id held in Session["SessionId"]. Page_Load builds the request fields from that row and
 * from configuration, composes the gateway REST URL from the Merchant settings, sends the JSON
 * with a PUT through Connection and parses the reply into name/value pairs. The reply is kept in
 * the session and passed to UpdatePrePayment, which records the outcome through PaymentGateway.
 * The page then writes a script that moves the parent window to PaymentResponse.aspx, while
 * exceptions are logged, clear session keys and redirect to PaymentConfirmation.aspx.
 */
using SolsaRa.ConsumeWebAPI;
using SolsaRa.DTO_s;
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;

namespace SolsaRa
{
    public partial class ProcessACS : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {

                // Only the first request runs the payment; a postback only logs, so a form post
                // does not send a second PAY call.
                if (!Page.IsPostBack)
                {
                    // PayDetails is the table built by TopUpConfirmation.InsertPrepayment; without
                    // it there is nothing to charge and the page only logs.
                    if (Session["PayDetails"] != null)
                    {
                        Logger.WriteLog("\nMethod : Page_Load (ProcessACS) --->Session[PayDetails] is not null");
                        Logger.WriteLog("-------------- (Step 3) Begins Authorize and Payment --------------");
                        if (Session["PayDetails"] != null)
                        {
                            Logger.WriteLog("\nMethod : Page_Load (ProcessACS) ---> Begins Pay api transaction ---------");
                            // Every field below is read from row 0, so the table must hold at
                            // least one row with the columns Amount, Email, CustomerReference,
                            // RequestorName, transaction_uuid and reference_number.
                            System.Data.DataTable dtPayDetails = (System.Data.DataTable)(Session["PayDetails"]);
                            string strResponse = null;

                            NameValueCollection requestFields, responseFields;

                            requestFields = new NameValueCollection();
                            // SessionId is written by the InsertPrepayment web method; if it is
                            // missing, ToString on null throws and the outer catch handles it as a
                            // failure.
                            requestFields.Add("session.id", System.Web.HttpContext.Current.Session["SessionId"].ToString());
                            requestFields.Add("apiOperation", "PAY");
                            requestFields.Add("sourceOfFunds.type", "CARD");
                            // The amount has already had its commas removed by InsertPrepayment,
                            // so "1,250.00" entered there arrives here as "1250.00".
                            requestFields.Add("order.amount", dtPayDetails.Rows[0]["Amount"].ToString());
                            requestFields.Add("order.currency", System.Configuration.ConfigurationManager.AppSettings["CURRENCY"].ToString().Trim());
                            requestFields.Add("order.customerNote", dtPayDetails.Rows[0]["Email"].ToString());
                            requestFields.Add("order.customerReference", dtPayDetails.Rows[0]["CustomerReference"].ToString());
                            requestFields.Add("order.requestorName", dtPayDetails.Rows[0]["RequestorName"].ToString());
                            requestFields.Add("customer.email", dtPayDetails.Rows[0]["Email"].ToString());
                            // Sends the row's transaction_uuid, the same value UpdatePrepayment
                            // later stores as TransactionID.
                            requestFields.Add("authentication.transactionId", dtPayDetails.Rows[0]["transaction_uuid"].ToString());
                            // A fresh GUID on every load, so each attempt carries a distinct
                            // transaction reference.
                            requestFields.Add("transaction.reference", Guid.NewGuid().ToString());
                            requestFields.Add("order.reference", dtPayDetails.Rows[0]["reference_number"].ToString());

                            Merchant merchant = new Merchant();

                            System.Text.StringBuilder url = new System.Text.StringBuilder();
                            if (!merchant.GatewayHost.StartsWith("http"))
                            {
                                url.Append("https://");
                            }
                            url.Append(merchant.GatewayHost);
                            // The resulting path is
                            // version/{Version}/merchant/{MerchantId}/order/{reference_number}/transaction/{new
                            // GUID}; the order id is the same reference_number sent as
                            // order.reference.
                            url.Append("/api/rest/version/");
                            url.Append(merchant.Version);
                            url.Append("/merchant/");
                            url.Append(merchant.MerchantId);
                            url.Append("/order/");
                            url.Append(dtPayDetails.Rows[0]["reference_number"].ToString());
                            url.Append("/transaction/");
                            // This GUID is generated separately from the one in
                            // transaction.reference, so the transaction id in the URL and the
                            // reference in the body differ.
                            url.Append(Guid.NewGuid().ToString());

                            merchant.GatewayUrl = url.ToString();

                            // Keeps order.id and transaction.id out of the JSON body, because both
                            // ids are carried in the URL path.
                            requestFields.Remove("order.id");
                            requestFields.Remove("transaction.id");

                            Logger.WriteLog("\nMethod : Page_Load (ProcessACS)-->  Logging form data:");
                            foreach (string item in requestFields)
                            {
                                Logger.WriteLog("\n" + item + " = " + HttpUtility.UrlDecode(requestFields[item]));
                            }

                            Logger.WriteLog("\nmerchant.GatewayUrl = " + url.ToString());
                            Logger.WriteLog("\nMethod : Page_Load (ProcessACS) ---> Send Transaction");
                            string json = Json.BuildJsonFromNVC(requestFields);
                            Connection conn = new Connection(merchant);
                            // Sends the PUT to the order/transaction URL and returns the raw JSON
                            // reply as a string, which is parsed next.
                            strResponse = conn.SendTransaction(json, HTTPMethods.PUT);
                            Logger.WriteLog("\nMethod : Page_Load (ProcessACS) ---> Process Transaction Response");


                            responseFields = Json.BuildNVCFromJson(strResponse);

                            Logger.WriteLog("\nMethod : Page_Load (ProcessACS)-->  Logging response values:");
                            foreach (string item in responseFields)
                            {
                                Logger.WriteLog("\n" + item + " = " + HttpUtility.UrlDecode(responseFields[item]));
                            }

                            //empty the token value from case like: request timeout exception and user refreshed the page
                            Session["respValues"] = null;
                            // The parsed reply is kept for later pages, and Session["PAY"] records
                            // that this page sent the PAY operation.
                            Session["respValues"] = responseFields;
                            Session["PAY"] = "PAY";
                            // result is null when the reply has no such field; the check below
                            // allows for that.
                            string result = responseFields["result"];

                            Logger.WriteLog("\nMethod : Page_Load (ProcessACS) ---> Ends Pay api transaction ---------");

                            // The gateway outcome is recorded before the browser moves on. On an
                            // ERROR result the redirect script is written here, and the same
                            // script is written again after this block, so the response can
                            // contain it twice.
                            if (UpdatePrePayment(responseFields))
                            {
                                if (result != null && result.Equals("ERROR"))
                                {
                                    Logger.WriteLog("\nMethod : Page_Load (ProcessACS) ERROR from gateway");
                                    Logger.WriteLog("\nMethod : Page_Load (ProcessACS)--> Redirecting to Payment response page...");
                                    Logger.WriteLog("-------------- (Step 3) ends Authorize and DoPayment --------------");
                                    // The script sets window.parent.location, so when this page
                                    // runs inside a frame the whole parent page navigates, after a
                                    // delay of 100 ms.
                                    Response.Write("<script type = 'text/javascript'>setTimeout(function(){ window.parent.location.href = 'PaymentResponse.aspx'; }, 100);</script>");
                                }
                            }
                            else
                            {
                                Logger.WriteLog("\nMethod : Page_Load (ProcessACS) UpdatePrePayment fails");
                            }
                            Logger.WriteLog("-------------- (Step 3) ends Authorize and DoPayment --------------");
                            Logger.WriteLog("\n Page_Load (ProcessACS) --> Redirecting to Payment response page...");
                            // Written whatever UpdatePrePayment returned, so the browser leaves
                            // this page after any PAY attempt that did not throw.
                            Response.Write("<script type = 'text/javascript'>setTimeout(function(){ window.parent.location.href = 'PaymentResponse.aspx'; }, 100);</script>");

                        }
                        else
                        {
                            Logger.WriteLog("\nMethod : Page_Load (ProcessACS) --> Error : Session[PayDetails] = NULL");
                        }
                    }
                    else
                    {
                        Logger.WriteLog("\nMethod : Page_Load (ProcessACS) --> Error : Session[PayDetails] = NULL");

                    }
                }
                else
                {
                    Logger.WriteLog("\nMethod : Page_Load ---> Process ACS Page Postback");
                }
            }
            catch (Exception exception)
            {
                // A Response.Redirect that ends the response raises a thread abort, including the
                // one from the error path of UpdatePrePayment. Matching its message keeps that
                // redirect from being handled a second time as a processing error.
                if (exception.Message != "Thread was being aborted.")
                {
                    // Blocks page refresh and clears the gateway session id, 3DSecureId and the
                    // stored reply before sending the user to PaymentConfirmation.aspx.
                    Session["PageRefresh"] = "NOTALLOWED";
                    Logger.WriteLog("Method : Page_Load --> Exception Details: " + exception);
                    ShowError("Sorry, an error occurred while processing the operation", -1);
                    Session["SessionId"] = Session["3DSecureId"] = Session["respValues"] = null;
                    HttpContext.Current.Response.Redirect("~\\Modules\\AccountManagment\\PaymentConfirmation.aspx");
                }
            }
        }

        /// <summary>
        /// Shows msg through the master page's MessageBox when the page's master is of type Master;
        /// on a postback it also registers a call to ScrollUp so the message is brought into view.
        /// </summary>
        public void ShowError(string msg, int timeOut = 0)
        {
            var master = Page.Master as Master;
            if (master != null)
                master.MessageBoxControl.ShowError(msg, timeOut);

            if (IsPostBack)
                ScrollPageUp();
        }

        public void ScrollPageUp()
        {
            // A new GUID key on each call keeps ASP.NET from treating repeated ScrollUp
            // registrations as duplicates, since it drops scripts with the same type and key.
            ScriptManager.RegisterStartupScript(this, GetType(), Guid.NewGuid().ToString(), "ScrollUp();", true);
        }

        /// <summary>
        /// Maps the gateway reply and the order row into a PrepaymentStatusDTO2 and stores it
        /// through PaymentGateway.UpdateProcessACSStatus. It returns true once that call has
        /// returned, whatever its result. When the update reports false, it adds an InternalError
        /// entry to respValues and queues a redirect to PaymentResponse.aspx without ending the
        /// response. On an exception it clears the session ids and redirects to
        /// PaymentConfirmation.aspx, which ends the response.
        /// </summary>
        private bool UpdatePrePayment(NameValueCollection respValues)
        {
            bool blnResult = false;
            try
            {
                Logger.WriteLog("-------------- (Step 3) Begins Update Prepayment authorize and Payment results --------------");
                System.Data.DataTable dtPayDetails = (System.Data.DataTable)(Session["PayDetails"]);
                PrepaymentStatusDTO2 preDetails = new PrepaymentStatusDTO2();
                preDetails.GatewayCode = respValues["response.gatewayCode"];
                preDetails.OrderID = dtPayDetails.Rows[0]["reference_number"].ToString();
                preDetails.TransactionID = dtPayDetails.Rows[0]["transaction_uuid"].ToString();
                preDetails.SummaryStatus = respValues["order.authenticationStatus"];
                // result, error.cause and error.explanation are stored as null when absent or
                // empty, so missing and blank gateway fields are recorded the same way.
                preDetails.ErrorResult = (respValues["result"] != null && respValues["result"] != "") ? respValues["result"].ToString() : null;
                preDetails.ErrorCause = (respValues["error.cause"] != null && respValues["error.cause"] != "") ? respValues["error.cause"].ToString() : null;
                preDetails.ErrorExplanation = (respValues["error.explanation"] != null && respValues["error.explanation"] != "") ? respValues["error.explanation"].ToString(): null;

                bool result = PaymentGateway.UpdateProcessACSStatus(preDetails);
                if (!result)
                {
                    Logger.WriteLog("\nMethod : Page_Load -->  Update 3DS Authentication Results failed");
                    // Marks the reply collection passed in by the caller with an InternalError
                    // entry.
                    respValues.Add("InternalError", "Error");
                    Logger.WriteLog("\nMethod : Page_Load --> Redirecting to Payment response page...");
                    // endResponse false lets execution continue, so the caller still writes its
                    // script redirect to PaymentResponse.aspx.
                    HttpContext.Current.Response.Redirect("~\\Modules\\AccountManagment\\PaymentResponse.aspx", false);
                }
                blnResult = true;
                Logger.WriteLog("-------------- (Step 3)Ends Update Prepayment authorize and Payment results --------------");
            }
            catch (Exception exception)
            {
                Session["PageRefresh"] = "NOTALLOWED";
                Logger.WriteLog("Method : DoPayment --> Exception Details: " + exception);
                ShowError("Sorry, an error occurred while processing the operation", -1);
                Session["SessionId"] = Session["3DSecureId"] = Session["respValues"] = null;
                HttpContext.Current.Response.Redirect("~\\Modules\\AccountManagment\\PaymentConfirmation.aspx");
            }

            return blnResult;
        }

    }

}
