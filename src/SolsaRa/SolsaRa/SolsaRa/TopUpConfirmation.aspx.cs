/*
 * Prepares a top-up payment that client script starts through the InsertPrepayment web method.
 * That method stores the gateway session id, then builds a one-row PayDetails table from the
 * contact record, the amount and any request details linked to the invoice. The table goes into
 * Session["PayDetails"]. AddPrepayment reads it there to insert a pending prepayment through
 * PaymentGateway, and ProcessACS reads it later for the PAY call. The caller gets back the string
 * "true" or "false", and failures are logged and reported through ShowError.
 */
using SolsaRa.ConsumeWebAPI;
using SolsaRa.DTO_s;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace SolsaRa
{
    public partial class TopUpConfirmation : System.Web.UI.Page
    {

        /// <summary>
        /// A static page method called from client script; it writes to the session, so the call
        /// has to carry the user's session.
        /// </summary>
        [WebMethod]
        public static string InsertPrepayment(string session, string contactID, string invoiceNo, string topupAmount)
        {
            bool blnResult = false;
            try
            {
                Logger.WriteLog(string.Empty);
                Logger.WriteLog(string.Empty);
                Logger.WriteLog("===================== Begins Prepayment Request Processing (Update) =====================");
                // Stores the gateway session id that ProcessACS later sends as session.id.
                HttpContext.Current.Session["SessionId"] = session;
                
                TopUpConfirmation topUp = new TopUpConfirmation();
                blnResult = topUp.InsertPrepayment(contactID, invoiceNo, topupAmount);

                Logger.WriteLog("---------------  Ends Prepayment Request Processing (Update)----------------------------  \n");
                // Returned as lowercase "true" or "false" for the script caller; any exception
                // also gives "false".
                return blnResult.ToString().ToLower();
            }
            catch (Exception exception)
            {
                Logger.WriteLog("Method : InsertPrepayment --> Exception Details: " + exception);
            }

            return false.ToString().ToLower();
            
        }

        /// <summary>
        /// Builds the PayDetails row, stores it in the session and then calls AddPrepayment,
        /// returning its result. If any step throws, it clears Session["PayDetails"] and returns
        /// false.
        /// </summary>
        private bool InsertPrepayment(string contactID, string invoiceNo, string topupAmount)
        {
            bool blnResult = false;
            try
            {
                ContactDTO contactDTO = new ContactDTO();
                contactDTO.ContactId = contactID;
                contactDTO.IsArabic = true;
                // contactInfo is dereferenced below, so a null result throws and ends in the
                // catch, which returns false.
                PaymentContactDTO contactInfo = PaymentGateway.GetContact(contactDTO);
                System.Data.DataTable dtPayDetails = new System.Data.DataTable();
                dtPayDetails.TableName = "PayDetails";
                dtPayDetails.Columns.Clear();
                // These column names are read by name in AddPrepayment and ProcessACS; renaming
                // one breaks those lookups.
                dtPayDetails.Columns.Add(new DataColumn("Email", typeof(string)));
                dtPayDetails.Columns.Add(new DataColumn("Amount", typeof(string)));
                dtPayDetails.Columns.Add(new DataColumn("reference_number", typeof(string)));
                dtPayDetails.Columns.Add(new DataColumn("transaction_uuid", typeof(string)));
                dtPayDetails.Columns.Add(new DataColumn("CustomerID", typeof(string)));
                dtPayDetails.Columns.Add(new DataColumn("InvoiceNo", typeof(string)));
                dtPayDetails.Columns.Add(new DataColumn("RequestorName", typeof(string)));
                dtPayDetails.Columns.Add(new DataColumn("CustomerReference", typeof(string)));
                dtPayDetails.Columns.Add(new DataColumn("DeclarationNumber", typeof(string)));
                dtPayDetails.Columns.Add(new DataColumn("Importer", typeof(string)));
                dtPayDetails.Columns.Add(new DataColumn("WaybillNo", typeof(string)));

                DataRow myRow = dtPayDetails.NewRow();
                // The invoice number is URL-decoded and trimmed, for example "INV%2D7 " becomes
                // "INV-7".
                string strInvoice = HttpUtility.UrlDecode(invoiceNo).Trim();
                // Blank contact fields get placeholder values, so the email, requestor name and
                // customer reference sent to the gateway are never empty.
                myRow["Email"] = (string.IsNullOrEmpty(contactInfo.Contact_Email)) ? "Not@Specified" : contactInfo.Contact_Email;
                // Only commas are removed: "1,250.50" becomes "1250.50", which AddPrepayment later
                // parses with Convert.ToDecimal.
                myRow["Amount"] = topupAmount.Replace(",", "");
                // reference_number becomes the gateway order id in the URL that ProcessACS builds
                // and in its order.reference field.
                myRow["reference_number"] = SetRandomNumber();
                myRow["transaction_uuid"] = Guid.NewGuid().ToString();
                myRow["CustomerID"] = contactID;
                myRow["InvoiceNo"] = strInvoice;
                myRow["RequestorName"] = (string.IsNullOrEmpty(contactInfo.Contact_FirstName)) ? "-NA-" : contactInfo.Contact_FirstName;
                myRow["CustomerReference"] = (string.IsNullOrEmpty(contactInfo.Account_No)) ? "-NA-" : contactInfo.Account_No;

                // The declaration, importer and waybill columns are filled only when there is an
                // invoice number and the lookup returns rows; otherwise they stay DBNull.
                if (!string.IsNullOrEmpty(strInvoice))
                {
                    ContactDTO customRequestDetails = new ContactDTO();
                    customRequestDetails.ServiceRequestID = strInvoice;
                    customRequestDetails.IsArabic = true;
                    List<RequestDetails> lstRequestDetails = PaymentGateway.getCustomRequestDetails(customRequestDetails);
                    if (lstRequestDetails.Count > 0)
                    {
                        // Each column joins the values of all returned requests with commas, so
                        // two requests give for example "D1,D2".
                        myRow["DeclarationNumber"] = string.Join(",", lstRequestDetails.Select(p => p.DecNumber));
                        myRow["Importer"] = string.Join(",", lstRequestDetails.Select(p => p.ImporterName));
                        myRow["WaybillNo"] = string.Join(",", lstRequestDetails.Select(p => p.WaybillNo));

                    }
                }

                dtPayDetails.Rows.Add(myRow);

                if (dtPayDetails != null)
                {
                    if (dtPayDetails.Rows.Count > 0)
                    {
                        Session["PayDetails"] = dtPayDetails;
                    }
                }

                // AddPrepayment reads the table back from the session, so the session write above
                // has to happen first.
                blnResult = AddPrepayment();
                return blnResult;
            }
            catch (Exception exception)
            {
                Session["PayDetails"] = null;
                Logger.WriteLog("Method : InsertPrepayment --> Exception Details: " + exception);
                ShowError("Sorry, an error occurred while processing the operation");
                return false;
            }
        }

        public void ShowError(string msg)
        {
            var master = Page.Master as Master;
            if (master != null)
                master.MessageBoxControl.ShowError(msg);
        }

        /// <summary>
        /// Builds an order id from the whole seconds between the Unix epoch and the local time now,
        /// followed by a random number from 100 to 998. For example 1700000000.42 seconds gives
        /// "1700000000", and a draw of 512 gives "1700000000512". Two calls in the same second give
        /// the same id if their random parts match.
        /// </summary>
        private string SetRandomNumber()
        {
            DateTime dateValue1 = new DateTime(1970, 1, 1);
            DateTime dateValue2 = DateTime.Now;
            TimeSpan span = dateValue2 - dateValue1;
            double DiffSeconds = span.TotalSeconds;
            string strvalue = DiffSeconds.ToString();
            if (strvalue.IndexOf(".") >= 0)
            {
                strvalue = strvalue.Substring(0, strvalue.IndexOf("."));
            }
            Random random = new Random();
            int Value = random.Next(100, 999);
            string orderID = (strvalue + Value.ToString()).Trim();
            Logger.WriteLog("\nMethod : SetRandomNumber --> Generated order ID = " + orderID);
            return orderID;
        }

        /// <summary>
        /// Resolves this machine's host name and keeps the last IPv4 address in the list. It
        /// returns an empty string when there is none or when resolution throws.
        /// </summary>
        private string GetIPAddress()
        {
            string ipAddress = string.Empty;
            try
            {
                IPAddress[] ipv4Addresses = Array.FindAll(Dns.GetHostAddresses(Dns.GetHostName()), a => a.AddressFamily == AddressFamily.InterNetwork);
                foreach (var item in ipv4Addresses)
                {
                    if (item.AddressFamily == AddressFamily.InterNetwork)
                    {
                        ipAddress = item.ToString();
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.WriteLog("Method : GetIPAddress --> Exception Details: " + exception);
            }
            return ipAddress.Trim();
        }

        /// <summary>
        /// Inserts a pending prepayment built from row 0 of PayDetails through
        /// PaymentGateway.AddPrePayment2, with PREPAYMENT_ID set to -1 and PAYMENT_RESULT set to
        /// null. A missing session table or a failed insert is turned into an exception, which is
        /// logged, shown through ShowError and returned as false.
        /// </summary>
        public bool AddPrepayment()
        {
            bool result = false;
            try
            {
                string currencyCode = ConfigurationManager.AppSettings["CURRENCY"].ToString().Trim();
                if (Session["PayDetails"] != null)
                {
                    System.Data.DataTable dt = (System.Data.DataTable)(Session["PayDetails"]);
                    PrepaymentDTO2 objPrepaymentDTO = new PrepaymentDTO2();
                    if (dt != null)
                    {
                        if (dt.Rows.Count > 0)
                        {
                            Session["PageRefresh"] = null;
                            objPrepaymentDTO.TRANSACTION_ID = dt.Rows[0]["transaction_uuid"].ToString();
                            objPrepaymentDTO.ORDER_ID = dt.Rows[0]["reference_number"].ToString();
                            objPrepaymentDTO.CUSTOMER_ID = dt.Rows[0]["CustomerID"].ToString();
                            // Convert.ToDecimal parses with the current culture; the string has
                            // already had its commas removed by InsertPrepayment.
                            objPrepaymentDTO.AMOUNT = Convert.ToDecimal(dt.Rows[0]["Amount"].ToString());
                            objPrepaymentDTO.PREPAYMENT_DATE = DateTime.Now;
                            objPrepaymentDTO.PREPAYMENT_ID = -1;
                            objPrepaymentDTO.LAST_UPDATED_USER_ID = dt.Rows[0]["CustomerID"].ToString();
                            objPrepaymentDTO.LAST_UPDATED_DATE = DateTime.Now;
                            objPrepaymentDTO.IS_ACTIVE = 1;
                            objPrepaymentDTO.INVOICE_NO = dt.Rows[0]["InvoiceNo"].ToString();
                            objPrepaymentDTO.PAYMENT_RESULT = null;

                        }
                    }
                    Logger.WriteLog("\nMethod : AddPrepayment --> Begin inserting PrePayment details to the database");
                    result = PaymentGateway.AddPrePayment2(objPrepaymentDTO);
                    if (!result)
                    {
                        Logger.WriteLog("\nMethod : AddPrepayment -->  Prepayment Insert failed,Plese check exception_log for more details");
                        result = false;
                    }
                    else
                    {
                        Logger.WriteLog("\nMethod : AddPrepayment -->  Successfully inserted Prepayment details");
                        Logger.WriteLog("\nIIS SessionID : [hidden]");
                        Logger.WriteLog("\nTransactionID :" + dt.Rows[0]["transaction_uuid"].ToString());
                        Logger.WriteLog("\nOrderID :" + dt.Rows[0]["reference_number"].ToString());
                        Logger.WriteLog("\namount :" + dt.Rows[0]["Amount"].ToString());
                        Logger.WriteLog("\ncurrency :" + currencyCode);

                        result = true;
                    }

                }
                else
                {
                    ShowError("Sorry, an error occurred while processing the operation");
                    result = false;
                    Logger.WriteLog("\nMethod : AddPrepayment -->  Error : Paydetails is null");
                }

                if (!result)
                {
                    // Throwing sends every failure through the catch below, which logs it and
                    // shows the error message.
                    throw new Exception("Prepayment Error");
                }
                return result;
            }
            catch (Exception exception)
            {
                Logger.WriteLog("Method : AddPrepayment --> Exception Details: " + exception);
                ShowError("Sorry, an error occurred while processing the operation");
                return result;
            }
        }
    }
}
