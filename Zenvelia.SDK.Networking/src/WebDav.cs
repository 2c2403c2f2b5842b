/*
 * Runs WebDAV operations in one user's file space, with every path but one built by CreatePath
 * under remote.php/dav/files/{user}/. The client wraps HttpManager.Instance as it is when the
 * object is made, so this instance does not see a later HttpManager.Initialize. Listing and
 * existence checks both send a PROPFIND for the named properties in _defaultParams.
 * ValidateBasePath combines FolderExist and FolderCreate to make a folder chain exist. Most
 * methods return the library's response objects unchecked; GetFileSize and FolderSpaceInfo unwrap
 * the first resource.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using WebDav;

namespace Zenvelia.SDK.Networking
{
    public class WebDav
    {
        private IWebDavClient _webDavClient;
        private string _username;
        /// <summary>
        /// Requests these named properties with the oc and nc prefixes bound to their namespaces;
        /// the same set serves existence checks and listings.
        /// </summary>
        private PropfindParameters _defaultParams = new PropfindParameters()
        {
            RequestType = PropfindRequestType.NamedProperties,
            CustomProperties = new XName[]
        {
                "{DAV:}quota-available-bytes",
                "{DAV:}getlastmodified",
                "{DAV:}getcontenttype",
                "{DAV:}resourcetype",
                "{DAV:}getlastmodified",
                "{http://owncloud.org/ns}fileid",
                "{http://owncloud.org/ns}permissions",
                "{http://owncloud.org/ns}size",
                "{http://owncloud.org/ns}owner-display-name",
                "{http://zenvelia.org/ns}mount-type"
        },
            Namespaces = new[]
                {
                    new NamespaceAttr("oc", "http://owncloud.org/ns"),
                    new NamespaceAttr("nc", "http://zenvelia.org/ns")
                }
        };

        public WebDav(string username)
        {
            _username = username;
            _webDavClient = new WebDavClient(HttpManager.Instance);
        }

        public async Task ValidateBasePath(string bp)
        {
            // Empty segments are dropped, so "/a//b/" is treated as "a/b", and an empty or
            // all-slash path sends no request.
            var originParts = bp.Split('/').Where(x => !string.IsNullOrEmpty(x)).ToArray();
            for (int i = 0; i < originParts.Length; i++)
            {
                // For "a/b/c", i=0 gives basePath "" with "a", and i=2 gives "a/b/" with "c".
                var basePath = i == 0 ? "" : string.Join("/", originParts.Take(i).ToArray()) + "/";
                var newFolder = originParts[i];
                System.Diagnostics.Trace.WriteLine("Checking BasePath: " + basePath + " newFolder " + newFolder);
                var response = await FolderExist(basePath, newFolder);
                // Any unsuccessful PROPFIND counts as missing, not only a 404, so other errors
                // also lead to an MKCOL attempt.
                if (response.IsSuccessful)
                {
                    System.Diagnostics.Trace.WriteLine("BasePath exists " + basePath + " " + newFolder);
                }
                else
                {
                    System.Diagnostics.Trace.WriteLine("BasePath not exists " + basePath + " " + newFolder);
                    // Parents are handled before children because a WebDAV MKCOL fails when the
                    // parent collection is missing. The result is not checked, so a failed create
                    // does not stop the loop.
                    await FolderCreate(basePath, newFolder);
                }
            }
        }

        public async Task<WebDavResponse> Remove(string basePath, string shareName)
        {
            return await _webDavClient.Delete(CreatePath(basePath, shareName));
        }

        public async Task<WebDavResponse> CopyFile(string orginalBasePath, string originalFileName, string newBasePath, string newFileName)
        {
            return await _webDavClient.Copy(CreatePath(orginalBasePath, originalFileName), CreatePath(newBasePath, newFileName));
        }

        public async Task<WebDavResponse> FolderCreate(string basePath, string shareName)
        {
            return await _webDavClient.Mkcol(CreatePath(basePath, shareName));
        }

        public async Task<PropfindResponse> FolderExist(string basePath, string shareName)
        {
            return await _webDavClient.Propfind(CreatePath(basePath, shareName), _defaultParams);
        }

        public async Task<PropfindResponse> GetItemsAsync(string basePath, string shareName)
        {
            return await _webDavClient.Propfind(CreatePath(basePath, shareName), _defaultParams);
        }

        public async Task<PropfindResponse> GetItems(string basePath, string shareName)
        {
            // Returns the same PROPFIND result as GetItemsAsync.
            return await this.GetItemsAsync(basePath, shareName);
        }

        public async Task<Dictionary<string, string>> GetFileSize(string path)
        {
            // path is appended as given, without the per-segment escaping CreatePath applies, so
            // it must already be in URL form. First takes the first returned resource and throws
            // when none comes back, as on a failed request.
            var result = (await _webDavClient.Propfind("remote.php/dav/files/" + _username + "/" + path, _defaultParams)).Resources
            .First().Properties;
            var d_result = new Dictionary<string, string>();
            foreach (var r in result)
            {
                // Keys are property local names without namespaces, so a name returned twice would
                // make Add throw.
                d_result.Add(r.Name.LocalName, r.Value);
            };
            return d_result;
        }

        public async Task<string> FolderSpaceInfo(string basePath, string shareName)
        {
            var parameters = new PropfindParameters()
            {
                RequestType = PropfindRequestType.NamedProperties,
                CustomProperties = new XName[]
                {
                "{DAV:}quota-available-bytes",
                "{DAV:}getlastmodified",
                "{http://owncloud.org/ns}fileid",
                "{http://owncloud.org/ns}permissions",
                "{http://owncloud.org/ns}size",
                "{http://owncloud.org/ns}owner-display-name",
                "{http://zenvelia.org/ns}mount-type"
                },
                Namespaces = new[]
                {
                    new NamespaceAttr("oc", "http://owncloud.org/ns"),
                    new NamespaceAttr("nc", "http://zenvelia.org/ns")
                }
            };
            // Returns the value of whichever property comes first in the target's response,
            // whatever its name; the request lists quota-available-bytes first.
            return (await _webDavClient.Propfind(CreatePath(basePath, shareName), parameters)).Resources.First()
            .Properties.First().Value;
        }

        public async Task<WebDavResponse> UploadFile(string basePath, string shareName, string filePath)
        {
            // File here is System.IO.File, because the Objects namespace that declares another
            // File is not imported in this file.
            return await _webDavClient.PutFile(CreatePath(basePath, shareName), File.OpenRead(filePath));
        }

        /// <summary>
        /// Each segment of basePath is escaped on its own, so its '/' stay separators, and shareName
        /// is escaped as a whole. Example: "docs/2024" and "a b.txt" give
        /// remote.php/dav/files/{user}/docs/2024/a%20b.txt. An empty basePath puts shareName
        /// directly under the user root.
        /// </summary>
        public string CreatePath(string basePath, string shareName)
        {
            string newPath = "remote.php/dav/files/" + _username + "/";
            var escapedBasePath = string.Join("/", basePath.Split('/').Select(Uri.EscapeDataString));
            // "docs/" and "docs" both give .../docs/{shareName}: a trailing slash becomes an empty
            // last segment, so the joined result is already "docs/" and this branch adds no second
            // slash.
            if (basePath.Length > 0 && basePath.Last() != '/')
            {
                newPath = newPath + escapedBasePath + "/" + Uri.EscapeDataString(shareName);
            }
            else
            {
                newPath = newPath + escapedBasePath + Uri.EscapeDataString(shareName);
            }
            return newPath;
        }
    }
}
