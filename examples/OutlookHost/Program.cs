using System;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools;

namespace OutlookHost
{
    /// <summary>
    /// Does Outlook's part: starts an add-in on the stand-in Application as VSTO would, then
    /// takes typed commands for what a user does in Outlook.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            var application = new Application();
            var addIn = AddInRuntime.Load(typeof(Zenvelia.Outlook.ThisAddIn), application);
            Console.WriteLine("Add-in started: " + addIn.GetType().FullName);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var command = line.Trim();
                if (command == "quit")
                    break;
                if (command.Length > 0)
                    Console.WriteLine("Unknown command: " + command);
            }

            AddInRuntime.Unload(addIn);
            Console.WriteLine("Add-in shut down");
            return 0;
        }
    }
}
