using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Outlook;

namespace Zenvelia.Tests
{
    /// <summary>
    /// Starts the current add-in once per test run, as the host example does.
    /// </summary>
    public static class Host
    {
        private static OutlookAddInBase addIn;

        public static OutlookAddInBase Start()
        {
            lock (typeof(Host))
            {
                if (addIn == null)
                    addIn = AddInRuntime.Load(typeof(Zenvelia.Outlook.ThisAddIn), new Application());
                return addIn;
            }
        }
    }
}
