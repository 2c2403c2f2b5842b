/*
 * Finds sent Outlook mails that carry the add-in's marker property and stores custom text
 * properties on mails. Find searches the default Sent Mail folder for items with a non-empty
 * zenveliapath and collects them in mailResult. FindClean releases the items collection that Find
 * keeps, so it belongs after Find once the results are no longer needed. AddProperty writes one
 * user property and saves the mail.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using Zenvelia.Data.Logging;
using Microsoft.Office.Interop.Outlook;
using Application = Microsoft.Office.Interop.Outlook.Application;
using Exception = System.Exception;

namespace Zenvelia.Data
{

    public class OutlookMailboxAddon
    {
        /// <summary>
        /// Kept in a field because FindNext continues the search that Find started on this same
        /// Items collection, and FindClean releases it later.
        /// </summary>
        private Items folderItems;

        /// <summary>
        /// Collects every sent mail that carries a zenveliapath value into mailResult, rebuilding
        /// it on each call.
        /// </summary>
        public async Task Find()
        {
            mailResult = new List<_MailItem>();
            Logger.TraceLine("Finding");

            Application appOL = new Application();
            MAPIFolder folderInbox = appOL.GetNamespace("MAPI").GetDefaultFolder(OlDefaultFolders.olFolderSentMail);
            // These properties are defined on the folder so that the filter below can refer to
            // [zenveliapath].
            folderInbox.UserDefinedProperties.Add("zenveliapath", OlUserPropertyType.olText, Type.Missing, Type.Missing);
            folderInbox.UserDefinedProperties.Add("zenveliasharetype", OlUserPropertyType.olText, Type.Missing, Type.Missing);

            // Matches any item whose zenveliapath is non-empty.
            string sFilter = "[zenveliapath] > ''";
            int i = 0;
            _MailItem tempItem = null;
            System.Object objFoundItem = null;

            try
            {
                if (folderInbox.Items.Count > 0)
                {
                    folderItems = folderInbox.Items;

                    objFoundItem = folderItems.Find(sFilter);

                    while (objFoundItem != null)
                    {
                        // Matches that are not mail items are skipped.
                        if (objFoundItem is _MailItem)
                        {
                            i++;
                            tempItem = objFoundItem as _MailItem;
                            mailResult.Add(tempItem);
                        }

                        objFoundItem = folderItems.FindNext();
                    }
                }
                else
                {
                    Logger.TraceLine("There is no match in the " + folderInbox.Name + " folder.");
                }
            }
            catch (Exception ex)
            {
                // A search cut short leaves mailResult partial, so the caller must not take it as
                // complete.
                Logger.TraceLine($"{ex.Message} {ex.InnerException}");
                throw;
            }
        }
        public void FindClean()
        {
            if (folderItems != null) Marshal.ReleaseComObject(folderItems);
        }

        /// <summary>
        /// Adds key as a text user property, also added to the folder's fields, then sets its value
        /// and saves the mail. Errors appear in a message box and are not rethrown. The COM
        /// references are released in either case.
        /// </summary>
        public void AddProperty(MailItem _no, string key, string value)
        {              
                Logger.TraceLine("Adding property to msg: " + key + " " + value);

                UserProperties propData = null;
                UserProperty structUrlProp = null;

                try
                {
                    propData = _no.UserProperties;
                    structUrlProp = propData.Add(key, OlUserPropertyType.olText, true, 1);
                    structUrlProp.Value = value;
                    _no.Save();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    if (structUrlProp != null) Marshal.ReleaseComObject(structUrlProp);
                    if (propData != null) Marshal.ReleaseComObject(propData);
                }
            
        }
        /// <summary>
        /// Replaced with a new list at the start of each Find.
        /// </summary>
        public List<_MailItem> mailResult = new List<_MailItem>();

    }
}
