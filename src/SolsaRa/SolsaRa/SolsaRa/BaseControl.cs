namespace SolsaRa
{
    /// <summary>
    /// Base of the pages that report to the user through the master page's MessageBox.
    /// </summary>
    public class BaseControl : System.Web.UI.Page
    {
        private WebUserControls.MessageBox MessageBox
        {
            get { return ((Master)Page.Master).MessageBoxControl; }
        }

        public void ShowSuccess(string msg, int timeOut)
        {
            MessageBox.ShowSuccess(msg, timeOut);
        }

        public void ShowWarning(string msg, int timeOut)
        {
            MessageBox.ShowWarning(msg, timeOut);
        }

        public void ShowError(string msg, int timeOut)
        {
            MessageBox.ShowError(msg, timeOut);
        }
    }
}
