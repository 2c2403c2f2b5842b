/*
 * Builds the server's requests and hands each one to HttpManager.Instance, returning the response
 * task without awaiting it, so callers read the status and the body themselves. Every path is
 * relative and has no leading slash. GET and DELETE calls go straight to the client. Calls with a
 * body go through Post or Send, which turn name/value pairs into a URL-encoded form. The two
 * link-share creators share their path, type, password and expiry rules in LinkFields, and the
 * Talk paths depend on the optional version given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Zenvelia.SDK.Networking
{
    /// <summary>
    /// The server's OCS, login flow and app calls, on the shared HttpManager client as it is at the
    /// time of each request. Capabilities, user, activity list and user search answer in XML, the
    /// others in JSON (format=json).
    /// </summary>
    public class OcsApi
    {
        /// <summary>
        /// The v2 shares path, shared by GetShare, RemoveExpireDate, DeleteShare and the share
        /// creators.
        /// </summary>
        private const string Shares = "ocs/v2.php/apps/files_sharing/api/v1/shares";
        /// <summary>
        /// Null when no version was given, which makes Talk choose v4.
        /// </summary>
        private readonly Objects.Version _version;

        public OcsApi(Objects.Version version = null)
        {
            _version = version;
        }

        /// <summary>
        /// Talk's conversation API is v4 from server 22 on and v1 before; without a version the
        /// newer one is used.
        /// </summary>
        private string Talk => "ocs/v2.php/apps/spreed/api/" + (_version != null && _version.Major < 22 ? "v1" : "v4") + "/room";

        public Task<HttpResponseMessage> Capabilities()
        {
            return HttpManager.Instance.GetAsync("ocs/v1.php/cloud/capabilities");
        }

        public Task<HttpResponseMessage> User()
        {
            return HttpManager.Instance.GetAsync("ocs/v1.php/cloud/user");
        }

        public Task<HttpResponseMessage> Activities()
        {
            return HttpManager.Instance.GetAsync("ocs/v2.php/apps/activity/api/v2/activity");
        }

        /// <summary>
        /// Example: Activities(0, 50, "desc") requests
        /// activity/all?since=0&amp;limit=50&amp;sort=desc; only orderby is escaped, because the
        /// two ints cannot hold reserved characters.
        /// </summary>
        public Task<HttpResponseMessage> Activities(int from, int limit, string orderby)
        {
            return HttpManager.Instance.GetAsync($"ocs/v2.php/apps/activity/api/v2/activity/all?since={from}&limit={limit}&sort={Uri.EscapeDataString(orderby)}");
        }

        /// <summary>
        /// The file id is escaped, so a value containing &amp; or spaces stays one query value.
        /// </summary>
        public Task<HttpResponseMessage> ActivitiesFiltertedByFileId(string fileId)
        {
            return HttpManager.Instance.GetAsync("ocs/v2.php/apps/activity/api/v2/activity/filter?format=json&object_type=files&object_id=" + Uri.EscapeDataString(fileId));
        }

        public Task<HttpResponseMessage> FindUser(string parameter)
        {
            // Only the search text varies and is escaped; the shareTypes[]=0 filter is fixed.
            return HttpManager.Instance.GetAsync("ocs/v2.php/core/autocomplete/get?shareTypes[]=0&search=" + Uri.EscapeDataString(parameter));
        }

        public Task<HttpResponseMessage> CreateGuest(string name, string mail, string language)
        {
            // The three values travel as form fields, and format=json makes the reply JSON.
            return Post("ocs/v2.php/apps/guests/api/v1/users?format=json", ("displayName", name), ("email", mail), ("language", language));
        }

        public Task<HttpResponseMessage> LoginV2()
        {
            // Posts with no body; only the token poll that follows carries a form.
            return HttpManager.Instance.PostAsync("index.php/login/v2", null);
        }

        public Task<HttpResponseMessage> LoginV2Poll(string token)
        {
            // The token is sent in the form body, not in the URL.
            return Post("index.php/login/v2/poll", ("token", token));
        }

        public Task<HttpResponseMessage> ValidatePassword(string password)
        {
            // The password goes in the form body, so it never appears in the request URL.
            return Post("ocs/v2.php/apps/password_policy/api/v1/validate?format=json", ("password", password));
        }

        public Task<HttpResponseMessage> GeneratePassword()
        {
            return HttpManager.Instance.GetAsync("ocs/v2.php/apps/password_policy/api/v1/generate?format=json");
        }

        public Task<HttpResponseMessage> GetShare(string shareid)
        {
            // The share id is escaped as one path segment.
            return HttpManager.Instance.GetAsync(Shares + "/" + Uri.EscapeDataString(shareid) + "?format=json");
        }

        /// <summary>
        /// An empty expireDate clears the share's expiry.
        /// </summary>
        public Task<HttpResponseMessage> RemoveExpireDate(string shareid)
        {
            // PUT updates the existing share; the form carries only expireDate.
            return Send(HttpMethod.Put, Shares + "/" + Uri.EscapeDataString(shareid) + "?format=json", ("expireDate", ""));
        }

        public Task<HttpResponseMessage> DeleteShare(string shareId)
        {
            return HttpManager.Instance.DeleteAsync(Shares + "/" + Uri.EscapeDataString(shareId) + "?format=json");
        }

        /// <summary>
        /// A read-only public link to the uploaded files. An empty password or a missing or
        /// MinValue date is left out, so the server's defaults apply.
        /// </summary>
        public Task<HttpResponseMessage> UploadFiles(string path, string password, DateTime? expirationDate)
        {
            return Post(Shares + "?format=json", LinkFields(path, password, expirationDate, ("permissions", "1")));
        }

        /// <summary>
        /// The files shared with one mail address.
        /// </summary>
        public Task<HttpResponseMessage> UploadFiles(string path, string mail)
        {
            // Type 4 with shareWith names the mail address; no password, expiry or permissions are
            // sent.
            return Post(Shares + "?format=json", ("path", path), ("shareType", "4"), ("shareWith", mail));
        }

        /// <summary>
        /// A public link to a folder that its visitors may upload into.
        /// </summary>
        public Task<HttpResponseMessage> PublicShare(string path, string password, DateTime? expirationDate)
        {
            return Post(Shares + "?format=json", LinkFields(path, password, expirationDate, ("publicUpload", "true")));
        }

        public Task<HttpResponseMessage> CreateRoom(string name, int roomType)
        {
            // roomType goes as its decimal text, next to roomName.
            return Post(Talk + "?format=json", ("roomType", roomType.ToString()), ("roomName", name));
        }

        public Task<HttpResponseMessage> AddRoomPassword(string token, string password)
        {
            // PUT on the room's password resource, addressed by its escaped token.
            return Send(HttpMethod.Put, Talk + "/" + Uri.EscapeDataString(token) + "/password?format=json", ("password", password));
        }

        public Task<HttpResponseMessage> AddRoomParticipant(string token, string guest)
        {
            // The participant is sent with source set to emails.
            return Post(Talk + "/" + Uri.EscapeDataString(token) + "/participants?format=json", ("newParticipant", guest), ("source", "emails"));
        }

        private static (string, string)[] LinkFields(string path, string password, DateTime? expirationDate, (string, string) access)
        {
            // The field order is fixed: path, shareType 3, the caller's access pair, then the
            // optional password and expiry.
            var fields = new List<(string, string)> { ("path", path), ("shareType", "3"), access };
            if (!string.IsNullOrEmpty(password))
            {
                fields.Add(("password", password));
            }
            // A null date stops at the first test, so .Value below is only read for a real date.
            if (expirationDate != null && expirationDate != DateTime.MinValue)
            {
                // The invariant culture keeps the digits and dashes out of the user's locale, and
                // the time of day is dropped.
                fields.Add(("expireDate", expirationDate.Value.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)));
            }
            return fields.ToArray();
        }

        private static Task<HttpResponseMessage> Post(string uri, params (string, string)[] fields)
        {
            return Send(HttpMethod.Post, uri, fields);
        }

        private static Task<HttpResponseMessage> Send(HttpMethod method, string uri, params (string, string)[] fields)
        {
            // Names and values are URL-encoded by FormUrlEncodedContent; no fields give an empty
            // form body.
            var content = new FormUrlEncodedContent(Array.ConvertAll(fields, f => new KeyValuePair<string, string>(f.Item1, f.Item2)));
            // A new request message is built for every call, so no request state is shared between
            // calls.
            return HttpManager.Instance.SendAsync(new HttpRequestMessage(method, uri) { Content = content });
        }
    }
}
