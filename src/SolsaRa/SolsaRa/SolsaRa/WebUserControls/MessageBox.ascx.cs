/*
 * Shows a Bootstrap-style alert panel. Every Show method sets the message text, chooses the CSS
 * class "alert alert-{type}" from the MessageType name and makes the panel visible, and
 * HideMessage hides it again. Overloads without a timeout pass AutoCloseTimeout.
 */
using System;
using System.Web.UI;

namespace SolsaRa.WebUserControls
{
    public partial class MessageBox : UserControl
    {
        /// <summary>
        /// Default timeout used by the overloads that take none; Show overwrites it with the last
        /// timeout passed, so later default calls reuse that value.
        /// </summary>
        public int AutoCloseTimeout = 10000;

        public string WrapperElementId { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Falls back to the id MessageBoxWrapper when the page sets none.
            if (string.IsNullOrEmpty(WrapperElementId))
                WrapperElementId = "MessageBoxWrapper";
        }

        public void ShowError(string message)
        {
            ShowError(message, AutoCloseTimeout);
        }

        public void ShowError(string message, int timeout)
        {
            Show(MessageType.danger, message, -1);
        }

        public void ShowErrorForPeriodTime(string message, int timeout)
        {
            Show(MessageType.danger, message, timeout);
        }
        public void ShowErrorWithTimeOut(string message, int timeout)
        {
            Show(MessageType.danger, message, timeout);
        }
        public void ShowInfo(string message)
        {
            ShowInfo(message, AutoCloseTimeout);
        }

        public void ShowInfo(string message, int timeout)
        {
            Show(MessageType.info, message, timeout);
        }

        public void ShowSuccess(string message)
        {
            ShowSuccess(message, AutoCloseTimeout);
        }

        public void ShowSuccess(string message, int timeout)
        {
            Show(MessageType.success, message, timeout);
        }

        public void ShowWarning(string message, int timeOut = 0)
        {
            // A timeout of 0 means use AutoCloseTimeout.
            if (timeOut == 0)
                timeOut = AutoCloseTimeout;

            Show(MessageType.warning, message, timeOut);
        }

        private void Show(MessageType messageType, string message, int timeout)
        {
            AutoCloseTimeout = timeout;
            AlertMessage.Text = message;
            // The enum names are lowercase CSS suffixes, so this yields alert-danger, alert-info,
            // alert-success or alert-warning.
            MessageBoxInterface.CssClass = string.Format("alert alert-{0}", messageType.ToString().ToLower());
            MessageBoxInterface.Visible = true;
        }

        public void HideMessage()
        {
            MessageBoxInterface.Visible = false;
        }

        #region Helper

        /// <summary>
        /// Member names become CSS class suffixes, so renaming one changes the class that is
        /// emitted.
        /// </summary>
        private enum MessageType
        {
            danger = 1,
            info = 2,
            success = 3,
            warning = 4
        }

        #endregion Helper
    }
}
