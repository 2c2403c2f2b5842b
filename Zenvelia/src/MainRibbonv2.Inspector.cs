using Microsoft.Office.Interop.Outlook;
using Zenvelia.Data;
using Zenvelia.Forms;

namespace Zenvelia
{
    public partial class MainRibbonv2
    {
        /// <summary>
        /// Sets up the ribbon for the inspector it is shown in: its mail, the mail's send and the
        /// inspector's close, and the windows its buttons open. GetVisible calls this for every
        /// control, so an inspector already set up is left as it is.
        /// </summary>
        private void InitializeRibbon(Inspector inspector)
        {
            if (inspector.GetHashCode() == _InspectorerHashCode)
            {
                return;
            }
            _InspectorerHashCode = inspector.GetHashCode();

            item = inspector.CurrentItem as MailItem;
            No = new NextObject(item);
            if (item != null)
            {
                ((ItemEvents_10_Event)item).Send += MailItem_Send;
            }
            ((InspectorEvents_10_Event)inspector).Close += Inspector_Close;

            Wrapper.Init(No);
        }
    }
}
