/*
 * Searches the default Sent Items folder for mail items whose named custom property is set. The
 * constructor resolves the MAPI namespace and folder once, Find can be called repeatedly, and
 * Dispose releases both.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Zenvelia.SDK.Office.Mail
{
    public class Storage : IDisposable
    {
        private Application _app;
        private NameSpace _outlookNs;
        private MAPIFolder _folder;

        public Storage(Application app)
        {
            _app = app;
            _outlookNs = _app.GetNamespace("MAPI");
            _folder = _outlookNs.GetDefaultFolder(OlDefaultFolders.olFolderSentMail);
        }

        public void Dispose()
        {
            // The Application is passed in and left to its owner.
            Marshal.ReleaseComObject(_folder);
            Marshal.ReleaseComObject(_outlookNs);
        }

        /// <summary>
        /// Find by given filter
        /// </summary>
        /// <param name="searchParam">Filter</param>
        /// <returns></returns>
        public IList<MailItem> Find(string searchParam)
        {
            // Registers the property on the folder so the filter can name it; for "zenveliapath"
            // the filter becomes [zenveliapath] > '', matching items where it is non-empty.
            _folder.UserDefinedProperties.Add(searchParam, OlUserPropertyType.olText, Missing.Value, Missing.Value);

            var foundItems = new List<MailItem>();
            var filter = "[" + searchParam + "] > ''";

            object item = null;
            var items = _folder.Items;
            item = items.Find(filter);
            while (item != null)
            {
                // Other item types in the folder are skipped.
                if (item is MailItem)
                    foundItems.Add(item as MailItem);
                item = items.FindNext();
            }

            Marshal.ReleaseComObject(items);

            return foundItems;
        }
    }
}
