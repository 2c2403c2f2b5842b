/*
 * Sends WebDAV requests with Basic authentication and returns each response body as text, or null
 * when the request fails. WebDavCmd builds the URL, rewrites the legacy webdav path into a
 * per-user files path, sends the method with an optional XML body and catches every response-time
 * exception. ExecuteCreateDir, ExistingFolder and SpaceInfo build on it by treating null as
 * failure. One cookie container is created on the first request and reused by every later request
 * from the same instance.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Zenvelia.Data.Logging;

namespace Zenvelia.Data
{
    public class WebDav
    {
        private CookieContainer _cookieContainer;

        private string _ZenveliaUrl { get; set; }
        private string _WebDavPart { get; set; }
        private string _Username { get; set; }
        private string _Password { get; set; }

        public WebDav(string zenveliaurl, string webdavpart, string username, string password)
        {
            _ZenveliaUrl = zenveliaurl;
            _WebDavPart = webdavpart;
            _Username = username;
            _Password = password;
        }

        public bool ExecuteCreateDir(string addition, string path)
        {
            // MKCOL is sent only when the PROPFIND fails, so the result is true only if that MKCOL
            // succeeds, and false whenever the PROPFIND already succeeded.
            if (WebDavCmd(addition, path, "PROPFIND") == null)
            {
                if (WebDavCmd(addition, path, "MKCOL") == null)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        public bool ExistingFolder(string root, string addition, string path)
        {
            // Returns true when the PROPFIND on root plus addition plus path yields null, and
            // false when it returns a body.
            if (WebDavCmd(root + addition, path, "PROPFIND") == null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get free space
        /// </summary>
        public string SpaceInfo(string root)
        {
            const string stream = "<?xml version=\"1.0\"?><d:propfind xmlns:d=\"DAV:\"><d:prop><d:quota-available-bytes/></d:prop></d:propfind>";
            Logger.TraceLine("space info " + root);
            // An empty path sends this quota PROPFIND to the root itself.
            var answ = WebDavCmd(root, "", "PROPFIND",  stream);
            if (answ != null)
            {
                XNamespace dav = "DAV:";
                string data = XDocument.Parse(answ).Descendants(dav + "quota-available-bytes").FirstOrDefault().Value.ToString();
                Logger.TraceLine("available bytes " + data);
                return data;
            }
            else
                return null;
        }

        public string WebDavCmd(string addition, string path, string webdavcmd, string stream = null)
        {
            // The whole path is escaped as one segment, slashes included, so "a b/c" becomes
            // "a%20b%2Fc".
            path = Uri.EscapeDataString(path);

            // No separators are inserted, so _WebDavPart and addition must carry their own
            // slashes.
            string url = $"{_ZenveliaUrl}/{_WebDavPart}{addition}{path}";
            url = url.Replace("/remote.php/webdav/", $"/remote.php/dav/files/{DynamicSettings.Settings.UserId}/");
            Logger.TraceLine("WebDavCmd: " + url + " - Command: " + webdavcmd);
            if (this._cookieContainer == null)
            {
                this._cookieContainer = new CookieContainer();
            }

            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var request = (HttpWebRequest)WebRequest.Create(url);
            string encoded = Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(this._Username + ":" + this._Password));
            request.Headers.Add("Authorization", "Basic " + encoded);
            request.CookieContainer = this._cookieContainer;
            request.Headers.Add("OCS-APIRequest", "true");
            request.UserAgent = string.Format("Mozilla/5.0 ({0}) Zenvelia-Outlook v{1}", Environment.OSVersion.ToString(),  CoreAssembly.Version.ToString());
            request.Proxy = WebRequest.GetSystemWebProxy();
            request.PreAuthenticate = true;
            request.ServicePoint.MaxIdleTime = 5000;
            request.ServicePoint.ConnectionLimit = 10;
            request.Method = webdavcmd;

            // GetRequestStream sits outside the try, so failures while writing the body propagate
            // to the caller instead of returning null.
            if (stream != null)
            {
                using (var requestStream = request.GetRequestStream())
                {
                    requestStream.Write(Encoding.UTF8.GetBytes(stream), 0, stream.Length);
                }
            }

            try
            {
                // HttpWebRequest raises a WebException for error status codes, so a 404 and a
                // network failure both end up as null.
                var httpWebResponse = (HttpWebResponse)request.GetResponse();
                string result = new StreamReader(httpWebResponse.GetResponseStream()).ReadToEnd();
                httpWebResponse.Close();
                return result;
            }
            catch (Exception ex)
            {
                Logger.TraceLine(ex.Message);
                return null;
            }
            finally
            {
                GC.Collect();
            }
        }
    }
}
