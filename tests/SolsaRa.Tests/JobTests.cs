using System.Linq;
using SolsaRa.ConsumeWebAPI;
using SolsaRa.DTO_s;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SolsaRa.Tests
{
    public class JobTests
    {
        private const string ValidCard = "4111111111111111";

        [Fact]
        public void TopUpConfirmation_InsertPrepayment_RecordsThePrepayment()
        {
            var browser = new Browser();
            // "true" means the prepayment was accepted; its record must carry the contact, the
            // invoice and the amount 12.5.
            Assert.Equal("true", browser.InsertPrepayment("TopUpConfirmation.aspx", "SESSION1", Browser.Contact, "12.5"));

            var prepayment = browser.Records("prepayment").Single();
            Assert.Equal(Browser.Contact, (string)prepayment["CUSTOMER_ID"]);
            Assert.Equal(Browser.Invoice, (string)prepayment["INVOICE_NO"]);
            Assert.Equal(12.5m, (decimal)prepayment["AMOUNT"]);
            // The session cookie's value must never appear in the site's own log.
            Assert.DoesNotContain(browser.SessionCookie, Browser.SiteLog());
        }

        [Fact]
        public void PaymentConfirmation_InsertPrepayment_RoundsTheAmountToThreePlaces()
        {
            var browser = new Browser();
            Assert.Equal("true", browser.InsertPrepayment("Modules/AccountManagment/PaymentConfirmation.aspx", "SESSION1", Browser.Contact, "10.12345"));

            // 10.12345 is expected back as 10.123, so the stored amount keeps three decimal
            // places.
            Assert.Equal(10.123m, (decimal)browser.Records("prepayment").Single()["AMOUNT"]);
        }

        [Fact]
        public void ProcessACS_PaysWithTheCardSession_RecordsTheAcsStatusAndSendsToPaymentResponse()
        {
            var browser = new Browser();
            browser.InsertPrepayment("TopUpConfirmation.aspx", browser.CardSession(ValidCard, "12", "39"), Browser.Contact, "12.5");
            // This order ID links the prepayment to the ACS status record checked below.
            string order = (string)browser.Records("prepayment").Single()["ORDER_ID"];

            string answer = browser.Get("Modules/AccountManagment/ProcessACS.aspx");

            Assert.Contains("window.parent.location.href = 'PaymentResponse.aspx'", answer);
            var status = browser.Records("prepayment ACS status").Single();
            Assert.Equal(order, (string)status["ORDER_ID"]);
            Assert.Equal("APPROVED", (string)status["ACS_GATEWAY_CODE"]);
        }

        [Fact]
        public void PaymentResponse_Success_ShowsTheReceiptAndMarksTheInvoicePaid()
        {
            var browser = new Browser();
            string page = browser.Pay(ValidCard, "12", "39");

            Assert.Contains("alert alert-success", page);
            Assert.Contains("Thank you, your payment was successful", page);
            // Only the card's last four digits, 1111, may show on the receipt, the rest masked
            // with asterisks.
            Assert.Contains("************1111", page);
            Assert.Contains(Browser.Invoice, page);
            Assert.Equal("SUCCESS", (string)browser.Records("payment").Single()["Result"]);
            var status = browser.Records("invoice status").Single();
            Assert.Equal(Browser.Invoice, (string)status["Invoice_Number"]);
            // The status code this test expects the paid invoice to be recorded with.
            Assert.Equal(100001, (int)status["StatusCode"]);
            var receipt = browser.Records("receipt url").Single();
            Assert.Equal(Browser.Invoice, (string)receipt["InvoiceNo"]);
            // The receipt URL must carry its query in a q parameter.
            Assert.Contains("?q=", (string)receipt["ReceiptUrl"]);
        }

        [Fact]
        public void Update3DSCheckStatus_RecordsTheStatusOfAnOrderWithAPrepayment()
        {
            var browser = new Browser();
            browser.InsertPrepayment("TopUpConfirmation.aspx", "SESSION1", Browser.Contact, "12.5");
            string order = (string)browser.Records("prepayment").Single()["ORDER_ID"];

            Assert.True(PaymentGateway.Update3DSCheckStatus(new PrepaymentStatusDTO2 { OrderID = order, GatewayCode = "AUTHENTICATION_SUCCESSFUL", SecureID = "3DS-1" }));
            Assert.Equal("AUTHENTICATION_SUCCESSFUL", (string)browser.Records("prepayment TDS status").Single()["TDS_GATEWAY_CODE"]);
        }
    }
}
