/*
 * A synchronous client. Each instance builds one WebClient with the base address, a Basic
 * authorization header and an OCS-APIRequest header, and ExecuteApi reuses it. The request type
 * selects either a plain GET of capabilities, user or activity, or a POST to the v1 shares
 * endpoint that Share builds from the values given to the second constructor. Any exception is
 * traced and turned into null, so callers test for null instead of catching. Dispose releases the
 * WebClient.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Net;
using System.Text;
using Zenvelia.Data.Logging;

namespace Zenvelia.Data
{
    /// <summary>
    /// Only a container for the request type enum.
    /// </summary>
    public static class ApiRequest
    {
        public enum Type
        {
            Capabilities,
            User,
            Activity,
            ShareTransaction,
            ShareLink
        }
    }

    /// <summary>
    /// The server's OCS requests with the user's credentials. ExecuteApi gives the XML reply, or
    /// null when the request fails.
    /// </summary>
    public class ZenveliaApi : IDisposable
    {
        /// <summary>
        /// The v1 shares endpoint, unlike the v2 path used by OcsApi.
        /// </summary>
        private const string Shares = "ocs/v1.php/apps/files_sharing/api/v1/shares";

        private readonly WebClient _client = new WebClient { Encoding = Encoding.UTF8 };
        /// <summary>
        /// These three stay null when the three-argument constructor is used.
        /// </summary>
        private readonly string _sharePassword;
        private readonly string _path;
        private readonly string _expireDate;

        public ZenveliaApi(string url, string username, string password)
        {
            // Trailing slashes are trimmed and exactly one is added back, so a URL given with or
            // without a final slash gives the same base for the relative paths below.
            _client.BaseAddress = url.TrimEnd('/') + "/";
            // username:password is encoded as ISO-8859-1 and then Base64; characters outside that
            // code page cannot be represented in it.
            _client.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(username + ":" + password)));
            _client.Headers.Add("OCS-APIRequest", "true");
        }

        /// <summary>
        /// For a share of path; expireDate is "yyyyMMdd", and "00010101" means none.
        /// </summary>
        public ZenveliaApi(string url, string username, string password, string sharePassword, string path, string expireDate)
            : this(url, username, password)
        {
            _sharePassword = sharePassword;
            _path = path;
            _expireDate = expireDate;
        }

        public string ExecuteApi(ApiRequest.Type type)
        {
            try
            {
                switch (type)
                {
                    case ApiRequest.Type.Capabilities:
                        return _client.DownloadString("ocs/v1.php/cloud/capabilities");
                    case ApiRequest.Type.User:
                        return _client.DownloadString("ocs/v1.php/cloud/user");
                    case ApiRequest.Type.Activity:
                        return _client.DownloadString("ocs/v2.php/apps/activity/api/v2/activity");
                    case ApiRequest.Type.ShareTransaction:
                        // A read-only link to the uploaded files.
                        return Share("permissions", "1");
                    // Covers ShareLink and any other value of the enum.
                    default:
                        // A link to a folder that its visitors may upload into.
                        return Share("publicUpload", "true");
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; the caller gets null for every kind of failure.
                Logger.TraceLine($"ZenveliaApi {type}: {ex.Message}");
                return null;
            }
        }

        private string Share(string access, string value)
        {
            var fields = new NameValueCollection { { "path", _path }, { "shareType", "3" }, { access, value } };
            if (!string.IsNullOrEmpty(_sharePassword))
            {
                fields.Add("password", _sharePassword);
            }
            // Compares strings: an eight-digit yyyyMMdd value other than the all-minimum date is
            // turned into yyyy-MM-dd.
            if (_expireDate != DateTime.MinValue.ToString("yyyyMMdd"))
            {
                // A null or badly formed date throws here, and ExecuteApi turns that into null, so
                // share requests need the six-argument constructor.
                fields.Add("expireDate", DateTime.ParseExact(_expireDate, "yyyyMMdd", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd"));
            }
            // UploadValues form-encodes the fields, and the reply bytes are decoded as UTF-8.
            return Encoding.UTF8.GetString(_client.UploadValues(Shares, "POST", fields));
        }

        public void Dispose()
        {
            _client.Dispose();
        }
    }
}
