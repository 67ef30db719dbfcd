namespace SolsaRa
{
    public partial class PaymentResponseControl
    {
        protected global::System.Web.UI.WebControls.Panel pnlReceipt;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvPayment;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvpayDetails;

        protected PaymentReceiptControl PaymentReceiptControl;
    }
}
