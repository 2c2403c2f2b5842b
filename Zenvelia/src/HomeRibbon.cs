/*
 * Handles the Zenvelia group on Outlook's mail tab. Loading only writes a trace line. Each button
 * opens a modal MainWindow on a named view with a null second argument.
 */
using Zenvelia.Data;
using Zenvelia.Data.Logging;
using Zenvelia.Forms;

namespace Zenvelia
{
    public partial class HomeRibbon
    {
        private void HomeRibbon_Load(object sender, Microsoft.Office.Tools.Ribbon.RibbonUIEventArgs e)
        {
            Logger.TraceLine("HomeRibbon_Load");
        }

        private void btSettings_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            // ShowDialog blocks until the window is closed.
            MainWindow myNewMailConnection = new MainWindow("Settings", null);
            myNewMailConnection.ShowDialog();
        }

        private void btActivity_Click(object sender, Microsoft.Office.Tools.Ribbon.RibbonControlEventArgs e)
        {
            MainWindow myNewMailConnection = new MainWindow("ActivityControl", null);
            myNewMailConnection.ShowDialog();
        }
    }
}
