/*
 * Describes a share to create: its base path, folder name, password and expiry, plus the password
 * and expiry policy flags. A parameterless instance is filled by Set from server settings, which
 * generates a name and, where enabled, a password and an expiry date. The other constructors take
 * a base path and either a dated subfolder or explicit values. The BasePath setter and the Name
 * getter normalise their values.
 */
using System;
using System.Linq;

namespace Zenvelia.SDK.Support.Objects
{
    public class ShareSetting
    {
        public ShareSetting() { }

        /// <summary>
        /// Leaves BasePath untouched. Password and ExpirationDate keep their earlier values when
        /// the matching feature is disabled.
        /// </summary>
        public void Set(ZenveliaSettings settings, string subject = "")
        {
            PasswordRequired = settings.PasswordRequired;
            PasswordEnabled = settings.PasswordEnabled;
            ExpirationDateRequired = settings.ExpirationDateRequired;
            ExpirationDateEnabled = settings.ExpirationDaysEnabled;
            ExpirationDefaultDays = settings.ExpirationDays;
            if (string.IsNullOrEmpty(subject))
            {
                Name = FolderNaming.FromDefault();
            }
            else
            {
                Name = FolderNaming.FromSubject(subject);
            }
            if (PasswordEnabled)
            {
                Password = Support.Password.Generate(settings.PasswordMinRequired, 
                                                     settings.PasswordEnforceNumeric, 
                                                     settings.PasswordEnforceLowerUpper, 
                                                     settings.PasswordEnforceSpecial);
            }
            if (ExpirationDateEnabled)
            {
                ExpirationDate = DateTime.Now.AddDays(settings.ExpirationDays);
            }
        }

        public ShareSetting(string basePath, bool dateAddition)
        {
            if (dateAddition)
            {
                // The date is appended directly, so basePath should end with a slash for the date
                // to form its own segment; for example, shares/ becomes shares/yyyy-MM-dd/.
                BasePath = $"{basePath}{DateTime.Now.ToString("yyyy-MM-dd")}/";
            }
            else
            {
                BasePath = basePath;
            }
            // DateTime.MinValue marks no expiry, and HtmlBody.Create shows its no-date text for
            // it.
            ExpirationDate = DateTime.MinValue;
        }

        public ShareSetting(string basePath, string name, string password, int days = 0)
        {
            // Zero days means no expiry; any other count, even a negative one, is added to the
            // current time.
            if (days == 0)
            {
                ExpirationDate = DateTime.MinValue;
            }
            else
            {
                ExpirationDate = DateTime.Now.AddDays(days);
            }
            BasePath = basePath;
            Name = name;
            Password = password;
        }
        string _basepath;
        public string BasePath { 
            get
            {
                return _basepath;
            }
            set
            {
                // Appends a slash when one is missing, so a/b becomes a/b/; an empty string makes
                // Last throw.
                if(value.Last() != '/')
                {
                    value += "/";
                }
                _basepath = value;
            } 
        }
        string name;

        public string Name {
            get
            {
                if (name == null)
                {
                    return name;
                }
                // Replaces each character not allowed in file names with a space, collapses double
                // spaces, and writes the result back to the field. For example, "Q3: plan?"
                // becomes "Q3 plan " with a trailing space.
                Array.ForEach(new[] { '"', '<', '>', ':', '/', '\\', '|', '?', '*' }, x => { name = name.Replace(x.ToString(), " ").Replace("  ", " "); });
                return name;
            }
            set
            {
                name = value;
            }
        }
        public string Password { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public bool PasswordRequired { get; set; }
        public bool PasswordEnabled { get; set; }
        public bool ExpirationDateRequired { get; set; }
        public bool ExpirationDateEnabled { get; set; }

        public int ExpirationDefaultDays { get; set; }
    }
}
