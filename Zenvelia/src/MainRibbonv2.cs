/*
 * Supplies ribbon XML to Outlook compose windows through IRibbonExtensibility and answers that
 * XML's callbacks. Labels come from Language.Translations and images from files on disk. Button
 * clicks open MainWindow on a view chosen by the control's Tag. Send and close handlers share No:
 * its CurrentMail decides whether OutlookMailSend takes over a send, and it is released when the
 * inspector closes.
 */
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Core;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Linq;
using MoreLinq;
using System.IO;
using Zenvelia.Data.Logging;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Zenvelia.Data;
using Zenvelia.Forms;

namespace Zenvelia
{
    [ComVisible(true)]
    public partial class MainRibbonv2 : IRibbonExtensibility
    {
        /// <summary>
        /// Set by Ribbon_Load when Outlook loads the ribbon.
        /// </summary>
        private IRibbonUI ribbon;
        /// <summary>
        /// Read and cleared by the send and close handlers, and passed only to the Activity view.
        /// </summary>
        public NextObject No;
        private int _InspectorerHashCode;
        private MailItem item;

        public MainRibbonv2()
        {
        }

        /// <summary>
        /// If the Tag matches no case, the window created first, with no view name, is the one
        /// shown.
        /// </summary>
        public void btClick(IRibbonControl control)
        {
            MainWindow myConnection = new MainWindow(null);
            switch (control.Tag.ToString())
            {
                case "btSettings":
                    myConnection = new MainWindow("Settings", null);
                    break;
                case "btShareFiles":
                    myConnection = new MainWindow("FileUpload", null);
                    break;
                case "btSharePublicFolder":
                    myConnection = new MainWindow("ShareFolder", null);
                    break;
                case "btActivity":
                    myConnection = new MainWindow("ActivityControl", No);
                    break;
            }

            myConnection.ShowDialog();
        }

        public bool GetVisible(IRibbonControl control)
        {
            // Runs on every visibility query and passes the control's context, cast to Inspector,
            // to InitializeRibbon. The control is always reported visible.
            InitializeRibbon((Inspector)control.Context);
            return true;
        }

        public bool buttonEnabled(IRibbonControl control)
        {
            // Matching uses Contains, so any Id that includes "btActivity" is disabled.
            if (control.Id.Contains("btActivity"))
            {
                return false;
            }

            if (control.Id.Contains("btSettings"))
            {
                // Convert.ToBoolean also accepts text, so a setting of "True" disables the button.
                if (Convert.ToBoolean(DynamicSettings.Settings.DisableSettings) == true)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Setting Cancel stops Outlook's own send whenever OutlookMailSend.Send returns true. With
        /// no current mail, the send goes ahead unchanged.
        /// </summary>
        void MailItem_Send(ref bool Cancel)
        {
            Logger.TraceLine("MailItem_Send event");
            if (No.CurrentMail != null)
            {
                if (new OutlookMailSend(No).Send())
                {
                    Cancel = true;
                }
            }
        }

        void Inspector_Close()
        {
            if (No.CurrentMail != null)
            {
                // Drops the wrapper's reference count to zero, so the mail object can't be used
                // through any other managed reference after this.
                Marshal.FinalReleaseComObject(No.CurrentMail);
                No.CurrentMail = null;
            }

            GC.Collect();
        }

        public void Ribbon_Load(IRibbonUI ribbonUI)
        {
            this.ribbon = ribbonUI;
        }

        public Bitmap GetImage(string imageName)
        {
            // The path is the base directory plus "//Resources//Images//" and the name. Copying
            // into a new Bitmap lets the using block dispose the loaded image, which releases the
            // file.
            using (var image = Image.FromFile(AppDomain.CurrentDomain.BaseDirectory + @"//Resources//Images//" + imageName))
            {
                return new Bitmap(image);
            }
        }

        public string GetLabel(IRibbonControl control)
        {
            // Linear search; the first key whose text equals the Tag wins.
            foreach (var item in Language.Translations)
            {
                if ((item.Key).ToString() == control.Tag.ToString())
                {
                    return item.Value;
                }
            }

            return "NOT FOUND";
        }

        public string GetCustomUI(string ribbonID)
        {
            // The four compose ribbons share one embedded XML. Any other ribbon gets an empty
            // string and so no custom UI.
            switch (ribbonID)
            {
                case "Microsoft.Outlook.Mail.Compose":
                    return GetResourceText("Zenvelia.MainRibbonv2.xml");
                case "Microsoft.Outlook.Response.Compose":
                    return GetResourceText("Zenvelia.MainRibbonv2.xml");
                case "Microsoft.Outlook.Sharing.Compose":
                    return GetResourceText("Zenvelia.MainRibbonv2.xml");
                case "Microsoft.Outlook.Post.Compose":
                    return GetResourceText("Zenvelia.MainRibbonv2.xml");
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Resource names are compared ignoring case. Returns null when no name matches.
        /// </summary>
        private static string GetResourceText(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            return null;
        }
    }
}
