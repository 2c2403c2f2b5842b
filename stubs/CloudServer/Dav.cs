// Stand-in for the Nextcloud server: WebDAV on each user's files (files/{user}/ in the data folder)
// and the public share links that serve them.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace CloudServer
{
    public partial class Server
    {
        private static readonly XNamespace D = "DAV:";
        private static readonly XNamespace OC = "http://owncloud.org/ns";
        /// <summary>
        /// File ids live only in this dictionary, so they start again from 1 each time the server
        /// runs, whereas Nextcloud keeps them in its database.
        /// </summary>
        private readonly Dictionary<string, int> _fileIds = new Dictionary<string, int>();
        private int _lastFileId;

        private string UserFolder(string user)
        {
            var folder = Path.Combine(_dataFolder, "files", user);
            Directory.CreateDirectory(folder);
            return folder;
        }

        private string FullPath(string user, List<string> rel)
        {
            return Path.Combine(new[] { UserFolder(user) }.Concat(rel).ToArray());
        }

        /// <summary>
        /// A node's id, given on first sight and kept while the node stays where it is.
        /// </summary>
        private int FileId(string user, List<string> rel)
        {
            var key = user + "/" + string.Join("/", rel);
            if (!_fileIds.TryGetValue(key, out var id))
            {
                id = ++_lastFileId;
                _fileIds[key] = id;
            }
            return id;
        }

        private long UsedBytes(User u)
        {
            return new DirectoryInfo(UserFolder(u.Id)).GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
        }

        private static string MimeType(string path)
        {
            return System.Web.MimeMapping.GetMimeMapping(Path.GetFileName(path));
        }

        private void Dav(Req r, List<string> rel)
        {
            if (rel.Any(s => s == "." || s == ".." || s.Contains("/")))
            {
                SendText(r.Context, 400, "text/plain", "Bad path");
                return;
            }
            var user = r.User.Id;
            var full = FullPath(user, rel);
            var exists = rel.Count == 0 || Directory.Exists(full) || File.Exists(full);
            var parentExists = rel.Count == 0 || Directory.Exists(Path.GetDirectoryName(full));
            switch (r.Method)
            {
                case "PROPFIND":
                    if (!exists)
                    {
                        SendText(r.Context, 404, "text/plain", "Not found");
                        return;
                    }
                    Propfind(r, rel);
                    break;
                case "GET":
                    if (!File.Exists(full))
                    {
                        SendText(r.Context, 404, "text/plain", "Not found");
                        return;
                    }
                    Send(r.Context, 200, MimeType(full), File.ReadAllBytes(full));
                    break;
                case "MKCOL":
                    var mkcol = exists ? 405 : !parentExists ? 409 : 201;
                    if (mkcol == 201)
                    {
                        Directory.CreateDirectory(full);
                        AddActivity(user, user, "files", "file_created", "You created {file}", rel);
                    }
                    Send(r.Context, mkcol, null, null);
                    break;
                case "PUT":
                    var used = UsedBytes(r.User) - (File.Exists(full) ? new FileInfo(full).Length : 0);
                    var put = Directory.Exists(full) || rel.Count == 0 ? 405 : !parentExists ? 409
                        : r.User.Quota >= 0 && used + r.Body.Length > r.User.Quota ? 507 : exists ? 204 : 201;
                    if (put == 201 || put == 204)
                    {
                        File.WriteAllBytes(full, r.Body);
                        r.Context.Response.AddHeader("OC-FileId", FileId(user, rel).ToString());
                        r.Context.Response.AddHeader("ETag", ETag(full));
                        if (put == 201)
                        {
                            AddActivity(user, user, "files", "file_created", "You created {file}", rel);
                        }
                    }
                    Send(r.Context, put, null, null);
                    break;
                case "COPY":
                    Copy(r, rel, full, exists);
                    break;
                case "DELETE":
                    if (!exists || rel.Count == 0)
                    {
                        Send(r.Context, rel.Count == 0 ? 403 : 404, null, null);
                        return;
                    }
                    AddActivity(user, user, "files", "file_deleted", "You deleted {file}", rel);
                    if (Directory.Exists(full))
                    {
                        Directory.Delete(full, true);
                    }
                    else
                    {
                        File.Delete(full);
                    }
                    // The node's ids and shares, and those of all below it, go with it.
                    var prefix = user + "/" + string.Join("/", rel);
                    bool Below(string key) => key == prefix || key.StartsWith(prefix + "/");
                    foreach (var key in _fileIds.Keys.Where(Below).ToList())
                    {
                        _fileIds.Remove(key);
                    }
                    _shares.RemoveAll(x => Below(x.Owner + "/" + string.Join("/", x.Path)));
                    Send(r.Context, 204, null, null);
                    break;
                // MOVE, PROPPATCH and any other method get 405 in this stub, while Nextcloud's
                // WebDAV supports MOVE and PROPPATCH.
                default:
                    Send(r.Context, 405, null, null);
                    break;
            }
        }

        private void Copy(Req r, List<string> rel, string full, bool exists)
        {
            var destination = r.Context.Request.Headers["Destination"] ?? "";
            var scheme = destination.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0)
            {
                var slash = destination.IndexOf('/', scheme + 3);
                destination = slash < 0 ? "/" : destination.Substring(slash);
            }
            var query = destination.IndexOf('?');
            var dest = Req.SplitPath(query < 0 ? destination : destination.Substring(0, query));
            if (dest.Count > 0 && dest[0] == "index.php")
            {
                dest.RemoveAt(0);
            }
            var davFiles = dest.Count > 4 && dest[0] == "remote.php" && dest[1] == "dav" && dest[2] == "files" && dest[3] == r.User.Id;
            var webdav = dest.Count > 2 && dest[0] == "remote.php" && dest[1] == "webdav";
            if (!davFiles && !webdav || dest.Any(s => s == "." || s == ".."))
            {
                Send(r.Context, 502, null, null);
                return;
            }
            if (!exists || rel.Count == 0)
            {
                Send(r.Context, 404, null, null);
                return;
            }
            var destRel = dest.Skip(davFiles ? 4 : 2).ToList();
            var destFull = FullPath(r.User.Id, destRel);
            var destExists = Directory.Exists(destFull) || File.Exists(destFull);
            if (!Directory.Exists(Path.GetDirectoryName(destFull)))
            {
                Send(r.Context, 409, null, null);
                return;
            }
            if (destExists && (r.Context.Request.Headers["Overwrite"] ?? "T") == "F")
            {
                Send(r.Context, 412, null, null);
                return;
            }
            if (Directory.Exists(destFull))
            {
                Directory.Delete(destFull, true);
            }
            // The Depth header is ignored, so a folder is always copied with everything in it,
            // where WebDAV copies only the collection itself at Depth 0.
            if (Directory.Exists(full))
            {
                CopyFolder(full, destFull);
            }
            else
            {
                File.Copy(full, destFull, true);
            }
            if (!destExists)
            {
                AddActivity(r.User.Id, r.User.Id, "files", "file_created", "You created {file}", destRel);
            }
            Send(r.Context, destExists ? 204 : 201, null, null);
        }

        private static void CopyFolder(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (var file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (var folder in Directory.GetDirectories(from))
            {
                CopyFolder(folder, Path.Combine(to, Path.GetFileName(folder)));
            }
        }

        /// <summary>
        /// The ETag comes only from the node's own write time and size, so a folder's ETag does not
        /// change when a file in one of its subfolders changes, whereas Nextcloud gives a folder a
        /// new ETag whenever anything inside it changes.
        /// </summary>
        private static string ETag(string full)
        {
            var info = new FileInfo(full);
            var size = Directory.Exists(full) ? 0 : info.Length;
            return $"\"{info.LastWriteTimeUtc.Ticks:x}{size:x}\"";
        }

        /// <summary>
        /// Multistatus for the node and, at Depth 1, its children: the named properties it has,
        /// in the order asked, under 200, the others under 404; allprop (or no body) gives all.
        /// </summary>
        private void Propfind(Req r, List<string> rel)
        {
            var all = new XName[] { D + "resourcetype", D + "getlastmodified", D + "getetag", D + "getcontenttype", D + "getcontentlength", D + "quota-available-bytes", D + "quota-used-bytes", OC + "fileid", OC + "permissions", OC + "size", OC + "owner-display-name" };
            var asked = all;
            if (r.Body.Length > 0)
            {
                var prop = XDocument.Parse(Encoding.UTF8.GetString(r.Body)).Root?.Element(D + "prop");
                if (prop != null)
                {
                    asked = prop.Elements().Select(e => e.Name).Distinct().ToArray();
                }
            }
            var nodes = new List<List<string>> { rel };
            if ((r.Context.Request.Headers["Depth"] ?? "infinity") != "0" && Directory.Exists(FullPath(r.User.Id, rel)))
            {
                var full = FullPath(r.User.Id, rel);
                nodes.AddRange(Directory.GetDirectories(full).Concat(Directory.GetFiles(full)).OrderBy(x => x, StringComparer.Ordinal)
                    .Select(x => rel.Concat(new[] { Path.GetFileName(x) }).ToList()));
            }
            var multistatus = new XElement(D + "multistatus",
                new XAttribute(XNamespace.Xmlns + "d", D.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "oc", OC.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "nc", "http://nextcloud.org/ns"));
            foreach (var node in nodes)
            {
                var full = FullPath(r.User.Id, node);
                var isDir = Directory.Exists(full);
                var href = "/remote.php/dav/files/" + Uri.EscapeDataString(r.User.Id) + "/" + string.Concat(node.Select(s => Uri.EscapeDataString(s) + "/"));
                var size = isDir ? new DirectoryInfo(full).GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length) : new FileInfo(full).Length;
                var values = asked.Select(n => new { n, v = PropValue(n, r.User, node, full, isDir, size) }).ToList();
                var response = new XElement(D + "response", new XElement(D + "href", isDir ? href : href.TrimEnd('/')));
                var found = values.Where(x => x.v != null).Select(x => new XElement(x.n, x.v)).ToList();
                var missing = values.Where(x => x.v == null).Select(x => new XElement(x.n)).ToList();
                if (found.Count > 0)
                {
                    response.Add(new XElement(D + "propstat", new XElement(D + "prop", found), new XElement(D + "status", "HTTP/1.1 200 OK")));
                }
                if (missing.Count > 0 && asked != all)
                {
                    response.Add(new XElement(D + "propstat", new XElement(D + "prop", missing), new XElement(D + "status", "HTTP/1.1 404 Not Found")));
                }
                multistatus.Add(response);
            }
            SendText(r.Context, 207, "application/xml", "<?xml version=\"1.0\"?>\n" + multistatus);
        }

        /// <summary>
        /// A property's content, or null when the node has no such property.
        /// </summary>
        private object PropValue(XName name, User user, List<string> rel, string full, bool isDir, long size)
        {
            switch (name.NamespaceName == D.NamespaceName || name.Namespace == OC ? name.LocalName : null)
            {
                case "resourcetype":
                    return isDir ? new XElement(D + "collection") : (object)"";
                case "getlastmodified":
                    return (isDir ? Directory.GetLastWriteTimeUtc(full) : File.GetLastWriteTimeUtc(full)).ToString("r");
                case "getetag":
                    return ETag(full);
                case "getcontenttype":
                    return isDir ? null : MimeType(full);
                case "getcontentlength":
                    return isDir ? null : size.ToString();
                case "quota-available-bytes":
                    return !isDir ? null : user.Quota < 0 ? "-3" : Math.Max(0, user.Quota - UsedBytes(user)).ToString();
                case "quota-used-bytes":
                    return isDir ? size.ToString() : null;
                case "fileid":
                    return FileId(user.Id, rel).ToString();
                case "permissions":
                    return isDir ? "RGDNVCK" : "RGDNVW";
                case "size":
                    return size.ToString();
                case "owner-display-name":
                    return user.DisplayName;
                default:
                    return null;
            }
        }

        /// <summary>
        /// index.php/s/{token}[/download]: the shared file, or the shared folder as a zip, for anyone
        /// with the link (and its password, asked by Basic auth); records the download for the owner.
        /// </summary>
        private void PublicLink(Req r, string token)
        {
            // Both index.php/s/{token} and its /download form send the file or zip directly, with
            // the password asked by Basic auth under any user name, whereas in Nextcloud the bare
            // link is a web page with a password form.
            var share = _shares.FirstOrDefault(s => s.Token == token && (s.Type == 3 || s.Type == 4));
            var full = share == null ? null : FullPath(share.Owner, share.Path);
            if (share == null || share.Expiration != null && share.Expiration.Value < DateTime.Today || !Directory.Exists(full) && !File.Exists(full))
            {
                SendText(r.Context, 404, "text/plain", "Share not found");
                return;
            }
            if (share.Password != null)
            {
                var header = r.Context.Request.Headers["Authorization"] ?? "";
                var pair = header.StartsWith("Basic ") ? Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim())) : "";
                if (pair.Substring(pair.IndexOf(':') + 1) != share.Password)
                {
                    r.Context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"Share\"");
                    SendText(r.Context, 401, "text/plain", "Password required");
                    return;
                }
            }
            var name = share.Path.Last();
            byte[] content;
            if (Directory.Exists(full))
            {
                using (var ms = new MemoryStream())
                {
                    using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                    {
                        foreach (var file in Directory.GetFiles(full, "*", SearchOption.AllDirectories))
                        {
                            using (var entry = zip.CreateEntry(name + "/" + file.Substring(full.Length + 1).Replace('\\', '/')).Open())
                            using (var input = File.OpenRead(file))
                            {
                                input.CopyTo(entry);
                            }
                        }
                    }
                    content = ms.ToArray();
                }
                name += ".zip";
            }
            else
            {
                content = File.ReadAllBytes(full);
            }
            AddActivity(share.Owner, "", "files_sharing", "public_links", Directory.Exists(full) ? "Public shared folder {file} was downloaded" : "Public shared file {file} was downloaded", share.Path);
            r.Context.Response.AddHeader("Content-Disposition", "attachment; filename=\"" + name + "\"");
            Send(r.Context, 200, name.EndsWith(".zip") && Directory.Exists(full) ? "application/zip" : MimeType(full), content);
        }
    }
}
