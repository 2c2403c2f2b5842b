/*
 * Creates shares and loads server configuration by combining WebDAV folder creation with OCS API
 * requests and storing results in the static DynamicSettings.Settings. CreateShare makes the
 * target folder through WebDav, asks ZenveliaApi to share it and reads the url and path from the
 * XML reply. GetConfiguration fetches user info and capabilities, stores the user id and quota,
 * and builds a key-value map of capability values with fallbacks. MatchConfiguration then copies
 * that map into settings and derives theme colours, and CreateDirs builds the upload and public
 * folder trees. Settings are saved several times along the way, so a later failure keeps what was
 * already written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;
using Zenvelia.Data.Logging;

namespace Zenvelia.Data
{
    public class ZenveliaApiResult
    {
        private string _zenveliaUrl;
        /// <summary>
        /// Only the four-argument constructor sets this, so with the three-argument constructor it
        /// stays null when CreateShare passes it to WebDav.
        /// </summary>
        private string _webdav;
        private string _username;
        private string _password;

        /// <summary>
        /// GetConfiguration does not read _webdav; CreateDir takes the WebDAV root from
        /// DynamicSettings.Settings.WebDav instead.
        /// </summary>
        public ZenveliaApiResult(string zenveliaUrl,string username,string password)
        {
            _zenveliaUrl = zenveliaUrl;
            _username = username;
            _password = password;
        }

        public ZenveliaApiResult(string zenveliaUrl,string webdav, string username, string password)
        {
            _zenveliaUrl = zenveliaUrl;
            _webdav = webdav;
            _username = username;
            _password = password;
        }

        public async Task<Dictionary<string, string>> CreateShare(String name, String sharepassword, NextType ntype)
        {
            // Passes new DateTime(), which is 1 January of year 1, so the expiry string sent is
            // "00010101". It blocks on the other overload's Result; neither overload awaits
            // anything, so both run synchronously.
            return CreateShare(name, sharepassword, new DateTime(), ntype).Result;
        }

        public async Task<Dictionary<string, string>> CreateShare(String name, String sharepassword, DateTime expdate,NextType ntype)
        {
            String path = "";
            // Today's date as eight digits, year then month then day, is used as a folder name
            // when DateAddition is on.
            String date = DateTime.Now.ToString("yyyyMMdd");
            String date_expire = "";
            date_expire = expdate.ToString("yyyyMMdd");
            // Every type other than ShareFolder goes under the upload path; only ShareFolder uses
            // the public share path.
            if (ntype != NextType.ShareFolder)
            {
                path = DynamicSettings.Settings.pathUploadFiles;
            }
            else
            {
                path = DynamicSettings.Settings.pathPublicShare;
            }

            WebDav webdav = new WebDav(_zenveliaUrl, _webdav, _username, _password);
            String newdir = "";

            // The concatenations add no separator between path and date or between newdir and
            // name. In this branch newdir ends in "/" after the date, and the share folder is
            // created inside the dated folder.
            if (DynamicSettings.Settings.DateAddition)
            {
                webdav.ExecuteCreateDir(path, date);
                newdir = path + date + "/";
                webdav.ExecuteCreateDir(newdir, name);
            }
            else
            {
                newdir = path;
                webdav.ExecuteCreateDir(path, name);
            }
            
            string result;
            // The share target is newdir + name, the folder just created. The api object is
            // disposed before parsing, and result holds the raw XML reply.
            using (ZenveliaApi api = new ZenveliaApi(_zenveliaUrl, _username, _password, sharepassword, newdir + name, date_expire))
            {
                // File shares use the ShareTransaction request and a public folder uses ShareLink,
                // matching the upload versus public base folder chosen above.
                result = api.ExecuteApi((ntype != NextType.ShareFolder)?ApiRequest.Type.ShareTransaction:ApiRequest.Type.ShareLink);
            }
            // Malformed XML, or a data node without url or path, throws and is caught, giving an
            // empty dictionary. No /ocs/data node also falls through to an empty dictionary.
            // Callers therefore get either both keys or none.
            try
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml($"{result}");
                foreach (XmlNode node in document.SelectNodes("/ocs/data"))
                {
                    GC.Collect();
                    // Only the first data node is used; GC.Collect runs before returning.
                    return new Dictionary<string, string> { { "url", node["url"].InnerText }, { "path", node["path"].InnerText } };
                }
            }
            catch (Exception e)
            {
                Logger.TraceLine(e.Message);
                return new Dictionary<string, string>();
            }
            
            return new Dictionary<string, string>();
        }

        public async Task<bool> GetConfiguration()
        {
            string result = "";
            string userinfo = "";
            // One api instance serves both requests, with capabilities fetched before user info.
            using (ZenveliaApi api = new ZenveliaApi(_zenveliaUrl, _username, _password))
            {
                result = api.ExecuteApi(ApiRequest.Type.Capabilities);
                userinfo = api.ExecuteApi(ApiRequest.Type.User);
            }
            Logger.TraceLine("napi user");
            Logger.TraceLine(userinfo);

            // An empty user-info reply returns false at once, without touching SetupState, and
            // capabilities are never parsed.
            if (!string.IsNullOrEmpty(userinfo))
            {
                XmlDocument document = new XmlDocument();
                // This parse sits outside any try block, so malformed user XML faults the returned
                // task instead of returning false.
                document.LoadXml(userinfo);
                string quota = "";
                string free = "";

                XmlNodeList nodelist = document.SelectNodes("/ocs/data/quota");

                // Both loops walk the same node list, so with several quota nodes the last one
                // wins, and with none both values stay empty strings.
                foreach (XmlNode node in nodelist)
                {
                    quota = node["quota"].InnerText;
                }
                
                foreach (XmlNode node in nodelist)
                {
                    free = node["free"].InnerText;
                }

                // If the reply has no id element, SelectSingleNode returns null and this line
                // throws.
                string userid = document.SelectSingleNode("/ocs/data/id").InnerText;

                DynamicSettings.Settings.UserId = userid;
                DynamicSettings.Settings.filequotabytes = quota;
                DynamicSettings.Settings.filefreebytes = free;
                DynamicSettings.SaveProperties();
            }
            else
            {
                return false;
            }


            if (!string.IsNullOrEmpty(result))
            {
                try
                {
                    Dictionary<string, string> Settings = new Dictionary<string, string>();

                    // The parsed XDocument is discarded; the call only serves as a parse check
                    // that throws into the catch below.
                    System.Xml.Linq.XDocument.Parse(result);
                    XmlDocument document = new XmlDocument();
                    document.LoadXml($"{result}");


                    string version = "";

                    // If no version node exists, version stays "" and Convert.ToInt32 throws a
                    // FormatException, which leads to SetupState 1.
                    foreach (XmlNode node in document.SelectNodes("/ocs/data/version"))
                    {
                        version = node["major"].InnerText;
                    }

                    foreach (XmlNode node in document.SelectNodes("/ocs/data/capabilities/core"))
                    {
                        // Dictionary.Add throws on a duplicate key, so a repeated core or theming
                        // node also ends in the catch block.
                        Settings.Add("webdav-root", node["webdav-root"].InnerText);
                    }
                    foreach (XmlNode node in document.SelectNodes("/ocs/data/capabilities/theming"))
                    {
                        Settings.Add("name", node["name"].InnerText);
                        Settings.Add("BackgroundColor", node["color"].InnerText);
                        Settings.Add("logo", node["logo"].InnerText);
                    }
                    /* ZENVELIA API CHANGED PAST VERSION 11 */
                    if (Convert.ToInt32(version) >= 12)
                    {
                        // From major version 12 on, password rules come from the server's
                        // password_policy. If that node is absent, no password keys are added and
                        // MatchConfiguration falls back to length "6".
                        foreach (XmlNode node in document.SelectNodes("/ocs/data/capabilities/password_policy"))
                        {
                            Settings.Add("DefaultPasswordLength", node["minLength"].InnerText);
                            Settings.Add("EnforceCommonPassword", node["enforceNonCommonPassword"].InnerText);
                            Settings.Add("EnforceNumeric", node["enforceNumericCharacters"].InnerText);
                            Settings.Add("EnforceSpecialCharacters", node["enforceSpecialCharacters"].InnerText);
                            Settings.Add("EnforceUpperLowerCasePassword", node["enforceUpperLowerCase"].InnerText);
                        }
                    }
                    else
                    {
                        /// set default to true
                        Settings.Add("DefaultPasswordLength", "8");
                        // Older servers get fixed values: length 8 and every rule flag set to "1".
                        Settings.Add("EnforceCommonPassword", "1");
                        Settings.Add("EnforceNumeric", "1");
                        Settings.Add("EnforceSpecialCharacters", "1");
                        Settings.Add("EnforceUpperLowerCasePassword", "1");
                    }

                    foreach (XmlNode node in document.SelectNodes("/ocs/data/capabilities/files_sharing/public"))
                    {
                        // An empty password flag is stored as "0".
                        Settings.Add("password", (node["password"].InnerText == "") ? "0" : node["password"].InnerText);

                        // InnerText joins the text of child elements, so this branch runs when
                        // days, enabled or enforced carry any text. The inner query starts from
                        // the document root, not from node.
                        if (node["expire_date"].InnerText != "")
                        {
                            foreach (XmlNode node_expiredate in document.SelectNodes("/ocs/data/capabilities/files_sharing/public/expire_date"))
                            {
                                Settings.Add("expire_date/days", node_expiredate["days"].InnerText);
                                Settings.Add("expire_date/enabled", node_expiredate["enabled"].InnerText);
                                Settings.Add("expire_date/enforced", node_expiredate["enforced"].InnerText);
                            }
                        }
                        else
                        {
                            // Without expiry data, the defaults are 7 days, disabled and not
                            // enforced.
                            Settings.Add("expire_date/days", "7");
                            Settings.Add("expire_date/enabled", "0");
                            Settings.Add("expire_date/enforced", "0");
                        }
                    }

                    // MatchConfiguration writes Url, Username, Password and WebDav into settings,
                    // and CreateDirs reads them back, so this order is required.
                    MatchConfiguration(Settings);
                    CreateDirs(DynamicSettings.Settings.Url, DynamicSettings.Settings.Username, DynamicSettings.Settings.Password);
                    DynamicSettings.SaveProperties();
                    return true;
                }
                catch (Exception e)
                {
                    Logger.TraceLine(e.Message);
                    // Any parse failure marks setup as incomplete with SetupState 1; success sets
                    // 0 inside MatchConfiguration.
                    DynamicSettings.Settings.SetupState = 1;
                    DynamicSettings.SaveProperties();
                    return false;
                }
            }
            else
            {
                DynamicSettings.Settings.SetupState = 1;
                DynamicSettings.SaveProperties();
            }
            return false;
        }


        private void MatchConfiguration(Dictionary<string, string> Settings)
        {

            // An empty map leaves settings untouched, yet GetConfiguration still returns true.
            if (Settings.Count > 0)
            {
                DynamicSettings.Settings.Url = _zenveliaUrl;
                DynamicSettings.Settings.Username = _username;
                DynamicSettings.Settings.Password = _password;
                DynamicSettings.Settings.WebDav = (Settings.Any(x => x.Key == "webdav-root")? Settings.First(x => x.Key == "webdav-root").Value : "/remote.php/webdav/");
                // A present value of "1" gives "True" and any other present value gives "False",
                // for example "0" becomes "False". A missing key gives "True".
                String pp = (Settings.Any(x => x.Key == "password")? (Settings.First(x => x.Key == "password").Value == "1") ? "True" : "False" : "True");
                string defaultpp = DynamicSettings.Settings.DefaultEnforcePassword.ToString().ToLower();
                if (pp.ToLower() != defaultpp)
                {
                    DynamicSettings.Settings.OverridePP = false;
                }
                DynamicSettings.Settings.DefaultEnforcePassword = pp;
                // DefaultAlwaysPublic and DefaultAlways both come from expire_date/enabled, and
                // both day counts come from expire_date/days.
                DynamicSettings.Settings.DefaultAlwaysPublic = ((Settings.Any(x => x.Key == "expire_date/enabled")? (Settings.First(x => x.Key == "expire_date/enabled").Value == "1") ? "True" : "False" : "true"));
                DynamicSettings.Settings.DefaultDaysPublic = (Settings.Any(x => x.Key == "expire_date/days") ? (Settings.First(x => x.Key == "expire_date/days").Value) : "7");
                DynamicSettings.Settings.DefaultAlways = ((Settings.Any(x => x.Key == "expire_date/enabled")? (Settings.First(x => x.Key == "expire_date/enabled").Value == "1") ? "True" : "False" : "True"));
                DynamicSettings.Settings.DefaultDays = (Settings.Any(x => x.Key == "expire_date/days") ? Settings.First(x => x.Key == "expire_date/days").Value : "7");
                DynamicSettings.Settings.DefaultPasswordLength = (Settings.Any(x => x.Key == "DefaultPasswordLength") ? Settings.First(x => x.Key == "DefaultPasswordLength").Value.ToString() : "6");
                // These four flags only test that the value is non-empty, so "0" also yields
                // "True". For example, enforceNumericCharacters of "0" sets EnforceNumeric to
                // "True".
                DynamicSettings.Settings.EnforceCommonPassword = (Settings.Any(x => x.Key == "EnforceCommonPassword" && x.Value != "") ? "True" : "False");
                DynamicSettings.Settings.EnforceNumeric = (Settings.Any(x => x.Key == "EnforceNumeric" && x.Value != "") ? "True" : "False");
                DynamicSettings.Settings.EnforceSpecialCharacters = (Settings.Any(x => x.Key == "EnforceSpecialCharacters" && x.Value != "") ? "True" : "False");
                DynamicSettings.Settings.EnforceUpperLowerCasePassword = (Settings.Any(x => x.Key == "EnforceUpperLowerCasePassword" && x.Value != "") ? "True" : "False");
                DynamicSettings.Settings.SetupState = 0;
                DynamicSettings.Settings.Name = (Settings.Any(x => x.Key == "name")? Settings.First(x => x.Key == "name").Value : "Zenvelia");
                DynamicSettings.Settings.BackgroundColor = (Settings.Any(x => x.Key == "BackgroundColor")? Settings.First(x => x.Key == "BackgroundColor").Value : "#0082c9");
                DynamicSettings.Settings.Logo = (Settings.Any(x => x.Key == "logo")? Settings.First(x => x.Key == "logo").Value : "default.png");
                Theming();
                DynamicSettings.SaveProperties();
            }
        }

        private void CreateDirs(string url, string username, string password)
        {
            String PathUpload = DynamicSettings.Settings.pathUploadFiles;
            String PathPublic = DynamicSettings.Settings.pathPublicShare;

            // Each configured path is split on '/' into segments, and each level is created in
            // turn.
            CreateDir(PathUpload.Split(new char[] {'/'}), url, username, password);
            CreateDir(PathPublic.Split(new char[] {'/'}), url, username, password);
        }

        /// <summary>
        /// For "a/b/c" the calls are ("a","a"), ("/a/","b") and ("/a/b/","c"): the first segment is
        /// passed as both parent and name, and later parents are the accumulated path wrapped in
        /// slashes. Empty segments are passed through unchanged.
        /// </summary>
        private void CreateDir(String[] structure, string url, string username, string password)
        {
            
                // The WebDAV root comes from settings, which MatchConfiguration has just set.
                WebDav webdav = new WebDav(url, DynamicSettings.Settings.WebDav, username, password);
                string lastpath = "";
                for (int i = 0; i < structure.Length; i++)
                {
                    if (i == 0)
                    {
                        lastpath = structure[i];
                        webdav.ExecuteCreateDir(lastpath, structure[i]);
                    }
                    else
                    {
                        webdav.ExecuteCreateDir("/" + lastpath + "/", structure[i]);
                        lastpath = lastpath + "/" + structure[i];
                    }
                }
            

        }


        private void Theming()
        {

            Theming theming = new Theming();
            DynamicSettings.Settings.ButtonColor = theming.CalculateButtonColor(DynamicSettings.Settings.BackgroundColor);
            DynamicSettings.Settings.TextColor = theming.CalculateTextColor(DynamicSettings.Settings.BackgroundColor);
            DynamicSettings.Settings.ButtonTextColor = theming.CalculateTextColor(DynamicSettings.Settings.ButtonColor);
        }

    }

}
