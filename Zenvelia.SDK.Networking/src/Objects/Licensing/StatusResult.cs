/*
 * Holds license status data and derives user-count and grace checks from it. The derived
 * properties are JsonIgnore, so only the stored fields are serialized.
 */
using Newtonsoft.Json;
using System;

namespace Zenvelia.SDK.Networking.Objects.Licensing
{
    public class StatusResult
    {
        public StatusResult()
        {
            // default.
        }

        #region properties 

        [JsonIgnore]
        public bool UserCountValid
        {
            get
            {
                // Checks against the grace limit, not MaxUsers, so a count above MaxUsers still
                // passes while it stays within grace.
                return CurrentUserCount <= this.MaxGraceUsers;
            }
        }

        [JsonIgnore]
        public bool UserCountWithinGraceUserCount
        {
            get
            {
                // With MaxUsers 10 and MaxGraceUsers 12, a count of 11 is valid and within grace,
                // 13 is neither, and 10 is valid but not within grace.
                return CurrentUserCount > MaxUsers && CurrentUserCount <= MaxGraceUsers;
            }
        }

        [JsonIgnore]
        public bool ExpirationWithinGracePeriod
        {
            get
            {
                // Compares dates only, in local time, and is true from the day after
                // DateLicenseEnd through DateGracePeriodEnd inclusive.
                if (DateTime.Now.Date > DateGracePeriodEnd.Date)
                    return false;
                return DateTime.Now.Date > DateLicenseEnd.Date;
            }
        }

        #endregion
        
        public string Version { get; set; }

        public string App { get; set; }

        public string CurrentUserId { get; set; }

        public DateTime DateLicenseEnd { get; set; }

        public bool ValidLicense { get; set; }

        public int MaxUsers { get; set; }

        public string LicenseAction { get; set; }

        public DateTime DateGracePeriodEnd { get; set; }

        public int MaxGraceUsers { get; set; }

        public int CurrentUserCount { get; set; }

        public string Level { get; set; }
    }
}
