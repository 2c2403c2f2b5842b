/*
 * Wraps the share and password calls of OcsApi. Each method sends one request (two when a default
 * expiry is cleared), reads the OCS JSON envelope under ocs.data and turns it into a
 * PasswordResponse, a string, a bool or an OcsItem. On a non-success status the body is traced and
 * the method returns null, false or a failed PasswordResponse. JSON parse errors are not caught
 * and reach the caller. Bodies are read by blocking on .Result, and the synchronous wrappers block
 * on their async counterparts.
 */
using Newtonsoft.Json.Linq;
using Zenvelia.SDK.Networking.Objects;
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Threading.Tasks;

namespace Zenvelia.SDK.Networking
{
    public class OcsApiShares
    {
        private OcsApi _ocsApi;

        public OcsApiShares()
        {
            _ocsApi = new OcsApi();
        }

        

        /// <summary>
        /// Sends the password to the server for validation and reports the server's verdict; on a
        /// failed check the server's reason becomes Comment.
        /// </summary>
        public async Task<PasswordResponse> ValidPassword(string password)
        {
            var ocsresponse = await _ocsApi.ValidatePassword(password).ConfigureAwait(false);
            if (ocsresponse.IsSuccessStatusCode)
            {
                JObject responseData = JObject.Parse(ocsresponse.Content.ReadAsStringAsync().Result);
                string passed = (string)responseData["ocs"]["data"]["passed"];
                // The field is compared as text because it is cast to string whatever its JSON
                // type: a number 1 gives "1" and a boolean true gives "True".
                if (passed == "1" || passed == "True")
                {
                    return new PasswordResponse()
                    {
                        Passed = true,
                    };
                }
                string reason = (string)responseData["ocs"]["data"]["reason"];
                return new PasswordResponse()
                {
                    Passed = false,
                    Comment = reason,
                };
            }
            // On a non-success status the caller gets only this generic comment; the server's body
            // goes to the trace.
            Trace.WriteLine("HTTP Password Validation: " + ocsresponse.IsSuccessStatusCode + " - " + ocsresponse.Content.ReadAsStringAsync().Result);
            return new PasswordResponse()
            {
                Passed = false,
                Comment = "An unknown error occured.",
            };

        }

        /// <summary>
        /// Returns the password the server generates, or null on a non-success status.
        /// </summary>
        public async Task<string> GeneratePassword()
        {
            var ocsresponse = await _ocsApi.GeneratePassword().ConfigureAwait(false);
            if (ocsresponse.IsSuccessStatusCode)
            {
                JObject responseData = JObject.Parse(ocsresponse.Content.ReadAsStringAsync().Result);
                return (string)responseData["ocs"]["data"]["password"];
            }
            Trace.WriteLine("HTTP Password Generation: " + ocsresponse.IsSuccessStatusCode + " - " + ocsresponse.Content.ReadAsStringAsync().Result);
            return null;
        }

        /// <summary>
        /// Reads share fields straight from ocs.data as a single object; unlike ParseJObject it
        /// sets no FileId and has no array case.
        /// </summary>
        private OcsItem ParseJObjects(JObject temp)
        {
            return new OcsItem()
            {
                Id = (string)temp["ocs"]["data"]["id"],
                Owner = (string)temp["ocs"]["data"]["displayname_owner"],
                Path = (string)temp["ocs"]["data"]["path"],
                ItemType = (string)temp["ocs"]["data"]["item_type"],
                MimeType = (string)temp["ocs"]["data"]["mimetype"],
                Url = (string)temp["ocs"]["data"]["url"],
                Expiration = Convert.ToDateTime((string)temp["ocs"]["data"]["expiration"]),
            };
        }

        /// <summary>
        /// Maps one share from ocs.data. With isArray set, ocs.data is read as a list and only its
        /// first entry is used; on an empty list First is null and the indexing below throws.
        /// </summary>
        private OcsItem ParseJObject(JObject temp, bool isArray = false)
        {
            OcsItem tempOcsItem = new OcsItem();

            JToken intermediate = temp["ocs"]["data"];
            if (isArray)
            {
                intermediate = intermediate.First;
            }

            tempOcsItem.Id = (string)intermediate["id"];
            tempOcsItem.Owner = (string)intermediate["displayname_owner"];
            tempOcsItem.Path = (string)intermediate["path"];
            tempOcsItem.ItemType = (string)intermediate["item_type"];
            tempOcsItem.MimeType = (string)intermediate["mimetype"];
            tempOcsItem.Url = (string)intermediate["url"];
            // Convert.ToDateTime of a null string returns DateTime.MinValue, so a share with no
            // expiration gets MinValue here rather than null.
            tempOcsItem.Expiration = Convert.ToDateTime((string)intermediate["expiration"]);
            tempOcsItem.FileId = (string)intermediate["file_source"];
            return tempOcsItem;
        }

        public async Task<OcsItem> GetShare(string shareid)
        {
            var ocsresponse = await _ocsApi.GetShare(shareid).ConfigureAwait(false);
            if (ocsresponse.IsSuccessStatusCode)
            {
                JObject responseData = JObject.Parse(ocsresponse.Content.ReadAsStringAsync().Result);
                // Parsed with isArray true, so the first entry of the ocs.data list becomes the
                // result.
                return ParseJObject(responseData, true);

            }
            Trace.WriteLine("HTTP Creating share: " + ocsresponse.IsSuccessStatusCode + " - " + ocsresponse.Content.ReadAsStringAsync().Result);
            return null;
        }

        /// <summary>
        /// Returns true on any success status without parsing the body; callers use it to decide
        /// whether to clear the item's Expiration.
        /// </summary>
        public async Task<bool> RemoveExpirationDate(string shareid)
        {
            var ocsresponse = await _ocsApi.RemoveExpireDate(shareid).ConfigureAwait(false);
            if (ocsresponse.IsSuccessStatusCode)
            {
                return true;
                
            }
            Trace.WriteLine("HTTP Removing ExpirationDate: " + ocsresponse.IsSuccessStatusCode + " - " + ocsresponse.Content.ReadAsStringAsync().Result);
            return false;
        }

        /// <summary>
        /// Creates an upload share for path with an optional password and expiry, then parses the
        /// created item from the response.
        /// </summary>
        public async Task<OcsItem> CreateUploadFilesShareAsync(string path, string password = "", DateTime? expirationDate = null)
        {
            var ocsresponse = await _ocsApi.UploadFiles(path, password, expirationDate).ConfigureAwait(false);
            if (ocsresponse.IsSuccessStatusCode)
            {
                JObject responseData = JObject.Parse(ocsresponse.Content.ReadAsStringAsync().Result);
                Objects.OcsItem tempOcsItem = ParseJObject(responseData);
                // Null or MinValue both mean "no expiry": the server's default expiry is removed
                // after creation; if that fails, the item keeps the expiry the server gave.
                if ((expirationDate == null || expirationDate == DateTime.MinValue) && await RemoveExpirationDate(tempOcsItem.Id))
                {
                    tempOcsItem.Expiration = null;
                }
                return tempOcsItem;
            }
            Trace.WriteLine("HTTP Uploading Files: " + ocsresponse.IsSuccessStatusCode + " - " + ocsresponse.Content.ReadAsStringAsync().Result);
            return null;
        }

        /// <summary>
        /// Mail-address overload: it sends no password or expiry and makes no follow-up request, so
        /// the item keeps whatever expiry the server returned.
        /// </summary>
        public async Task<OcsItem> CreateUploadFilesShareAsync(string path, string mail)
        {
            var ocsresponse = await _ocsApi.UploadFiles(path, mail).ConfigureAwait(false);
            if (ocsresponse.IsSuccessStatusCode)
            {
                JObject responseData = JObject.Parse(ocsresponse.Content.ReadAsStringAsync().Result);
                return ParseJObject(responseData);
            }
            Trace.WriteLine("HTTP Uploading Files: " + ocsresponse.IsSuccessStatusCode + " - " + ocsresponse.Content.ReadAsStringAsync().Result);
            return null;
        }

        public OcsItem CreateUploadFilesShare(string path, string password = "", DateTime? expirationDate = null)
        {
            // Blocks the calling thread until the request and any expiry removal finish; GetResult
            // rethrows the original exception rather than an AggregateException.
            return CreateUploadFilesShareAsync(path, password, expirationDate).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Same flow as the upload share through PublicShare, except that a successfully removed
        /// expiry is recorded as DateTime.MinValue rather than null.
        /// </summary>
        public async Task<OcsItem> CreatePublicShareAsync(string path, string password = "", DateTime? expirationDate = null)
        {
            var ocsresponse = await _ocsApi.PublicShare(path, password, expirationDate).ConfigureAwait(false);
            if (ocsresponse.IsSuccessStatusCode)
            {
                JObject responseData = JObject.Parse(ocsresponse.Content.ReadAsStringAsync().Result);
                Objects.OcsItem tempOcsItem = ParseJObject(responseData);
                if ((expirationDate == null || expirationDate == DateTime.MinValue) && await RemoveExpirationDate(tempOcsItem.Id))
                {
                    tempOcsItem.Expiration = DateTime.MinValue;
                }
                return tempOcsItem;
            }
            Trace.WriteLine("HTTP Public Share: " + ocsresponse.IsSuccessStatusCode + " - " + ocsresponse.Content.ReadAsStringAsync().Result);
            return null;
        }

        public OcsItem CreatePublicShare(string path, string password = "", DateTime? expirationDate = null)
        {
            // Blocks until CreatePublicShareAsync completes and rethrows its exception unwrapped.
            return CreatePublicShareAsync(path, password, expirationDate).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        
    }
}
