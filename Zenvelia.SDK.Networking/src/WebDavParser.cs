/*
 * Turns a PROPFIND listing of one folder into WebDavItem objects. It skips the first resource,
 * treating it as the listed folder itself, takes each item's name from its URI, and reads the MIME
 * type and file id from the returned properties. A failed PROPFIND gives an empty list, not null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Zenvelia.SDK.Networking.Objects;

namespace Zenvelia.SDK.Networking
{
    public class WebDavParser
    {
        private WebDav _webDav;

        public WebDavParser(string username)
        {
            _webDav = new WebDav(username);
        }

        public async Task<List<WebDavItem>> GetItemsParsed(string basePath, string newPath)
        {
            List<WebDavItem> tempItems = new List<WebDavItem>();
            var getItems = await _webDav.GetItems(basePath, newPath);
            if (getItems.IsSuccessful)
            {
                for (int i = 0; i < getItems.Resources.Count; i++)
                {
                    var obj = getItems.Resources.ElementAt(i);
                    if (i > 0)
                    {
                        // Collection URIs end in '/', so their last split part is empty and the
                        // name is the part before it: ".../docs/sub/" gives "sub", while
                        // ".../docs/a.txt" gives "a.txt".
                        var splpath = obj.Uri.Split('/');
                        // First throws if a file lacks getcontenttype or any item lacks fileid,
                        // and that exception leaves the method. A null LastModifiedDate becomes
                        // DateTime.MinValue.
                        var item = new WebDavItem
                        {
                            Id = obj.ETag,
                            IsCollection = obj.IsCollection,
                            Path = obj.Uri,
                            Length = obj.ContentLength,
                            LastModified = Convert.ToDateTime(obj.LastModifiedDate),
                            Name = obj.IsCollection ? splpath[splpath.Count() - 2] : splpath.Last(),
                            MimeType = obj.IsCollection ? "httpd/unix-directory" : obj.Properties.First(x => x.Name.LocalName == "getcontenttype").Value,
                            FileId = obj.Properties.First(x => x.Name.LocalName == "fileid").Value
                        };
                        tempItems.Add(item);
                    }
                }
            }
            return tempItems;
        }
    }
}
