/*
 * Loads the add-in through AddInRuntime on one shared Application and keeps the ribbon object it
 * exposes. It then reads console lines: each line is split into a command and the rest, Run acts
 * on the current item, and errors are printed without ending the loop. Ribbon commands reread the
 * markup for the current window every time, run its onLoad, and reach the callbacks by reflection
 * with RibbonControl objects built from the markup. Quit or end of input unloads the add-in.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools;
using Exception = System.Exception;

namespace OutlookHost
{
    /// <summary>
    /// Does Outlook's part: starts an add-in on the stand-in Application as VSTO would, then
    /// takes typed commands for what a user does in Outlook.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Printed at start and again for an unknown command.
        /// </summary>
        private const string Commands = "compose [appointment] | to <name; name> | subject <text> | attach <path> | ribbon | click <tag> | send | sent | open <n> | show | quit";

        /// <summary>
        /// One Application serves both the add-in and the commands, so both see the same items and
        /// folders.
        /// </summary>
        private static readonly Application application = new Application();
        private static IRibbonExtensibility ribbon;
        /// <summary>
        /// dynamic lets mail and appointment members resolve at run time; it stays null until
        /// compose or open.
        /// </summary>
        private static dynamic item;

        /// <summary>
        /// The main thread runs as a single-threaded apartment, which COM interop and WPF windows
        /// require.
        /// </summary>
        [STAThread]
        public static int Main(string[] args)
        {
            // "old" starts the older add-in (Zenvelia) instead of the current one.
            var addInType = args.Length > 0 && args[0] == "old" ? typeof(Zenvelia.ThisAddIn) : typeof(Zenvelia.Outlook.ThisAddIn);
            var addIn = AddInRuntime.Load(addInType, application);
            ribbon = AddInRuntime.GetRibbon(addIn);
            Console.WriteLine("Add-in started: " + addIn.GetType().FullName);
            Console.WriteLine("Commands: " + Commands);

            string line;
            // ReadLine returns null at end of input, which ends the loop just as quit does.
            while ((line = Console.ReadLine()) != null)
            {
                // Splits at the first space only: "subject hello world" gives "subject" and "hello
                // world".
                var words = line.Trim().Split(new[] { ' ' }, 2);
                // Matches exactly and is case-sensitive.
                if (words[0] == "quit")
                    break;
                try
                {
                    Run(words[0], words.Length > 1 ? words[1].Trim() : "");
                }
                catch (Exception ex)
                {
                    // MethodInfo.Invoke wraps a callback's exception in TargetInvocationException,
                    // so the inner message is the one shown.
                    Console.WriteLine("Error: " + (ex is TargetInvocationException ? ex.InnerException : ex).Message);
                }
            }

            AddInRuntime.Unload(addIn);
            Console.WriteLine("Add-in shut down");
            return 0;
        }

        private static void Run(string command, string argument)
        {
            switch (command)
            {
                // A blank line does nothing.
                case "":
                    break;
                case "compose":
                    // Any argument other than "appointment" composes a mail.
                    item = application.CreateItem(argument == "appointment" ? OlItemType.olAppointmentItem : OlItemType.olMailItem);
                    item.Display();
                    Console.WriteLine("Composing a new " + (argument == "appointment" ? "appointment" : "mail"));
                    break;
                case "to":
                    // Example: "A; ; B" adds A and B, and the empty part is dropped.
                    foreach (var name in argument.Split(';').Select(x => x.Trim()).Where(x => x.Length > 0))
                        item.Recipients.Add(name);
                    break;
                case "subject":
                    item.Subject = argument;
                    break;
                case "attach":
                    item.Attachments.Add(argument);
                    break;
                case "ribbon":
                    ShowRibbon();
                    break;
                case "click":
                    Click(argument);
                    break;
                case "send":
                    item.Send();
                    // If the item's inspector is still the active one after Send, the send is
                    // reported as cancelled.
                    Console.WriteLine(item.GetInspector == application.ActiveInspector() ? "Send cancelled: the item stays open" : "Sent");
                    break;
                case "sent":
                    var sent = application.Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail).Items;
                    // The folder's items are indexed from 1 to Count.
                    for (int i = 1; i <= sent.Count; i++)
                        Console.WriteLine(i + ": " + ((dynamic)sent[i]).Subject);
                    break;
                case "open":
                    // int.Parse throws on text that is not a number; the loop in Main catches it.
                    item = application.Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail).Items[int.Parse(argument)];
                    item.Display();
                    Console.WriteLine("Opened: " + item.Subject);
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("Unknown command. " + Commands);
                    break;
            }
        }

        /// <summary>
        /// The ribbon Outlook asks for in the current window: the explorer's without an open item.
        /// </summary>
        private static XDocument WindowRibbon(out object context)
        {
            string ribbonId;
            if (item == null)
                ribbonId = "Microsoft.Outlook.Explorer";
            else if (item is AppointmentItem)
                ribbonId = "Microsoft.Outlook.Appointment";
            else
                ribbonId = ((MailItem)item).SentOn.Year < 4501 ? "Microsoft.Outlook.Mail.Read" : "Microsoft.Outlook.Mail.Compose";
            // The context is the explorer when no item is open, otherwise the item's inspector.
            context = item == null ? (object)application.ActiveExplorer() : item.GetInspector;

            // No ribbon, or empty markup for this id, means no document.
            var markup = ribbon?.GetCustomUI(ribbonId);
            if (string.IsNullOrEmpty(markup))
                return null;
            var document = XDocument.Parse(markup);
            var onLoad = (string)document.Root.Attribute("onLoad");
            // onLoad runs on every ribbon or click command, each time with a fresh RibbonUI.
            if (onLoad != null)
                Callback(onLoad, new RibbonUI());
            return document;
        }

        private static void ShowRibbon()
        {
            var document = WindowRibbon(out object context);
            if (document == null)
            {
                Console.WriteLine("No add-in ribbon in this window");
                return;
            }
            // Only elements with id or idMso are listed, so containers without one are skipped.
            foreach (var element in document.Descendants().Where(x => x.Attribute("id") != null || x.Attribute("idMso") != null))
            {
                var control = new RibbonControl(element, context);
                // A static label wins over the getLabel callback.
                var label = (string)element.Attribute("label") ?? Get<string>(element, "getLabel", control);
                // A missing getVisible counts as visible.
                var visible = Get<bool?>(element, "getVisible", control) ?? true;
                var tip = Get<string>(element, "getScreentip", control);
                var image = Get<object>(element, "getImage", control);
                // Two spaces per level below the second: a tab under customUI, ribbon and tabs has
                // 3 ancestors and so gets 2 spaces.
                Console.WriteLine("{0}{1} [{2}] {3}{4}{5}{6}", new string(' ', 2 * (element.Ancestors().Count() - 2)), element.Name.LocalName,
                    control.Tag != "" ? control.Tag : control.Id, label, visible ? "" : " (hidden)",
                    string.IsNullOrEmpty(tip) ? "" : " tip: " + tip, image == null ? "" : " with image");
            }
        }

        private static void Click(string tag)
        {
            var document = WindowRibbon(out object context);
            // Takes the first element with this tag that has an onAction; with no document,
            // nothing is found.
            var element = document?.Descendants().FirstOrDefault(x => (string)x.Attribute("tag") == tag && x.Attribute("onAction") != null);
            if (element == null)
            {
                Console.WriteLine("No control tagged " + tag + " in this window");
                return;
            }
            Callback((string)element.Attribute("onAction"), new RibbonControl(element, context));
            Console.WriteLine("Clicked " + tag);
        }

        private static T Get<T>(XElement element, string callback, IRibbonControl control)
        {
            var name = (string)element.Attribute(callback);
            // A missing callback attribute gives default(T): null for string, bool? and object.
            return name == null ? default(T) : (T)Callback(name, control);
        }

        private static object Callback(string name, object argument)
        {
            // Looks only for a public instance method with this exact name and passes one
            // argument, so the callback must take a single parameter.
            return ribbon.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance).Invoke(ribbon, new[] { argument });
        }

        private static void Show()
        {
            if (item == null)
            {
                Console.WriteLine("No item open");
                return;
            }
            Console.WriteLine("Subject: " + item.Subject);
            foreach (Recipient recipient in item.Recipients)
                Console.WriteLine("Recipient: " + recipient.Name);
            // The attachments are indexed from 1, as in Outlook collections.
            for (int i = 1; i <= item.Attachments.Count; i++)
                Console.WriteLine("Attachment: " + item.Attachments[i].FileName + " (" + item.Attachments[i].Size + " bytes)");
            for (int i = 1; i <= item.UserProperties.Count; i++)
                Console.WriteLine("Property: " + item.UserProperties[i].Name + " = " + item.UserProperties[i].Value);
            Console.WriteLine("Body:");
            // A mail shows its HTML body; any other item shows its plain Body.
            Console.WriteLine(item is MailItem ? ((MailItem)item).HTMLBody : item.Body);
        }

        /// <summary>
        /// A control of the markup, as Outlook hands it to the callbacks.
        /// </summary>
        private class RibbonControl : IRibbonControl
        {
            public RibbonControl(XElement element, object context)
            {
                // id is used in preference to idMso.
                Id = (string)element.Attribute("id") ?? (string)element.Attribute("idMso");
                // A missing tag becomes an empty string, so ShowRibbon falls back to the Id.
                Tag = (string)element.Attribute("tag") ?? "";
                Context = context;
            }

            public string Id { get; }
            public object Context { get; }
            public string Tag { get; }
        }

        private class RibbonUI : IRibbonUI
        {
            /// <summary>
            /// Does nothing, so the getX callbacks are read again only on the next ribbon command.
            /// </summary>
            public void Invalidate()
            {
            }

            public void InvalidateControl(string ControlID)
            {
            }
        }
    }
}
