// Stand-in for Outlook's object model (Microsoft.Office.Interop.Outlook): plain classes holding
// their state in memory, with only the members the add-ins call. Not Outlook.
namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// As in Outlook, every Application reaches the one running instance.
    /// </summary>
    public class Application
    {
        private static readonly Instance running = new Instance();

        public string Version => running.Version;

        private class Instance
        {
            public string Version = "16.0.0.0";
        }
    }

    public class Explorer
    {
    }

    public class Inspector
    {
    }
}
