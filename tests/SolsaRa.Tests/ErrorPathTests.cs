using System.Linq;
using SolsaRa.ConsumeWebAPI;
using SolsaRa.DTO_s;
using Xunit;

namespace SolsaRa.Tests
{
    public class ErrorPathTests
    {
        [Fact]
        public void InsertPrepayment_UnknownContact_AnswersFalseAndRecordsNothing()
        {
            var browser = new Browser();
            // A contact ID other than Browser.Contact must make the page method answer "false" and
            // leave no prepayment record.
            Assert.Equal("false", browser.InsertPrepayment("TopUpConfirmation.aspx", "SESSION1", "00000000-0000-0000-0000-000000000000", "12.5"));
            Assert.Empty(browser.Records("prepayment"));
        }

        [Fact]
        public void ProcessACS_NoPrepaymentInTheSession_SendsNothingToTheGateway()
        {
            var browser = new Browser();
            string answer = browser.Get("Modules/AccountManagment/ProcessACS.aspx");

            // No prepayment was inserted in this browser's session, so the answer must not lead on
            // to the response page.
            Assert.DoesNotContain("PaymentResponse.aspx", answer);
            Assert.Empty(browser.Records("gateway PAY"));
        }

        [Theory]
        [InlineData("4111111111111112", "12", "39")]
        [InlineData("4111111111111111", "01", "20")]
        public void PaymentResponse_DeclinedOrExpiredCard_ShowsTheDecline(string number, string month, string year)
        {
            var browser = new Browser();
            string page = browser.Pay(number, month, year);

            Assert.Contains("alert alert-danger", page);
            Assert.Contains("The payment is declined, please try again later", page);
            Assert.Equal("FAILURE", (string)browser.Records("payment").Single()["Result"]);
            Assert.Empty(browser.Records("invoice status"));
        }

        [Fact]
        public void PaymentResponse_OpenedTwice_LogsThePaymentOnce()
        {
            var browser = new Browser();
            browser.Pay("4111111111111111", "12", "39");
            // Opens the response page a second time in the same session; it must show no alert and
            // add no payment record.
            string again = browser.Get("Modules/AccountManagment/PaymentResponse.aspx");

            Assert.DoesNotContain("alert alert-", again);
            Assert.Single(browser.Records("payment"));
        }

        [Fact]
        public void Update3DSCheckStatus_UnknownOrder_False()
        {
            Assert.False(PaymentGateway.Update3DSCheckStatus(new PrepaymentStatusDTO2 { OrderID = "no-such-order", GatewayCode = "AUTHENTICATION_FAILED" }));
        }
    }
}
