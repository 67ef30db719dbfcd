using System;
using System.Data;
using System.Web.UI;

namespace SolsaRa
{
    /// <summary>
    /// Shows the receipt that PaymentResponseControl.SetPrint leaves in Session["Receipt"].
    /// </summary>
    public class PaymentReceiptControl : UserControl
    {
        protected System.Web.UI.WebControls.DetailsView ReceiptView;

        protected void Page_Load(object sender, EventArgs e)
        {
            ReceiptView.DataSource = Session["Receipt"] as DataTable;
            ReceiptView.DataBind();
        }
    }
}
