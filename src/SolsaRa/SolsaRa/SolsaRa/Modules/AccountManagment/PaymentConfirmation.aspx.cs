/*
 * Records a card prepayment when client script calls the page. The static web method stores the
 * session id it is given, rounds the amount and calls the instance InsertPrepayment. That method
 * fetches the contact, builds a one-row "PayDetails" DataTable with a generated order number and
 * transaction GUID, and keeps the table in Session. AddPrepayment then reads row 0 into a
 * PrepaymentDTO2 and sends it to PaymentGateway.AddPrePayment2, so the table must be in Session
 * first. Failures are logged and come back to the client as the string "false".
 */
using SolsaRa.DTO_s;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net;
using System.Web;
using System.Web.Services;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Web.UI.WebControls;
using SolsaRa.ConsumeWebAPI;

namespace SolsaRa.Modules.AccountManagment
{
    public class PaymentConfirmation : System.Web.UI.Page
    {
        /// <summary>
        /// Protected fields whose names match control IDs in the page markup; ASP.NET wires them up
        /// when it builds the page from that markup.
        /// </summary>
        protected HtmlGenericControl dvPayment;
        protected HtmlGenericControl dvpayDetails;
        protected HtmlGenericControl dvOneTimeTopUpAmount;
        protected Label Label1;
        protected HtmlGenericControl dvNewCard;
        protected Label Label2;
        protected Label lblExpiry;
        protected Label lblCVC;
        protected HtmlGenericControl dvPayButton;
        protected Button btnPayNow;

        /// <summary>
        /// Page web method for client script; it returns "true" or "false" as lower-case text
        /// rather than a bool, and any exception becomes "false".
        /// </summary>
        [WebMethod]
        public static string InsertPrepayment(string session, string contactID, string invoiceNo, string topupAmount)
        {
            bool returnValue = false;
            try
            {
                Logger.WriteLog(string.Empty);
                Logger.WriteLog(string.Empty);
                Logger.WriteLog("===================== Begins Prepayment Request Processing (Update) =====================");
                // Saves the client-supplied session id before any other work, so code reached
                // later in this request can read it from Session.
                HttpContext.Current.Session["SessionId"] = session;

                // A static method has no page instance, so a fresh one is created to reach the
                // instance overload and its Session access.
                PaymentConfirmation obj = new PaymentConfirmation();
                // Parses as double and rounds to three places, e.g. "12.34567" becomes 12.346 and
                // then "12.346"; text that does not parse throws and yields "false".
                string amount = Math.Round(Convert.ToDouble(topupAmount), 3).ToString();
                returnValue = obj.InsertPrepayment(contactID, invoiceNo, amount);

                Logger.WriteLog("---------------  Ends Prepayment Request Processing (Update)----------------------------  \n");

                return returnValue.ToString().ToLower();
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Method : InsertPrepayment --> Exception Details: " + ex);
                return false.ToString().ToLower();
            }
        }

        /// <summary>
        /// Builds the payment row for one contact and invoice, stores it in Session, then inserts
        /// the prepayment; returns AddPrepayment's result, or false after clearing PayDetails if
        /// anything throws.
        /// </summary>
        private bool InsertPrepayment(string contactID, string invoiceNo, string topupAmount)
        {
            bool returnValue = false;
            try
            {
                ContactDTO Contactobj = new ContactDTO();
                Contactobj.ContactId = contactID;
                Contactobj.IsArabic = true;
                // Fetched with IsArabic set; its e-mail, first name and account number fill the
                // row below.
                PaymentContactDTO objContact = PaymentGateway.GetContact(Contactobj);
                // Only the nine PaymentContactDTO members not marked JsonIgnore appear in this log
                // line.
                Logger.WriteLog("\nMethod : InsertPrepayment ---> " + Newtonsoft.Json.JsonConvert.SerializeObject(objContact));

                // These column names are the keys AddPrepayment reads back from row 0, so renaming
                // one needs the same change there.
                DataTable dt = new DataTable();
                dt.TableName = "PayDetails";
                dt.Columns.Clear();
                dt.Columns.Add(new DataColumn("Email", typeof(string)));
                dt.Columns.Add(new DataColumn("Amount", typeof(string)));
                dt.Columns.Add(new DataColumn("reference_number", typeof(string)));
                dt.Columns.Add(new DataColumn("transaction_uuid", typeof(string)));
                dt.Columns.Add(new DataColumn("CustomerID", typeof(string)));
                dt.Columns.Add(new DataColumn("InvoiceNo", typeof(string)));
                dt.Columns.Add(new DataColumn("RequestorName", typeof(string)));
                dt.Columns.Add(new DataColumn("CustomerReference", typeof(string)));
                dt.Columns.Add(new DataColumn("DeclarationNumber", typeof(string)));
                dt.Columns.Add(new DataColumn("Importer", typeof(string)));
                dt.Columns.Add(new DataColumn("WaybillNo", typeof(string)));

                DataRow dr = dt.NewRow();
                // URL-decoded and trimmed, e.g. "INV%2F12" becomes "INV/12"; a blank result skips
                // the request lookup below.
                string invNo = HttpUtility.UrlDecode(invoiceNo).Trim();
                // Null or empty contact fields are replaced by fixed placeholders, so Email,
                // RequestorName and CustomerReference never hold null.
                dr["Email"] = String.IsNullOrEmpty(objContact.Contact_Email) ? "Not@Specified" : objContact.Contact_Email;
                // Strips commas so AddPrepayment can convert the text to decimal.
                dr["Amount"] = topupAmount.Replace(",", "");
                // The order number is a timestamp plus random digits; the transaction id beside it
                // is a fresh GUID on each call.
                dr["reference_number"] = SetRandomNumber();
                dr["transaction_uuid"] = Guid.NewGuid().ToString();
                dr["CustomerID"] = contactID;
                dr["InvoiceNo"] = invNo;
                dr["RequestorName"] = String.IsNullOrEmpty(objContact.Contact_FirstName) ? "-NA-" : objContact.Contact_FirstName;
                dr["CustomerReference"] = String.IsNullOrEmpty(objContact.Account_No) ? "-NA-" : objContact.Account_No;
                if (!string.IsNullOrEmpty(invNo))
                {
                    ContactDTO requestObj = new ContactDTO();
                    requestObj.ServiceRequestID = invNo;
                    requestObj.IsArabic = true;
                    List<RequestDetails> lstRequest = SolsaRa.ConsumeWebAPI.PaymentGateway.getCustomRequestDetails(requestObj);
                    // Several request rows are joined with commas, e.g. declaration numbers D1 and
                    // D2 become "D1,D2"; with no rows, these three columns stay DBNull.
                    if (lstRequest.Count > 0)
                    {
                        dr["DeclarationNumber"] = string.Join(",", lstRequest.Select(p => p.DecNumber));
                        dr["Importer"] = string.Join(",", lstRequest.Select(p => p.ImporterName));
                        dr["WaybillNo"] = string.Join(",", lstRequest.Select(p => p.WaybillNo));
                    }
                }
                dt.Rows.Add(dr);

                if (dt != null && dt.Rows.Count > 0)
                {
                    Session["PayDetails"] = dt;
                }
                returnValue = AddPrepayment();

                return returnValue;
            }
            catch (Exception ex)
            {
                Session["PayDetails"] = null;
                Logger.WriteLog("Method : InsertPrepayment --> Exception Details: " + ex);
                ShowError("Sorry, an error occurred while processing the operation");
                return false;
            }
        }

        /// <summary>
        /// Shows the message only when the page's master is of type Master; otherwise nothing is
        /// displayed.
        /// </summary>
        public void ShowError(string msg)
        {
            if (this.Page.Master is Master master)
            {
                master.MessageBoxControl.ShowError(msg);
            }
        }

        /// <summary>
        /// Builds the order number from the whole seconds between the Unix epoch and the local
        /// current time, followed by three random digits.
        /// </summary>
        private string SetRandomNumber()
        {
            DateTime epochStart = new DateTime(1970, 1, 1);
            DateTime now = DateTime.Now;
            TimeSpan timeSpan = now - epochStart;
            String timestamp = timeSpan.TotalSeconds.ToString();
            // Cuts off the fractional part, e.g. 1700000000.52 becomes 1700000000.
            if (timestamp.IndexOf(".") >= 0)
            {
                timestamp = timestamp.Substring(0, timestamp.IndexOf("."));
            }
            Random Numgen = new Random();
            // Next(100, 999) yields 100 to 998, so exactly three digits are appended, e.g.
            // "1700000000" + "457" gives "1700000000457".
            string ordId = (timestamp + Numgen.Next(100, 999).ToString()).Trim();
            Logger.WriteLog("\nMethod : SetRandomNumber --> Generated order ID = " + ordId);
            return ordId;
        }

        private string GetIPAddress()
        {
            string RetVal = string.Empty;
            try
            {
                System.Net.IPAddress[] host = Dns.GetHostAddresses(Dns.GetHostName());
                foreach (System.Net.IPAddress ip in host)
                {
                    if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        RetVal = ip.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Method : GetIPAddress --> Exception Details: " + ex);
            }
            return RetVal.Trim();
        }

        /// <summary>
        /// Reads row 0 of PayDetails into a PrepaymentDTO2 and inserts it; every failure ends in
        /// the catch, which logs, shows an error and returns false.
        /// </summary>
        public bool AddPrepayment()
        {
            bool ReVal = false;
            try
            {
                // A missing CURRENCY setting throws here, which returns false before any insert;
                // the value itself is only logged.
                String Currency = System.Configuration.ConfigurationManager.AppSettings["CURRENCY"].ToString().Trim();
                if (Session["PayDetails"] != null)
                {
                    DataTable dt = (DataTable)Session["PayDetails"];
                    PrepaymentDTO2 obj = new PrepaymentDTO2();
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        Session["PageRefresh"] = null;
                        obj.TRANSACTION_ID = dt.Rows[0]["transaction_uuid"].ToString();
                        obj.ORDER_ID = dt.Rows[0]["reference_number"].ToString();
                        obj.CUSTOMER_ID = dt.Rows[0]["CustomerID"].ToString();
                        obj.AMOUNT = Convert.ToDecimal(dt.Rows[0]["Amount"].ToString());
                        obj.PREPAYMENT_DATE = DateTime.Now;
                        obj.PREPAYMENT_ID = -1;
                        obj.LAST_UPDATED_USER_ID = dt.Rows[0]["CustomerID"].ToString();
                        obj.LAST_UPDATED_DATE = DateTime.Now;
                        obj.IS_ACTIVE = 1;
                        obj.INVOICE_NO = dt.Rows[0]["InvoiceNo"].ToString();
                        obj.PAYMENT_RESULT = null;
                    }

                    Logger.WriteLog("\nMethod : AddPrepayment --> Begin inserting PrePayment details to the database");

                    // A false result is logged, then turned into an exception below, so the caller
                    // sees false.
                    bool result = PaymentGateway.AddPrePayment2(obj);
                    if (!result)
                    {
                        Logger.WriteLog("\nMethod : AddPrepayment -->  Prepayment Insert failed,Plese check exception_log for more details");
                        ReVal = false;
                    }
                    else
                    {
                        Logger.WriteLog("\nMethod : AddPrepayment -->  Successfully inserted Prepayment details");

                        Logger.WriteLog("\nIIS SessionID : [hidden]");
                        Logger.WriteLog("\nTransactionID :" + dt.Rows[0]["transaction_uuid"].ToString());
                        Logger.WriteLog("\nOrderID :" + dt.Rows[0]["reference_number"].ToString());
                        Logger.WriteLog("\namount :" + dt.Rows[0]["Amount"].ToString());
                        Logger.WriteLog("\ncurrency :" + Currency);

                        ReVal = true;
                    }
                }
                else
                {
                    ShowError("Sorry, an error occurred while processing the operation");
                    ReVal = false;
                    Logger.WriteLog("\nMethod : AddPrepayment -->  Error : Paydetails is null");
                }
                if (!ReVal)
                {
                    throw new Exception("Prepayment Error");
                }
                return ReVal;
            }
            catch (Exception ex)
            {
                Logger.WriteLog("Method : AddPrepayment --> Exception Details: " + ex);
                ShowError("Sorry, an error occurred while processing the operation");
                return ReVal;
            }
        }
    }
}
