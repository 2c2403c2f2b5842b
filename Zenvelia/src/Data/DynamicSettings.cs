using System;
using System.IO;
using Newtonsoft.Json;

namespace Zenvelia.Data
{
    /// <summary>
    /// The add-in's settings: read once from the user's settings file (beside the activity file),
    /// changed by the login and the settings views, and written back by SaveProperties.
    /// </summary>
    public static class DynamicSettings
    {
        private static readonly string FilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZenveliaOutlook", "settings.json");

        public static Properties Settings { get; } = File.Exists(FilePath)
            ? JsonConvert.DeserializeObject<Properties>(File.ReadAllText(FilePath))
            : new Properties();

        public static void SaveProperties()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Settings, Formatting.Indented));
        }

        /// <summary>
        /// Server values are kept as the login reads them: flags as "True"/"False", numbers as text.
        /// </summary>
        public class Properties
        {
            public string Url { get; set; } = "";
            public string Username { get; set; } = "";
            public string Password { get; set; } = "";
            public string UserId { get; set; } = "";
            public string WebDav { get; set; } = "/remote.php/webdav/";
            /// <summary>
            /// 1 until a login has read the server's configuration, then 0.
            /// </summary>
            public int SetupState { get; set; } = 1;
            public string filequotabytes { get; set; } = "";
            public string filefreebytes { get; set; } = "";

            public string Name { get; set; } = "Zenvelia";
            public string BackgroundColor { get; set; } = "#0082c9";
            public string TextColor { get; set; } = "#ffffff";
            public string ButtonColor { get; set; } = "#0082c9";
            public string ButtonTextColor { get; set; } = "#ffffff";
            public string Logo { get; set; } = new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Images", "zenvelia-logo.png")).AbsoluteUri;

            public string DefaultEnforcePassword { get; set; } = "False";
            public bool OverridePP { get; set; }
            public string DefaultAlways { get; set; } = "False";
            public string DefaultDays { get; set; } = "7";
            public string DefaultAlwaysPublic { get; set; } = "False";
            public string DefaultDaysPublic { get; set; } = "7";
            public string DefaultPasswordLength { get; set; } = "8";
            public string EnforceCommonPassword { get; set; } = "False";
            public string EnforceNumeric { get; set; } = "False";
            public string EnforceSpecialCharacters { get; set; } = "False";
            public string EnforceUpperLowerCasePassword { get; set; } = "False";

            /// <summary>
            /// Folders on the server, from its root: a leading and a trailing "/".
            /// </summary>
            public string pathUploadFiles { get; set; } = "/Outlook/UploadFiles/";
            public string pathPublicShare { get; set; } = "/Outlook/PublicShare/";
            public bool DateAddition { get; set; }

            /// <summary>
            /// {0} link, {1} password, {2} expiration date, {3} list of the files, {4} share token.
            /// </summary>
            public string UploadFilesHtml { get; set; } = "<p>Files shared with you:</p>{3}<p><a href=\"{0}\">{0}</a><br/>Password: {1}<br/>Available until: {2}</p>";
            public string ShareFolderHtml { get; set; } = "<p>You can upload your files to this folder: <a href=\"{0}\">{0}</a><br/>Password: {1}<br/>Available until: {2}</p>";

            public string SetLanguage { get; set; } = "en";
            public bool DebugMode { get; set; }
            public bool DisableSettings { get; set; }
            public bool DisableAdvancedSettings { get; set; }
            public bool DisableActivity { get; set; }

            public string AttachmentMode { get; set; } = "cbOff";
            public int AttachmentSize { get; set; }
            public string AttachmentDomainExceptions { get; set; } = "";
        }
    }
}
