/*
 * Processes the card gateway's reply, which arrives as a NameValueCollection in
 * Session["respValues"]. The reply is written to the database as a payment log and decides which
 * message the user sees. OnInit calls BindResponse, which calls InserTransactionDetails for every
 * outcome. For a SUCCESS result that is stored, BindResponse also calls SetPrint, which builds the
 * receipt table in Session["Receipt"]. InserTransactionDetails fills the payLogDTO and cardValid
 * fields that SetPrint reads, so SetPrint must run after it in the same request. BindResponse sets
 * Session["PageRefresh"] on every exit and OnInit skips processing while it is set, so reloading
 * the page does not log the same reply twice.
 */
using SolsaRa.ConsumeWebAPI;
using SolsaRa.DTO_s;
using DUC.Utilities.CryptoEngine;
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.ServiceModel;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace SolsaRa
{
    public partial class PaymentResponseControl : BaseControl
    {
        #region VARIABLES
        /// <summary>
        /// Log entry for this request. InserTransactionDetails fills it and SetPrint reads its
        /// Result, OrderId, amounts and card fields. Its values only mean something after an insert
        /// attempt that got past the Session["PAY"] check.
        /// </summary>
        private PaymentLogDTO2 payLogDTO = new PaymentLogDTO2();
        /// <summary>
        /// Card expiry as "month-year", built by InserTransactionDetails for the receipt. It stays
        /// empty when the insert returns before filling it.
        /// </summary>
        private string cardValid = string.Empty;
        #endregion

        #region EVENTS

        /// <summary>
        ///  To initialize the required fields
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Logger.WriteLog("\n\n -------------- Begins Payment Response Processing --------------");
            // Processing happens only on the first GET and only while no earlier run has set
            // Session["PageRefresh"]. BindResponse sets that flag on every exit, so a reload or
            // postback shows the page without inserting the payment log again.
            if (!IsPostBack && Session["PageRefresh"] == null)
            {
                BindResponse();
            }
        }

        /// <summary>
        /// Uses the same test as OnInit, which runs first. BindResponse sets Session["PageRefresh"]
        /// on both its normal and its exception exits, so this log line is reached only if that
        /// flag was not stored. Any exception is swallowed, so logging cannot break the page.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (!IsPostBack && Session["PageRefresh"] == null)
                {
                    Logger.WriteLog("\nMethod : PaymentResponse:Page_Load -->  Session[PageRefresh] is null");
                }
            }
            catch (Exception) { }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// To retrieve, set the response received from the gateway
        /// </summary>
        private void BindResponse()
        {
            // Any exception from the branches below lands in the catch. The catch still sets the
            // refresh flag and clears the session keys, so a failed run is not retried on reload.
            try
            {
                Logger.WriteLog("\nMethod : BindResponse");

                // Without a gateway reply there is nothing to log, and the else branch shows the
                // authentication-failed message instead.
                if (Session["respValues"] != null)
                {
                    NameValueCollection valuesFromGateway = (NameValueCollection)Session["respValues"];

                    // The result is upper-cased, so "success", "Success" and "SUCCESS" all take
                    // the success path. A missing key leaves null, which selects the third branch,
                    // where response.gatewayCode decides the message.
                    string transResult = valuesFromGateway["result"] != null ? valuesFromGateway["result"].ToString().ToUpper() : null;
                    if (transResult != null)
                    {
                        Logger.WriteLog("\nMethod : BindResponse -->result = " + transResult);
                    }
                    else
                    {
                        Logger.WriteLog("\nMethod : BindResponse -->result = null");
                    }
                    // Clears amount, reference and receipt values from any earlier payment. This
                    // must happen before InserTransactionDetails may set PaidAmt from
                    // transaction.amount and SetPrint may set Receipt.
                    Session["PaidAmt"] =  Session["ReferenceNo"] = Session["Receipt"] = null;
                    if (transResult != null)
                    {
                        // Three outcomes follow: SUCCESS, any other result value, and no result.
                        // Each one calls InserTransactionDetails, so the reply is logged whatever
                        // the outcome.
                        if (transResult.Equals("SUCCESS"))
                        {
                            // A true return also covers the case where Session["PAY"] is null. In
                            // that case nothing was stored, but the success message and SetPrint
                            // still run.
                            if (InserTransactionDetails(valuesFromGateway))
                            {
                                Session["__HasToppedUp__"] = 1;
                                // Builds Session["Receipt"] from the payLogDTO just filled.
                                // SetPrint has its own catch, so a receipt failure does not stop
                                // the success message.
                                SetPrint();
                               // Passes 2000, where every error and warning call in this method
                               // passes -1.
                               ShowSuccess("Thank you, your payment was successful", 2000);
                            }
                            else
                            {
                                // The gateway reported success, but the log insert failed, or one
                                // of the invoice and receipt-URL updates that follow it threw. The
                                // user is told the credit is pending rather than shown an error,
                                // and no receipt is built.
                                Logger.WriteLog("\nMethod : BindResponse -->  Payment insert to DB failed for SUCCESS payment");
                               ShowWarning("Your payment was captured successfully, and will be credited to your Wallet balance within the coming 24 hours", -1);
                            }
                        }
                        else
                        {
                            if (InserTransactionDetails(valuesFromGateway))
                            {
                                // Overwrites the amount InserTransactionDetails copied from
                                // transaction.amount, so an unsuccessful reply leaves "0" as the
                                // paid amount.
                                Session["PaidAmt"] = "0";
                                // ERROR and any unrecognised result show the same declined text.
                                // Only a non-ERROR result with an InternalError key gets the
                                // generic message. Example: result "FAILURE" with InternalError
                                // shows the generic error, while "ERROR" with InternalError still
                                // shows the declined text.
                                if (transResult.Equals("ERROR"))
                                {
                                    ShowError("The payment is declined, please try again later", -1);
                                }
                                else if (valuesFromGateway["InternalError"] != null)
                                {
                                    ShowError("Sorry, Error occured while processing your request", -1);
                                }
                                else
                                {
                                    ShowError("The payment is declined, please try again later", -1);
                                }
                            }
                            else
                            {
                                // For an unsuccessful reply whose insert also failed, the user is
                                // sent to customer care instead of being told to retry.
                                Logger.WriteLog("\nMethod : BindResponse -->  Payment insert to DB failed for unsuccessful payment");
                               ShowError("Sorry, an error occured during the payment process. Please contact customer care.", -1);
                            }
                        }
                    }
                    else
                    {
                        // There is no result key at all. The reply is still logged, and then
                        // response.gatewayCode decides the message.
                        if (InserTransactionDetails(valuesFromGateway))
                        {
                            Session["PaidAmt"] = "0";
                            // gatewayCode is compared case-sensitively, unlike result, so
                            // "authentication_failed" would show the declined text.
                            if (valuesFromGateway["response.gatewayCode"] != null)
                            {
                                string gatewayCode = valuesFromGateway["response.gatewayCode"];
                                if (gatewayCode.Equals("AUTHENTICATION_FAILED"))
                                {
                                    ShowError("Sorry, The authentication process failed, please try again later", -1);
                                }
                                else
                                {
                                    ShowError("The payment is declined, please try again later", -1);
                                }
                            }
                            else if (valuesFromGateway["InternalError"] != null)
                            {
                                // InternalError is consulted only when response.gatewayCode is
                                // absent.
                                ShowError("Sorry, Error occured while processing your request", -1);
                            }
                            else
                            {
                                ShowError("The payment is declined, please try again later", -1);
                            }
                        }
                        else
                        {
                            Logger.WriteLog("\nMethod : BindResponse -->  Payment Insert failed");
                            ShowError("Sorry, an error occured during the payment process. Please contact customer care", -1);
                        }
                    }
                    Logger.WriteLog("\nxxxxxxxxxxxxxx Ends Payment Response Processing xxxxxxxxxxxxxx");
                }
                else
                {
                    // There is no gateway reply in session, so nothing is logged. ClearSessions
                    // below still runs.
                    Logger.WriteLog("\nxxxxxxxxxxxxxx Ends Payment Response Processing - Session[respValues] is null xxxxxxxxxxxxxx");
                    ShowError("Sorry, The authentication process failed, please try again later", -1);
                }
                // Set after every outcome, including the missing-reply case, so OnInit will not
                // call BindResponse again in this session while the flag stays set.
                Session["PageRefresh"] = "NOTALLOWED";
                ClearSessions();
            }
            catch (Exception ex)
            {
                // Same flag and cleanup as the normal path, so an exception does not leave the
                // reply in session to be processed on reload.
                Session["PageRefresh"] = "NOTALLOWED";
                Logger.WriteLog("Method : BindResponse --> Exception Details: " + ex);
                ShowError("Sorry, an error occurred while processing the operation", -1);
                ClearSessions();
            }
        }

        /// <summary>
        /// Drops the reply and payment-setup keys once the response is handled.
        /// Session["PayDetails"], ["PaidAmt"], ["Receipt"] and ["__HasToppedUp__"] are left as set,
        /// so the amount and receipt survive this cleanup.
        /// </summary>
        private void ClearSessions() {
            Session["SessionId"] = Session["3DSecureId"] = Session["respValues"] = Session["PAY"] = Session["Tokenization"] = null;
        }
        /// <summary>
        /// To insert transaction details to the database
        /// </summary>
        /// <param name="objResponse">
        /// Collection of key and values to be inserted
        /// </param>
        private bool InserTransactionDetails(NameValueCollection objResponse)
        {
            // Starts false, so a null or empty reply, which skips the insert, reports failure.
            bool retVal = false;
            // Without Session["PAY"] the method returns true straight away. It writes no log row
            // and makes no invoice update, and payLogDTO and cardValid keep their defaults.
            if (Session["PAY"] == null)
            {
                retVal = true;
                return retVal;
            }
            try
            {
                // A null collection or one with zero keys goes to the else branch and returns
                // false.
                if (objResponse != null && objResponse.Keys.Count > 0)
                {
                    Logger.WriteLog("Method : InserTransactionDetails --> Begin inserting Payment Response to the database");
                    if (objResponse["transaction.amount"] != null)
                    {
                        // PaidAmt keeps the gateway's raw string, for example "150.00". The DTO
                        // gets the same value converted to decimal below.
                        Session["PaidAmt"] = objResponse["transaction.amount"].ToString();
                    }
                    // Gateway ids are used only when order.id is present, and an empty order.id or
                    // transaction.id becomes null. The Session["PayDetails"] block further down
                    // overwrites OrderId and TransactionId whenever PayDetails exists, so the
                    // gateway's ids survive only when it does not.
                    if (objResponse["order.id"] != null)
                    {
                        payLogDTO.TransactionId = objResponse["transaction.id"] != null && objResponse["transaction.id"] != "" ? objResponse["transaction.id"].ToString() : null;
                        payLogDTO.OrderId = objResponse["order.id"] != null && objResponse["order.id"] != "" ? objResponse["order.id"].ToString() : null;
                    }
                    else if (Session["PayDetails"] != null)
                    {
                        // Only row 0 is read. An empty table throws, and the method returns false
                        // through the general catch.
                        DataTable PayDetail = (DataTable)Session["PayDetails"];
                        payLogDTO.OrderId = PayDetail.Rows[0]["reference_number"].ToString();
                        payLogDTO.TransactionId = PayDetail.Rows[0]["transaction_uuid"].ToString();
                    }
                    // Every log entry built here carries -1 as its OnlinePaymentLogID.
                    payLogDTO.OnlinePaymentLogID = -1;
                    // Each field below follows one pattern. A missing or empty key becomes null
                    // for strings, 0 for decimals and 1 for card expiry month and year. The dotted
                    // key names are read exactly as written.
                    payLogDTO.TransactionAuthorizationCode = objResponse["transaction.authorizationCode"] != null && objResponse["transaction.authorizationCode"] != "" ? objResponse["transaction.authorizationCode"].ToString() : null;
                    // Convert.ToDecimal parses with the current culture. A value it cannot parse,
                    // such as "abc", throws and makes the method return false.
                    payLogDTO.TransactionAmount = objResponse["transaction.amount"] != null && objResponse["transaction.amount"] != "" ? Convert.ToDecimal(objResponse["transaction.amount"].ToString()) : 0;
                    // A missing creation time falls back to the server's local time, and SetPrint
                    // prints this date on the receipt.
                    payLogDTO.PaymentDate = objResponse["order.creationTime"] != null && objResponse["order.creationTime"] != "" ? Convert.ToDateTime(objResponse["order.creationTime"]) : DateTime.Now;
                    payLogDTO.ResponseGatewayCode = objResponse["response.gatewayCode"] != null && objResponse["response.gatewayCode"] != "" ? objResponse["response.gatewayCode"].ToString() : null;
                    payLogDTO.TransactionReceipt = objResponse["transaction.receipt"] != null && objResponse["transaction.receipt"] != "" ? objResponse["transaction.receipt"].ToString() : null;
                    payLogDTO.Result = objResponse["result"] != null && objResponse["result"] != "" ? objResponse["result"].ToString() : null;
                    payLogDTO.TDS_acsEci = objResponse["authentication.3ds.acsEci"] != null && objResponse["authentication.3ds.acsEci"] != "" ? objResponse["authentication.3ds.acsEci"].ToString() : null;
                    payLogDTO.TDSAuthenticationStatus = objResponse["3DSecure.authenticationStatus"] != null && objResponse["3DSecure.authenticationStatus"] != "" ? objResponse["3DSecure.authenticationStatus"].ToString() : null;
                    payLogDTO.TDSAuthenticationToken = objResponse["authentication.3ds.authenticationToken"] != null && objResponse["authentication.3ds.authenticationToken"] != "" ? objResponse["authentication.3ds.authenticationToken"].ToString() : null;
                    payLogDTO.TDSEnrollmentStatus = objResponse["3DSecure.enrollmentStatus"] != null && objResponse["3DSecure.enrollmentStatus"] != "" ? objResponse["3DSecure.enrollmentStatus"].ToString() : null;
                    payLogDTO.TDSXid = objResponse["authentication.3ds.transactionId"] != null && objResponse["authentication.3ds.transactionId"] != "" ? objResponse["authentication.3ds.transactionId"].ToString() : null;
                    payLogDTO.TDSSecureId = objResponse["3DSecureId"] != null && objResponse["3DSecureId"] != "" ? objResponse["3DSecureId"].ToString() : null;

                    payLogDTO.ArCardSecurityCodeError = objResponse["authorizationResponse.cardSecurityCodeError"] != null && objResponse["authorizationResponse.cardSecurityCodeError"] != "" ? objResponse["authorizationResponse.cardSecurityCodeError"].ToString() : null;
                    payLogDTO.ArCommercialCardIndicator = objResponse["authorizationResponse.commercialCardIndicator"] != null && objResponse["authorizationResponse.commercialCardIndicator"] != "" ? objResponse["authorizationResponse.commercialCardIndicator"].ToString() : null;
                    payLogDTO.ArDate = objResponse["authorizationResponse.date"] != null && objResponse["authorizationResponse.date"] != "" ? objResponse["authorizationResponse.date"].ToString() : null;
                    payLogDTO.ArFinancialNetworkCode = objResponse["authorizationResponse.financialNetworkCode"] != null && objResponse["authorizationResponse.financialNetworkCode"] != "" ? objResponse["authorizationResponse.financialNetworkCode"].ToString() : null;
                    payLogDTO.ArFinancialNetworkDate = objResponse["authorizationResponse.financialNetworkDate"] != null && objResponse["authorizationResponse.financialNetworkDate"] != "" ? objResponse["authorizationResponse.financialNetworkDate"].ToString() : null;
                    payLogDTO.ArProcessingCode = objResponse["authorizationResponse.processingCode"] != null && objResponse["authorizationResponse.processingCode"] != "" ? objResponse["authorizationResponse.processingCode"].ToString() : null;
                    payLogDTO.ArResponseCode = objResponse["authorizationResponse.responseCode"] != null && objResponse["authorizationResponse.responseCode"] != "" ? objResponse["authorizationResponse.responseCode"].ToString() : null;
                    payLogDTO.ArStan = objResponse["authorizationResponse.stan"] != null && objResponse["authorizationResponse.stan"] != "" ? objResponse["authorizationResponse.stan"].ToString() : null;
                    payLogDTO.ArTime = objResponse["authorizationResponse.time"] != null && objResponse["authorizationResponse.time"] != "" ? objResponse["authorizationResponse.time"].ToString() : null;
                    payLogDTO.ArTransactionIdentifier = objResponse["authorizationResponse.transactionIdentifier"] != null && objResponse["authorizationResponse.transactionIdentifier"] != "" ? objResponse["authorizationResponse.transactionIdentifier"].ToString() : null;

                    payLogDTO.Browser = objResponse["device.browser"] != null && objResponse["device.browser"] != "" ? objResponse["device.browser"].ToString() : null;
                    payLogDTO.GatewayEntryPoint = objResponse["gatewayEntryPoint"] != null && objResponse["gatewayEntryPoint"] != "" ? objResponse["gatewayEntryPoint"].ToString() : null;
                    payLogDTO.IpAddress = objResponse["device.ipAddress"] != null && objResponse["device.ipAddress"] != "" ? objResponse["device.ipAddress"].ToString() : null;
                    payLogDTO.Merchant = objResponse["merchant"] != null && objResponse["merchant"] != "" ? objResponse["merchant"].ToString() : null;
                    payLogDTO.OrderAmount = objResponse["order.amount"] != null && objResponse["order.amount"] != "" ? Convert.ToDecimal(objResponse["order.amount"].ToString()) : 0;
                    payLogDTO.OrderCreationTime = objResponse["order.creationTime"] != null && objResponse["order.creationTime"] != "" ? objResponse["order.creationTime"].ToString() : null;
                    payLogDTO.OrderCurrency = objResponse["order.currency"] != null && objResponse["order.currency"] != "" ? objResponse["order.currency"].ToString() : null;
                    payLogDTO.OrderStatus = objResponse["order.status"] != null && objResponse["order.status"] != "" ? objResponse["order.status"].ToString() : null;
                    payLogDTO.OrderTotalAuthorizedAmount = objResponse["order.totalAuthorizedAmount"] != null && objResponse["order.totalAuthorizedAmount"] != "" ? Convert.ToDecimal(objResponse["order.totalAuthorizedAmount"].ToString()) : 0;
                    payLogDTO.OrderTotalCapturedAmount = objResponse["order.totalCapturedAmount"] != null && objResponse["order.totalCapturedAmount"] != "" ? Convert.ToDecimal(objResponse["order.totalCapturedAmount"].ToString()) : 0;
                    payLogDTO.OrderTotalRefundedAmount = objResponse["order.totalRefundedAmount"] != null && objResponse["order.totalRefundedAmount"] != "" ? Convert.ToDecimal(objResponse["order.totalRefundedAmount"].ToString()) : 0;

                    payLogDTO.ResponseAcquirerCode = objResponse["response.acquirerCode"] != null && objResponse["response.acquirerCode"] != "" ? objResponse["response.acquirerCode"].ToString() : null;
                    payLogDTO.ResponseAcquirerMessage = objResponse["response.acquirerMessage"] != null && objResponse["response.acquirerMessage"] != "" ? objResponse["response.acquirerMessage"].ToString() : null;
                    payLogDTO.ResponseCscAcquirerCode = objResponse["response.cardSecurityCode.acquirerCode"] != null && objResponse["response.cardSecurityCode.acquirerCode"] != "" ? objResponse["response.cardSecurityCode.acquirerCode"].ToString() : null;
                    payLogDTO.ResponseCscGatewayCode = objResponse["response.cardSecurityCode.gatewayCode"] != null && objResponse["response.cardSecurityCode.gatewayCode"] != "" ? objResponse["response.cardSecurityCode.gatewayCode"].ToString() : null;

                    payLogDTO.Result = objResponse["result"] != null && objResponse["result"] != "" ? objResponse["result"].ToString() : null;
                    payLogDTO.RRGatewayCode = objResponse["risk.response.gatewayCode"] != null && objResponse["risk.response.gatewayCode"] != "" ? objResponse["risk.response.gatewayCode"].ToString() : null;
                    payLogDTO.RrReviewDecision = objResponse["risk.response.review.decision"] != null && objResponse["risk.response.review.decision"] != "" ? objResponse["risk.response.review.decision"].ToString() : null;

                    payLogDTO.SofPCardBrand = objResponse["sourceOfFunds.provided.card.brand"] != null && objResponse["sourceOfFunds.provided.card.brand"] != "" ? objResponse["sourceOfFunds.provided.card.brand"].ToString() : null;
                    // int.Parse throws on a non-numeric month or year, which also ends in a false
                    // return.
                    payLogDTO.SofPCardExpiryMonth = objResponse["sourceOfFunds.provided.card.expiry.month"] != null && objResponse["sourceOfFunds.provided.card.expiry.month"] != "" ? int.Parse(objResponse["sourceOfFunds.provided.card.expiry.month"].ToString()) : 1;
                    payLogDTO.SofPCardExpiryYear = objResponse["sourceOfFunds.provided.card.expiry.year"] != null && objResponse["sourceOfFunds.provided.card.expiry.year"] != "" ? int.Parse(objResponse["sourceOfFunds.provided.card.expiry.year"].ToString()) : 1;
                    payLogDTO.SofPCardFundingMethod = objResponse["sourceOfFunds.provided.card.fundingMethod"] != null && objResponse["sourceOfFunds.provided.card.fundingMethod"] != "" ? objResponse["sourceOfFunds.provided.card.fundingMethod"].ToString() : null;
                    payLogDTO.SofPCardIssuer = objResponse["sourceOfFunds.provided.card.issuer"] != null && objResponse["sourceOfFunds.provided.card.issuer"] != "" ? objResponse["sourceOfFunds.provided.card.issuer"].ToString() : null;
                    payLogDTO.SofPCardNumber = objResponse["sourceOfFunds.provided.card.number"] != null && objResponse["sourceOfFunds.provided.card.number"] != "" ? objResponse["sourceOfFunds.provided.card.number"].ToString() : null;
                    payLogDTO.SofPCardScheme = objResponse["sourceOfFunds.provided.card.scheme"] != null && objResponse["sourceOfFunds.provided.card.scheme"] != "" ? objResponse["sourceOfFunds.provided.card.scheme"].ToString() : null;
                    payLogDTO.SofType = objResponse["sourceOfFunds.type"] != null && objResponse["sourceOfFunds.type"] != "" ? objResponse["sourceOfFunds.type"].ToString() : null;

                    payLogDTO.TimeOfRecord = objResponse["timeOfRecord"] != null && objResponse["timeOfRecord"] != "" ? objResponse["timeOfRecord"].ToString() : null;
                    payLogDTO.TransactionCurrency = objResponse["transaction.currency"] != null && objResponse["transaction.currency"] != "" ? objResponse["transaction.currency"].ToString() : null;
                    payLogDTO.TransactionFrequency = objResponse["transaction.frequency"] != null && objResponse["transaction.frequency"] != "" ? objResponse["transaction.frequency"].ToString() : null;
                    payLogDTO.TransactionSource = objResponse["transaction.source"] != null && objResponse["transaction.source"] != "" ? objResponse["transaction.source"].ToString() : null;
                    payLogDTO.TransactionTerminal = objResponse["transaction.terminal"] != null && objResponse["transaction.terminal"] != "" ? objResponse["transaction.terminal"].ToString() : null;
                    payLogDTO.TransactionType = objResponse["transaction.type"] != null && objResponse["transaction.type"] != "" ? objResponse["transaction.type"].ToString() : null;
                    payLogDTO.TxnAcquirerBatch = objResponse["transaction.acquirer.batch"] != null && objResponse["transaction.acquirer.batch"] != "" ? objResponse["transaction.acquirer.batch"].ToString() : null;
                    payLogDTO.TxnAcquirerDate = objResponse["transaction.acquirer.date"] != null && objResponse["transaction.acquirer.date"] != "" ? objResponse["transaction.acquirer.date"].ToString() : null;
                    payLogDTO.TxnAcquirerId = objResponse["transaction.acquirer.id"] != null && objResponse["transaction.acquirer.id"] != "" ? objResponse["transaction.acquirer.id"].ToString() : null;
                    payLogDTO.TxnAcquirerMerchantid = objResponse["transaction.acquirer.merchantId"] != null && objResponse["transaction.acquirer.merchantId"] != "" ? objResponse["transaction.acquirer.merchantId"].ToString() : null;
                    payLogDTO.TxnAcquirerTransactionid = objResponse["transaction.acquirer.transactionId"] != null && objResponse["transaction.acquirer.transactionId"] != "" ? objResponse["transaction.acquirer.transactionId"].ToString() : null;
                    payLogDTO.Version = objResponse["version"] != null && objResponse["version"] != "" ? objResponse["version"].ToString() : null;

                    // Session["PayDetails"] takes precedence over the gateway's ids and supplies
                    // the customer and invoice fields. Without it, CustomerID, LastUpdatedUserId
                    // and InvoiceNo are not set here.
                    if (Session["PayDetails"] != null)
                    {
                        DataTable PayDetail = (DataTable)Session["PayDetails"];
                        payLogDTO.OrderId = PayDetail.Rows[0]["reference_number"].ToString();
                        payLogDTO.TransactionId = PayDetail.Rows[0]["transaction_uuid"].ToString();
                        // The same CustomerID value is also used as LastUpdatedUserId.
                        payLogDTO.CustomerID = PayDetail.Rows[0]["CustomerID"].ToString();
                        payLogDTO.LastUpdatedUserId = PayDetail.Rows[0]["CustomerID"].ToString();
                        payLogDTO.InvoiceNo = PayDetail.Rows[0]["InvoiceNo"].ToString();
                    }
                    payLogDTO.LastUpdatedDate = DateTime.Now;

                    // Null halves concatenate as empty strings. Month "5" and year "27" give
                    // "5-27", and with both keys missing the result is "-".
                    cardValid = (objResponse["sourceOfFunds.provided.card.expiry.month"] != null && objResponse["sourceOfFunds.provided.card.expiry.month"] != "" ? objResponse["sourceOfFunds.provided.card.expiry.month"].ToString() : null) + "-" + (objResponse["sourceOfFunds.provided.card.expiry.year"] != null && objResponse["sourceOfFunds.provided.card.expiry.year"] != "" ? objResponse["sourceOfFunds.provided.card.expiry.year"].ToString() : null);
                    // ErrorCause takes response.gatewayCode whenever that key exists. If that key
                    // is present but empty, ErrorCause becomes null and error.cause is not
                    // consulted. error.cause is used only when the key is absent.
                    if (objResponse["response.gatewayCode"] != null)
                    {
                        payLogDTO.ErrorCause = objResponse["response.gatewayCode"] != null && objResponse["response.gatewayCode"] != "" ? objResponse["response.gatewayCode"].ToString() : null;

                    }
                    else
                    {
                        payLogDTO.ErrorCause = objResponse["error.cause"] != null && objResponse["error.cause"] != "" ? objResponse["error.cause"].ToString() : null;
                    }
                    payLogDTO.ErrorExplanation = objResponse["error.explanation"] != null && objResponse["error.explanation"] != "" ? objResponse["error.explanation"].ToString() : null;
                    // The card token is stored only in encrypted form via CryptoEngine.Encrypt,
                    // and a missing token stores null.
                    payLogDTO.Token = objResponse["sourceOfFunds.token"] != null && objResponse["sourceOfFunds.token"] != "" ? CryptoEngine.Encrypt(objResponse["sourceOfFunds.token"].ToString(), true) : null;
                    Logger.WriteLog("Gateway response encrypted token --> " + payLogDTO.Token);
                    // retVal becomes AddPayment2's result. The invoice steps below run whatever
                    // that result is, and an exception in them turns the return into false even
                    // after a successful insert.
                    retVal = PaymentGateway.AddPayment2(payLogDTO);
                    // Result is compared upper-cased, the same way BindResponse checks it.
                    if (payLogDTO.Result != null && payLogDTO.Result.ToUpper() == "SUCCESS")
                    {
                        // Marks the CRM invoice for this InvoiceNo and TransactionId. Both come
                        // from Session["PayDetails"] when it exists.
                        PaymentGateway.UpdateCrmInvoiceStatus(payLogDTO.InvoiceNo, payLogDTO.TransactionId, 2,100001);
                        // The receipt link is the configured ResultPage setting followed by "?q="
                        // and the encrypted text "PaymentID=" plus InvoiceNo.
                        string query = CITRAPG.Classes.Utilities.QueryStringEncryption.Encrypt("PaymentID=" + payLogDTO.InvoiceNo);
                        string resultpage = ConfigurationManager.AppSettings["ResultPage"] + "?q=" + query;

                        // Stores that link against the same invoice.
                        PaymentGateway.UpdateInvoiceRecieptURL(payLogDTO.InvoiceNo, resultpage);
                    }

                    Logger.WriteLog("Method : InserTransactionDetails --> Inserted Payment Response details to the database. DB Response = " + retVal.ToString());
                }
                else
                {
                    Logger.WriteLog("Method : InserTransactionDetails --> Cyber source response value is null or Namevalue collection is empty");
                }
            }
            catch (FaultException fe)
            {
                // FaultException is caught separately only to label the log entry. Both handlers
                // return false.
                Logger.WriteLog("Method : InserTransactionDetails --> Fault Exception Details: " + fe);
                retVal = false;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Method : InserTransactionDetails --> Exception Details: " + ex);
                retVal = false;
            }
            return retVal;
        }

      

        /// <summary>
        /// Builds a one-row PaymentReceipt table from payLogDTO, cardValid and
        /// Session["PayDetails"], and stores it in Session["Receipt"]. It relies on
        /// InserTransactionDetails having filled the DTO earlier in this request.
        /// </summary>
        private void SetPrint()
        {
            // Exceptions are logged and swallowed, and Session["Receipt"] then stays null as
            // BindResponse left it. A null Result, for example after the early Session["PAY"]
            // return, ends up here.
            try
            {
                if (payLogDTO.Result.ToUpper() == "SUCCESS")
                {
                    DataTable dt = new DataTable();
                    dt.TableName = "PaymentReceipt";
                    // Twenty string columns. LastName, Address1, State, PostalCode, City and
                    // Country are never filled below, so they stay DBNull in the row.
                    dt.Columns.Add(new DataColumn("Date", typeof(string)));
                    dt.Columns.Add(new DataColumn("OrderNumber", typeof(string)));
                    dt.Columns.Add(new DataColumn("CustomerNumber", typeof(string)));
                    dt.Columns.Add(new DataColumn("FirstName", typeof(string)));
                    dt.Columns.Add(new DataColumn("LastName", typeof(string)));
                    dt.Columns.Add(new DataColumn("Address1", typeof(string)));
                    dt.Columns.Add(new DataColumn("State", typeof(string)));
                    dt.Columns.Add(new DataColumn("PostalCode", typeof(string)));
                    dt.Columns.Add(new DataColumn("City", typeof(string)));
                    dt.Columns.Add(new DataColumn("Country", typeof(string)));
                    dt.Columns.Add(new DataColumn("Email", typeof(string)));
                    dt.Columns.Add(new DataColumn("Amount", typeof(string)));
                    dt.Columns.Add(new DataColumn("CardType", typeof(string)));
                    dt.Columns.Add(new DataColumn("CardNumber", typeof(string)));
                    dt.Columns.Add(new DataColumn("CardValidity", typeof(string)));
                    dt.Columns.Add(new DataColumn("AuthCode", typeof(string)));
                    dt.Columns.Add(new DataColumn("InvoiceNo", typeof(string)));
                    dt.Columns.Add(new DataColumn("DeclarationNumber", typeof(string)));
                    dt.Columns.Add(new DataColumn("Importer", typeof(string)));
                    dt.Columns.Add(new DataColumn("WaybillNo", typeof(string)));

                    DataRow dr = dt.NewRow();
                    // Uses 12-hour time with AM/PM, so 14:05 prints as "02:05 PM" after the
                    // day/month/year part.
                    dr["Date"] = payLogDTO.PaymentDate.ToString("dd/MM/yyyy hh:mm tt");
                    dr["OrderNumber"] = payLogDTO.OrderId;
                    // Customer and invoice columns come only from row 0 of Session["PayDetails"].
                    // Without it they stay DBNull.
                    if (Session["PayDetails"] != null)
                    {
                        DataTable PayDetail = (DataTable)Session["PayDetails"];
                        dr["Email"] = PayDetail.Rows[0]["Email"].ToString();
                        dr["CustomerNumber"] = PayDetail.Rows[0]["CustomerReference"].ToString();
                        dr["FirstName"] = PayDetail.Rows[0]["RequestorName"].ToString();
                        dr["InvoiceNo"] = PayDetail.Rows[0]["InvoiceNo"].ToString();
                        dr["DeclarationNumber"] = PayDetail.Rows[0]["DeclarationNumber"].ToString();
                        dr["Importer"] = PayDetail.Rows[0]["Importer"].ToString();
                        dr["WaybillNo"] = PayDetail.Rows[0]["WaybillNo"].ToString();
                    }
                    // The receipt shows order.amount rather than transaction.amount.
                    dr["Amount"] = payLogDTO.OrderAmount.ToString();
                    dr["CardType"] = payLogDTO.SofPCardBrand;
                    // Keeps the last four characters and pads back to the original length with
                    // '*'. For example, "1234567890123456" becomes "************3456", whatever
                    // masking the gateway's value already had.
                    dr["CardNumber"] = payLogDTO.SofPCardNumber.Substring(payLogDTO.SofPCardNumber.Length - 4).PadLeft(payLogDTO.SofPCardNumber.Length, '*');
                    dr["CardValidity"] = cardValid;
                    dr["AuthCode"] = payLogDTO.TransactionAuthorizationCode;
                    dt.Rows.Add(dr);
                    // Replaces the null that BindResponse set, so Session["Receipt"] is non-null
                    // only after this row was built successfully.
                    Session["Receipt"] = dt;
                    Logger.WriteLog("Method : SetPrint --> Data source set for report");
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Method : SetPrint-->" + ex.ToString());
            }
        }
        #endregion
    }
}
