/*
 * Holds the result of a license status check: status text plus a StatusKind, expiry and last-check
 * times, and the email, level and key.
 */
using System;

namespace Zenvelia.SDK.Networking.Objects.Licensing
{
    public class LicenseStatusResult
    {
        public LicenseStatusResult()
        {
            // default.
        }

        public string Status { get; set; }

        public StatusKind StatusKind { get; set; }

        public DateTime DateExpiration { get; set; }

        public string Email { get; set; }

        public string Level { get; set; }

        public string LicenseKey { get; set; }

        public DateTime DateLastCheck { get; set; }
    }

    public enum StatusKind
    {
        check,
        expired,
        valid,
        nolicense,
        userlimit
    }
}
