/*
 * Tracks activity on shares sent by Outlook mail and keeps a count for each mail in a JSON file.
 * Find scans the mailbox and turns each found mail into an ActivityObject in mailResult. Get then
 * zeroes the counts, asks the server for its activity list, lets Parse count the entries that
 * match each share and hands the list to SaveData. SaveData merges that list into the stored one,
 * raises notifications for stored mails that gained activity and rewrites the file. mailResult is
 * the state these steps share, so Find must run before Get for Get to use a fresh scan.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using MoreLinq;
using Newtonsoft.Json;
using Zenvelia.Data.Logging;

namespace Zenvelia.Data
{
    public class ActivityManager
    {
        /// <summary>
        /// Filled by Find, or by Get from the file when Find found nothing. Parse raises its counts
        /// in place, and SaveData then turns them into gains over the stored counts on these same
        /// objects.
        /// </summary>
        public List<ActivityObject> mailResult = new List<ActivityObject>();

        /// <summary>
        /// Resolves to the roaming AppData folder plus ZenveliaOutlook\activity_database.json,
        /// creating the folder on every read so the later write cannot fail for a missing
        /// directory.
        /// </summary>
        private string _roamingFolderActivityDb
        {
            get
            {
                var roamingFolderAppPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                var filePath = Path.Combine(roamingFolderAppPath, @"ZenveliaOutlook\activity_database.json");
                var containedData = Path.Combine(roamingFolderAppPath, @"ZenveliaOutlook");

                if (!Directory.Exists(containedData))
                {
                    Directory.CreateDirectory(containedData);
                }

                return filePath;
            }
        }

        public ActivityManager()
        {
            // SaveData raises the private event directly, so this subscription must exist first;
            // invoking an event with no handlers throws NullReferenceException.
            eventHandler += new SDK.Support.Notification.NotificationEventHandler(Activity_eventHandler);
        }

        /// <summary>
        /// Gets the current Activity Data
        /// </summary>
        /// <returns></returns>
        public List<ActivityObject> GetData()
        {
            // With no file every batch item counts as new, so SaveData appends all of them and
            // raises no notification.
            if (!File.Exists(_roamingFolderActivityDb))
            {
                Logger.TraceLine($"Activity: Does not exist {_roamingFolderActivityDb} exists.");
                return new List<ActivityObject>();
            }

            return JsonConvert.DeserializeObject<List<ActivityObject>>(File.ReadAllText(_roamingFolderActivityDb));
        }

        private event SDK.Support.Notification.NotificationEventHandler eventHandler;

        /// <summary>
        /// Saves the current Activity Data
        /// </summary>
        /// <returns></returns>
        private void SaveData(List<ActivityObject> newActivityObjects)
        {
            // Reads the stored list fresh from disk on each save; it is merged in memory and then
            // written back whole.
            var currentActivityObjects = GetData();

            // The batch counts all activity the server still lists, stored or not; Update adds, so
            // each count becomes the gain over the stored one, e.g. stored 2 and listed 3 give 1.
            foreach (var item in newActivityObjects)
            {
                item.activityCount -= currentActivityObjects.FirstOrDefault(x => x.mailEntryId == item.mailEntryId)?.activityCount ?? 0;
            }

#pragma warning disable CS0252 // Possible unintended reference comparison; left hand side needs cast
            // Entry ids present both on disk and in the new batch with a gain; only these can raise
            // a notification. Computed before NewItems, which would otherwise make every new id
            // look stored.
            var newActivity = currentActivityObjects.Select(x => x.mailEntryId).ToList()
                              .Intersect(newActivityObjects.Where(x => x.activityCount > 0).Select(x => x.mailEntryId).ToList()).Distinct();
#pragma warning restore CS0252 // Possible unintended reference comparison; left hand side needs cast

            for (var i = 0; i < currentActivityObjects.Count; i++)
            {
                currentActivityObjects[i].Update(newActivityObjects);
            }

            // Runs after the Update loop: the appended items are the batch's own objects, which
            // already hold their counts and would otherwise be added to themselves.
            currentActivityObjects.NewItems(newActivityObjects);

            if (newActivity.Count() > 0)
            {
                // Counts distinct mails of type ShareFiles that gained activity, not activity
                // events. For example, stored A with 2 and listed A with 3 gives a gain of 1, so A
                // is in newActivity and the message says 1.
                var neededFileActivity = currentActivityObjects
                        .DistinctBy(x => x.mailEntryId)
                        .Where(x => newActivity.Distinct()
                            .Contains(x.mailEntryId) 
                            && x.Type == "ShareFiles")
                        .Count();

                if (neededFileActivity > 0)
                {
                    eventHandler(this, new SDK.Support.Notification.NotificationEventArgs("Zenvelia Outlook", $"There are {neededFileActivity} new activities for shared files with Outlook."));
                }

                // Same count as above for ShareFolder mails, with its own message, so one save can
                // raise two notifications.
                var neededFolderActivity = currentActivityObjects
                        .DistinctBy(x => x.mailEntryId)
                        .Where(x => newActivity.Distinct()
                            .Contains(x.mailEntryId) 
                            && x.Type == "ShareFolder")
                        .Count();

                if (neededFolderActivity > 0)
                {
                    eventHandler(this, new SDK.Support.Notification.NotificationEventArgs("Zenvelia Outlook", $"There are {neededFolderActivity} new activities for public shares with Outlook."));
                }
            }

            // Runs whether or not a notification was raised, so stored counts always move to the
            // merged totals.
            var stringData = JsonConvert.SerializeObject(currentActivityObjects);
            File.WriteAllText(_roamingFolderActivityDb, stringData);
        }

        private void Activity_eventHandler(object source, SDK.Support.Notification.NotificationEventArgs e)
        {
            // Every raised notification is sent at once, on the thread that called SaveData.
            e.Send();
        }

        public async Task Find()
        {
            // Built in a separate list and swapped in at the end, so mailResult is never half
            // filled.
            var temp = new List<ActivityObject>();

            var oma = new OutlookMailboxAddon();

            await oma.Find().ConfigureAwait(false);

            Logger.TraceLine($"Activity: Found mail results are: {oma.mailResult.Count}");
            if (oma.mailResult.Count > 0)
            {
                foreach (Microsoft.Office.Interop.Outlook._MailItem i in oma.mailResult)
                {
                    // The share id and type come from the mail's custom properties "zenveliapath"
                    // and "zenveliasharetype". Parse matches on both, and the count starts at
                    // zero.
                    temp.Add(new ActivityObject
                    {
                        Subject = i.Subject,
                        Email = new string[] { i.To, i.CC },
                        CreationTime = i.CreationTime,
                        mailEntryId = i.EntryID,
                        ShareId = i.UserProperties.Find("zenveliapath").Value.ToString(),
                        activityCount = 0,
                        Type = i.UserProperties.Find("zenveliasharetype").Value.ToString()
                    });

                    // Each COM mail item is released once its values are copied, since later steps
                    // only read the ActivityObject.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(i);
                }
            }

            // Replaced even when the scan is empty, which makes Get fall back to the stored file.
            mailResult = temp;
            oma.FindClean();
        }

        public void Get()
        {
            // Without a fresh scan the stored objects are parsed.
            if (mailResult.Count == 0)
            {
                mailResult = GetData();
            }
            // Parse counts all the activity the server lists, so every count starts from zero.
            mailResult.ForEach(x => x.activityCount = 0);

            // The client is built from the current DynamicSettings on each call and disposed at
            // the end of the using block.
            using (var Api = new ZenveliaApi(DynamicSettings.Settings.Url, DynamicSettings.Settings.Username, DynamicSettings.Settings.Password))
            {
                var xml = Api.ExecuteApi(ApiRequest.Type.Activity);

                // An empty response skips both parsing and saving, so the file stays as it was.
                if (!string.IsNullOrEmpty(xml))
                {                    
                    Parse(xml);
                    SaveData(mailResult);
                }
            }
        }

        private void Parse(string xml)
        {
            Logger.TraceLine("xml parser");
            Logger.TraceLine("mailFile count " + mailResult.Count);
            var xmlParser = new XmlDocument();
            xmlParser.LoadXml(xml);

            // Each element under /ocs/data is one server activity. If app, type, object_name or
            // datetime is missing, SelectSingleNode returns null and reading InnerText throws.
            var nodelist = xmlParser.SelectNodes(@"/ocs/data/element");
            foreach (XmlNode node in nodelist)
            {
                var activityApp = node.SelectSingleNode("app").InnerText;
                var activityType = node.SelectSingleNode("type").InnerText;
                var activityObject = node.SelectSingleNode("object_name").InnerText;
                var activityDatetime = node.SelectSingleNode("datetime").InnerText;

                // Handle public shared file upload / downloads
                if (activityApp == "files_sharing" && activityType == "public_links")
                {
                    var innerXml = new XmlDocument();
                    // The element's children are wrapped in a new root so the listed object paths
                    // can be selected on their own.
                    innerXml.LoadXml("<element>" + node.InnerXml + "</element>");
                    var innerNodes = innerXml.SelectNodes(@"element/objects/element");

                    foreach (XmlNode innerNode in innerNodes)
                    {
                        var elementObject = innerNode.InnerText;

                        Logger.TraceLine("files_sharing public_links elementObject " + elementObject);

                        // Matching is by substring: an object path that contains a mail's ShareId
                        // counts toward that mail. Only the first ShareFiles match gets the
                        // increment and the activity time, parsed with the current culture.
                        if (mailResult.Any(x => elementObject.Contains(x.ShareId) && x.Type == "ShareFiles") 
                            && mailResult.FirstOrDefault(x => elementObject.Contains(x.ShareId) && x.Type == "ShareFiles") != null
                            && mailResult.Any(x => elementObject.Contains(x.ShareId) && x.Type == "ShareFiles"))
                        {
                            mailResult.FirstOrDefault(x => elementObject.Contains(x.ShareId) && x.Type == "ShareFiles").ModifyTime = Convert.ToDateTime(activityDatetime);
                            mailResult.FirstOrDefault(x => elementObject.Contains(x.ShareId) && x.Type == "ShareFiles").activityCount += 1;
                        }
                    }

                    // Skips the folder check, so an activity is counted in one branch at most.
                    continue;
                }

                // Handle public shared folder upload
                if (activityApp == "files" && activityType == "file_created")
                {
                    var innerXml = new XmlDocument();
                    innerXml.LoadXml("<element>" + node.InnerXml + "</element>");
                    var innerNodes = innerXml.SelectNodes(@"element/objects/element");

                    foreach (XmlNode innerNode in innerNodes)
                    {
                        var elementObject = innerNode.InnerText;

                        Logger.TraceLine("files file_created elementObject " + elementObject);

                        // Counts file_created paths that contain a ShareFolder mail's ShareId. For
                        // example, an element listing three paths under one share adds 3 to that
                        // mail.
                        if (mailResult.Any(x => elementObject.Contains(x.ShareId) && x.Type == "ShareFolder") 
                            && mailResult.Any(x => elementObject.Contains(x.ShareId) && x.Type == "ShareFolder"))
                        {
                            mailResult.First(x => elementObject.Contains(x.ShareId) && x.Type == "ShareFolder").ModifyTime = Convert.ToDateTime(activityDatetime);
                            mailResult.First(x => elementObject.Contains(x.ShareId) && x.Type == "ShareFolder").activityCount += 1;
                        }
                    }
                }
            }

            // Logs each mail's final count before SaveData changes it into a gain.
            foreach (var item in mailResult)
            {
                Logger.TraceLine($"{item.mailEntryId} {item.ShareId} {item.Type} {item.activityCount}");
            }
        }
    }
}
