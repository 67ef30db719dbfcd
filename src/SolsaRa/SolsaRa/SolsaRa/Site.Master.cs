/*
 * Master page whose MessageBox control BaseControl reaches through Page.Master.
 */
using System.Web.UI;

namespace SolsaRa
{
    public class Master : MasterPage
    {
        public WebUserControls.MessageBox MessageBoxControl;
    }
}
