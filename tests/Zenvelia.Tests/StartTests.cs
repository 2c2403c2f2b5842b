/*
 * Checks start-up side effects of the newer add-in. After Host.Start, the AddinInitializer
 * registered in the service container has written a log header with the Windows, Outlook and
 * add-in versions. ValvatecListener writes each line as a stamp, a '|' and the message.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools;
using Valvatec.Services;
using Zenvelia.Outlook;
using Zenvelia.SDK.Logging;
using Xunit;

namespace Zenvelia.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartedAddInRegistersItselfAndWritesLogHeader()
        {
            var addIn = Host.Start();

            // The initializer is found in Container.Collection by service type name, and its
            // registered instance is the one that wrote the log.
            var initializer = (AddinInitializer)Container.Collection
                .First(x => x.ServiceType.Name.Contains("AddinInitializer")).ImplementationInstance;
            var log = File.ReadAllText(initializer.logPath);
            Assert.Contains("Current Windows Version: " + initializer.windowsVersion + " with Outlook Version " + new Application().Version, log);
            Assert.Contains("Current Add-In Version: " + initializer.addinVersion, log);
        }

        [Fact]
        public void LogLineCarriesStampAndMessage()
        {
            var path = Path.GetTempFileName();
            using (var listener = new ValvatecListener("1", "2", "3", path))
            {
                listener.WriteLine("hello");
            }
            var last = File.ReadAllLines(path).Last();
            // The stamp may hold anything but '|', and the line ends with the message.
            Assert.Matches(new Regex(@"^[^|]+\|hello$"), last);
        }
    }
}
