// Stand-in for the Nextcloud server: its OCS API (capabilities, user, user search, activity, guests,
// password policy, shares, Talk rooms), answered as XML or, when asked, as JSON.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace CloudServer
{
    public partial class Server
    {
        /// <summary>
        /// This list is short, whereas Nextcloud's policy checks passwords against a list of a
        /// million common ones, so many passwords Nextcloud refuses pass here.
        /// </summary>
        private static readonly string[] CommonPasswords = { "password", "password1", "123456", "12345678", "123456789", "qwerty", "abc123", "letmein", "welcome", "admin", "iloveyou", "Passw0rd!", "P@ssw0rd" };
        private readonly List<Share> _shares = new List<Share>();
        private readonly List<Activity> _activities = new List<Activity>();
        private readonly List<Room> _rooms = new List<Room>();
        private int _lastShareId;
        private int _lastActivityId;

        private void RouteOcs(Req r, List<string> p)
        {
            var route = string.Join("/", p);
            var m = r.Method;
            if (route == "cloud/user" && m == "GET")
            {
                CurrentUser(r);
            }
            else if (route == "core/autocomplete/get" && m == "GET")
            {
                SearchUsers(r);
            }
            else if (Regex.IsMatch(route, "^apps/activity/api/v2/activity(/all|/filter)?$") && m == "GET")
            {
                Activities(r, route.EndsWith("/filter"));
            }
            else if (route == "apps/guests/api/v1/users" && m == "POST")
            {
                CreateGuest(r);
            }
            else if (route == "apps/password_policy/api/v1/validate" && m == "POST")
            {
                var reason = PolicyFailure(r.Param("password") ?? "");
                Ocs(r, reason == null ? new JObject { ["passed"] = true } : new JObject { ["passed"] = false, ["reason"] = reason });
            }
            else if (route == "apps/password_policy/api/v1/generate" && m == "GET")
            {
                Ocs(r, new JObject { ["password"] = GeneratePassword() });
            }
            else if (route.StartsWith("apps/files_sharing/api/v1/shares"))
            {
                Shares(r, p.Count > 5 ? p[5] : null);
            }
            else if (p.Count >= 5 && route.StartsWith("apps/spreed/api/v") && p[4] == "room")
            {
                Talk(r, p.Skip(5).ToList());
            }
            else
            {
                Ocs(r, null, 404, "Not found");
            }
        }

        /// <summary>
        /// The OCS envelope: v1 answers HTTP 200 with the status in meta, v2 uses the HTTP status.
        /// </summary>
        private void Ocs(Req r, JToken data, int status = 200, string message = "OK")
        {
            var ok = status < 300;
            var meta = new JObject
            {
                ["status"] = ok ? "ok" : "failure",
                ["statuscode"] = r.OcsVersion == 1 && ok ? 100 : status,
                ["message"] = message,
                ["totalitems"] = "",
                ["itemsperpage"] = ""
            };
            var ocs = new JObject { ["meta"] = meta, ["data"] = data ?? new JArray() };
            var http = r.OcsVersion == 1 ? 200 : status;
            if (r.Json)
            {
                SendJson(r.Context, new JObject { ["ocs"] = ocs }, http);
            }
            else
            {
                var root = new XElement("ocs");
                AddXml(root, ocs);
                SendText(r.Context, http, "application/xml", "<?xml version=\"1.0\"?>\n" + root);
            }
        }

        /// <summary>
        /// Nextcloud's XML form: list items become element, true becomes 1 and false or null empty.
        /// </summary>
        private static void AddXml(XElement parent, JToken token)
        {
            if (token is JObject obj)
            {
                foreach (var prop in obj.Properties())
                {
                    var child = new XElement(char.IsLetter(prop.Name[0]) ? prop.Name : "element");
                    AddXml(child, prop.Value);
                    parent.Add(child);
                }
            }
            else if (token is JArray array)
            {
                foreach (var item in array)
                {
                    var child = new XElement("element");
                    AddXml(child, item);
                    parent.Add(child);
                }
            }
            else if (token.Type == JTokenType.Boolean)
            {
                parent.Value = (bool)token ? "1" : "";
            }
            else if (token.Type != JTokenType.Null)
            {
                parent.Value = Convert.ToString(((JValue)token).Value, CultureInfo.InvariantCulture);
            }
        }

        private void Capabilities(Req r)
        {
            var capabilities = (JObject)_capabilities["capabilities"].DeepClone();
            capabilities["theming"]["logo"] = BaseAddress + "index.php/apps/theming/image/logo";
            capabilities["theming"]["logoheader"] = BaseAddress + "index.php/apps/theming/image/logoheader";
            Ocs(r, new JObject { ["version"] = _capabilities["version"], ["capabilities"] = capabilities });
        }

        private JToken Policy(string name)
        {
            return _capabilities["capabilities"]["password_policy"]?[name];
        }

        private JToken Sharing(string path)
        {
            return _capabilities["capabilities"]["files_sharing"]["public"].SelectToken(path);
        }

        private void CurrentUser(Req r)
        {
            var u = r.User;
            var used = UsedBytes(u);
            Ocs(r, new JObject
            {
                ["enabled"] = true,
                ["storageLocation"] = UserFolder(u.Id),
                ["id"] = u.Id,
                ["lastLogin"] = new DateTimeOffset(u.LastLogin).ToUnixTimeMilliseconds(),
                ["backend"] = u.Guest ? "Guests" : "Database",
                ["quota"] = new JObject { ["free"] = u.Quota < 0 ? -3 : u.Quota - used, ["used"] = used, ["total"] = u.Quota < 0 ? used : u.Quota, ["quota"] = u.Quota },
                ["email"] = u.Email,
                ["displayname"] = u.DisplayName,
                ["display-name"] = u.DisplayName,
                ["phone"] = "",
                ["address"] = "",
                ["website"] = "",
                ["twitter"] = "",
                ["language"] = u.Language,
                ["locale"] = ""
            });
        }

        /// <summary>
        /// Sharee search: users and guests whose id, name or mail contains the term, the searcher
        /// left out.
        /// </summary>
        private void SearchUsers(Req r)
        {
            var term = (r.Param("search") ?? "").ToLowerInvariant();
            var types = r.Params.TryGetValue("shareTypes[]", out var t) ? t : new List<string> { "0" };
            var limit = int.TryParse(r.Param("limit"), out var l) ? l : 10;
            // Only share type 0 (users, guests included) is searched, and any other share type
            // gives an empty list, while Nextcloud also finds groups and other sharee kinds.
            var found = types.Contains("0") ? _users.Where(u => u != r.User
                && new[] { u.Id, u.DisplayName, u.Email }.Any(x => x != null && x.ToLowerInvariant().Contains(term))) : Enumerable.Empty<User>();
            Ocs(r, new JArray(found.Take(limit).Select(u => new JObject
            {
                ["id"] = u.Id,
                ["label"] = u.DisplayName,
                ["icon"] = "icon-user",
                ["source"] = "users",
                ["status"] = new JArray(),
                ["subline"] = "",
                ["shareWithDisplayNameUnique"] = u.Email ?? u.Id
            })));
        }

        private void CreateGuest(Req r)
        {
            var email = r.Param("email") ?? "";
            string error = null;
            if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+$"))
            {
                error = "Invalid mail address";
            }
            else if (_users.Any(u => u.Id == email || string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase)))
            {
                error = "A user with this email already exists";
            }
            if (error != null)
            {
                Ocs(r, new JObject { ["errors"] = new JObject { ["email"] = error } }, 422, error);
                return;
            }
            var name = r.Param("displayName");
            var language = r.Param("language");
            // The guest gets no password and no invitation mail here, while the Guests app mails
            // the guest a link to set a password.
            _users.Add(new User
            {
                Id = email,
                Email = email,
                DisplayName = string.IsNullOrEmpty(name) ? email : name,
                Language = string.IsNullOrEmpty(language) ? "en" : language,
                Guest = true,
                Quota = 0,
                AppPasswords = new List<string>()
            });
            Ocs(r, new JObject { ["userId"] = email }, 201);
        }

        /// <summary>
        /// Checks a password against the policy in capabilities.json; null when it passes.
        /// </summary>
        private string PolicyFailure(string password)
        {
            var min = (int?)Policy("minLength") ?? 0;
            if (password.Length < min)
            {
                return $"Password is too short. You need at least {min} characters.";
            }
            if ((bool?)Policy("enforceNonCommonPassword") == true && CommonPasswords.Contains(password, StringComparer.OrdinalIgnoreCase))
            {
                return "Password is among the 1,000,000 most common ones. Please make it unique.";
            }
            if ((bool?)Policy("enforceUpperLowerCase") == true && (!password.Any(char.IsUpper) || !password.Any(char.IsLower)))
            {
                return "Password needs to contain at least one lower and one upper case character.";
            }
            if ((bool?)Policy("enforceNumericCharacters") == true && !password.Any(char.IsDigit))
            {
                return "Password needs to contain at least one numeric character.";
            }
            if ((bool?)Policy("enforceSpecialCharacters") == true && password.All(char.IsLetterOrDigit))
            {
                return "Password needs to contain at least one special character.";
            }
            return null;
        }

        private string GeneratePassword()
        {
            var length = Math.Max((int?)Policy("minLength") ?? 0, 10);
            // One of each kind first, the rest from all kinds, then shuffled.
            var kinds = new[] { "abcdefghijkmnopqrstuvwxyz", "ABCDEFGHJKLMNPQRSTUVWXYZ", "23456789", "!#*+-=?@_" };
            var chars = kinds.Select(k => RandomToken(1, k)[0]).ToList();
            chars.AddRange(RandomToken(length - chars.Count, string.Concat(kinds)));
            var order = RandomToken(chars.Count).Select(c => (int)c).ToArray();
            return new string(chars.Select((c, i) => new { c, k = order[i] * 100 + i }).OrderBy(x => x.k).Select(x => x.c).ToArray());
        }

        private void Activities(Req r, bool filter)
        {
            var list = _activities.Where(a => a.Affected == r.User.Id);
            if (filter)
            {
                if (r.Param("object_type") != "files" || !int.TryParse(r.Param("object_id"), out var objectId))
                {
                    Ocs(r, null, 404, "Unknown object");
                    return;
                }
                list = list.Where(a => a.ObjectId == objectId);
            }
            var since = int.TryParse(r.Param("since"), out var s) ? s : 0;
            var limit = int.TryParse(r.Param("limit"), out var l) ? l : 50;
            var asc = r.Param("sort") == "asc";
            list = asc ? list.Where(a => a.Id > since).OrderBy(a => a.Id) : list.Where(a => since == 0 || a.Id < since).OrderByDescending(a => a.Id);
            var page = list.Take(limit).ToList();
            if (page.Count == 0)
            {
                // The activity app answers "nothing (more)" with 304 and no body.
                Send(r.Context, 304, null, null);
                return;
            }
            r.Context.Response.AddHeader("X-Activity-Last-Given", page.Last().Id.ToString());
            Ocs(r, new JArray(page.Select(a => a.Json)));
        }

        /// <summary>
        /// Records an activity in the stream of the given user; the subject's {file} is the node.
        /// </summary>
        private void AddActivity(string affected, string author, string app, string type, string subject, List<string> rel, JObject extraRich = null)
        {
            var fileId = FileId(affected, rel);
            var isDir = System.IO.Directory.Exists(FullPath(affected, rel));
            var relPath = string.Join("/", rel);
            var name = rel.LastOrDefault() ?? "";
            var rich = new JObject
            {
                ["file"] = new JObject
                {
                    ["type"] = "file",
                    ["id"] = fileId.ToString(),
                    ["name"] = name,
                    ["path"] = relPath,
                    ["link"] = BaseAddress + "index.php/f/" + fileId
                }
            };
            if (extraRich != null)
            {
                rich.Merge(extraRich);
            }
            var text = subject.Replace("{file}", name);
            foreach (var prop in rich.Properties())
            {
                text = text.Replace("{" + prop.Name + "}", (string)prop.Value["name"]);
            }
            var id = ++_lastActivityId;
            _activities.Add(new Activity
            {
                Id = id,
                Affected = affected,
                ObjectId = fileId,
                Json = new JObject
                {
                    ["activity_id"] = id,
                    ["app"] = app,
                    ["type"] = type,
                    ["user"] = author,
                    ["subject"] = text,
                    ["subject_rich"] = new JArray(subject, rich),
                    ["message"] = "",
                    ["object_type"] = "files",
                    ["object_id"] = fileId,
                    ["object_name"] = "/" + relPath,
                    ["objects"] = new JObject { [fileId.ToString()] = "/" + relPath },
                    ["link"] = BaseAddress + "index.php/apps/files/?dir=/" + (isDir ? relPath : string.Join("/", rel.Take(rel.Count - 1))),
                    ["icon"] = BaseAddress + "apps/files/img/" + (type == "public_links" ? "download" : type == "shared" ? "share" : "add-color") + ".svg",
                    ["datetime"] = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'+00:00'")
                }
            });
        }

        private void Shares(Req r, string id)
        {
            if (id == null && r.Method == "POST")
            {
                CreateShare(r);
                return;
            }
            // A GET without an id finds no share and gets 404 in this stub, while Nextcloud
            // answers it with the caller's shares.
            var share = _shares.FirstOrDefault(s => s.Id.ToString() == id && s.Owner == r.User.Id);
            if (share == null)
            {
                Ocs(r, null, 404, "Wrong share ID, share does not exist");
            }
            else if (r.Method == "GET")
            {
                Ocs(r, new JArray(FormatShare(share)));
            }
            else if (r.Method == "PUT")
            {
                UpdateShare(r, share);
            }
            else if (r.Method == "DELETE")
            {
                _shares.Remove(share);
                AddActivity(share.Owner, share.Owner, "files_sharing", "shared", share.Type == 4 ? "You unshared {file} from {email}" : "You removed public link for {file}", share.Path, EmailRich(share));
                Ocs(r, null);
            }
            else
            {
                Ocs(r, null, 405, "Method not allowed");
            }
        }

        private void CreateShare(Req r)
        {
            var rel = (r.Param("path") ?? "").Split('/').Where(x => x.Length > 0).ToList();
            var full = FullPath(r.User.Id, rel);
            var isDir = System.IO.Directory.Exists(full);
            var type = int.TryParse(r.Param("shareType"), out var t) ? t : -1;
            string error = null;
            if (rel.Count == 0 || !isDir && !System.IO.File.Exists(full))
            {
                Ocs(r, null, 404, "Wrong path, file/folder does not exist");
                return;
            }
            var share = new Share { Owner = r.User.Id, Path = rel, Type = type, FileId = FileId(r.User.Id, rel), Created = DateTime.UtcNow, Token = RandomToken(15), Permissions = 1 };
            if (type == 3)
            {
                if ((bool?)Sharing("enabled") == false)
                {
                    Ocs(r, null, 404, "Public link sharing is disabled by the administrator");
                    return;
                }
                if (r.Param("publicUpload") == "true")
                {
                    error = !isDir ? "Public upload is only possible for publicly shared folders"
                        : (bool?)Sharing("upload") == false ? "Public upload disabled by the administrator" : null;
                    share.Permissions = 15;
                }
            }
            else if (type == 4)
            {
                share.ShareWith = r.Param("shareWith") ?? "";
                if (!Regex.IsMatch(share.ShareWith, @"^[^@\s]+@[^@\s]+$"))
                {
                    error = "Please specify a valid email address";
                }
            }
            else
            {
                // Only link (3) and mail (4) shares can be made; user (0) and group (1) shares,
                // which Nextcloud supports, are refused.
                error = "Unknown share type";
            }
            if (int.TryParse(r.Param("permissions"), out var permissions))
            {
                share.Permissions = permissions;
            }
            if (error == null && !string.IsNullOrEmpty(r.Param("password")))
            {
                share.Password = r.Param("password");
                error = PolicyFailure(share.Password);
            }
            else if (error == null && type == 3 && (bool?)Sharing("password.enforced") == true)
            {
                Ocs(r, null, 403, "Password protection for links is mandatory");
                return;
            }
            if (error == null && type == 3)
            {
                error = SetExpiration(share, r.Param("expireDate"), true);
            }
            if (error != null)
            {
                Ocs(r, null, 400, error);
                return;
            }
            share.Id = ++_lastShareId;
            _shares.Add(share);
            if (type == 4)
            {
                // No mail goes to the recipient here, whereas Nextcloud's share by mail sends the
                // link to the address.
                AddActivity(r.User.Id, r.User.Id, "sharebymail", "shared", "You shared {file} with {email}", rel, EmailRich(share));
            }
            else
            {
                AddActivity(r.User.Id, r.User.Id, "files_sharing", "shared", "You shared {file} via link", rel);
            }
            Ocs(r, FormatShare(share));
        }

        private static JObject EmailRich(Share share)
        {
            return share.Type == 4 ? new JObject { ["email"] = new JObject { ["type"] = "email", ["id"] = share.ShareWith, ["name"] = share.ShareWith } } : null;
        }

        private void UpdateShare(Req r, Share share)
        {
            string error = null;
            var given = false;
            if (r.Param("expireDate") != null)
            {
                given = true;
                error = SetExpiration(share, r.Param("expireDate"), false);
            }
            if (error == null && r.Param("password") != null)
            {
                given = true;
                var password = r.Param("password");
                error = password.Length == 0 ? (share.Type == 3 && (bool?)Sharing("password.enforced") == true ? "Password protection for links is mandatory" : null) : PolicyFailure(password);
                if (error == null)
                {
                    share.Password = password.Length == 0 ? null : password;
                }
            }
            if (error == null && r.Param("publicUpload") != null)
            {
                given = true;
                share.Permissions = r.Param("publicUpload") == "true" ? 15 : 1;
            }
            if (error == null && int.TryParse(r.Param("permissions"), out var permissions))
            {
                given = true;
                share.Permissions = permissions;
            }
            if (error == null && !given)
            {
                error = "Wrong or no update parameter given";
            }
            if (error != null)
            {
                Ocs(r, null, 400, error);
                return;
            }
            Ocs(r, FormatShare(share));
        }

        /// <summary>
        /// An empty date clears it (refused when enforced); none given takes the default when
        /// expiry is enabled; a date past the enforced days is refused.
        /// </summary>
        private string SetExpiration(Share share, string value, bool creating)
        {
            var enabled = (bool?)Sharing("expire_date.enabled") == true;
            var enforced = enabled && (bool?)Sharing("expire_date.enforced") == true;
            var days = (int?)Sharing("expire_date.days") ?? 0;
            if (string.IsNullOrEmpty(value))
            {
                if (enforced && !(creating && value == null))
                {
                    return "Expiration date is enforced";
                }
                share.Expiration = creating && enabled ? DateTime.Today.AddDays(days) : (DateTime?)null;
                return null;
            }
            if (!DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
            {
                return "Invalid date, date format must be YYYY-MM-DD";
            }
            if (date.Date < DateTime.Today)
            {
                return "Expiration date is in the past";
            }
            if (enforced && date.Date > DateTime.Today.AddDays(days))
            {
                return $"Cannot set expiration date more than {days} days in the future";
            }
            share.Expiration = date.Date;
            return null;
        }

        private JObject FormatShare(Share s)
        {
            var owner = FindUser(s.Owner);
            var full = FullPath(s.Owner, s.Path);
            var isDir = System.IO.Directory.Exists(full);
            return new JObject
            {
                ["id"] = s.Id.ToString(),
                ["share_type"] = s.Type,
                ["uid_owner"] = s.Owner,
                ["displayname_owner"] = owner.DisplayName,
                ["permissions"] = s.Permissions,
                ["stime"] = new DateTimeOffset(s.Created).ToUnixTimeSeconds(),
                ["expiration"] = s.Expiration?.ToString("yyyy-MM-dd 00:00:00"),
                ["token"] = s.Token,
                ["uid_file_owner"] = s.Owner,
                ["displayname_file_owner"] = owner.DisplayName,
                ["note"] = "",
                ["label"] = "",
                ["path"] = "/" + string.Join("/", s.Path),
                ["item_type"] = isDir ? "folder" : "file",
                ["mimetype"] = isDir ? "httpd/unix-directory" : MimeType(full),
                ["storage_id"] = "home::" + s.Owner,
                ["item_source"] = s.FileId,
                ["file_source"] = s.FileId,
                ["file_target"] = "/" + s.Path.Last(),
                ["share_with"] = s.ShareWith,
                ["share_with_displayname"] = s.ShareWith,
                ["url"] = BaseAddress + "index.php/s/" + s.Token,
                ["mail_send"] = 0
            };
        }

        /// <summary>
        /// Talk rooms: create (group or public), read, password (public rooms, under the policy)
        /// and participants (users or e-mail guests).
        /// </summary>
        private void Talk(Req r, List<string> p)
        {
            if (p.Count == 0 && r.Method == "POST")
            {
                var type = int.TryParse(r.Param("roomType"), out var t) ? t : 0;
                var name = r.Param("roomName") ?? "";
                // Only group (2) and public (3) rooms can be made; one-to-one rooms (type 1),
                // which Talk supports, are refused.
                if (type != 2 && type != 3 || name.Trim().Length == 0)
                {
                    Ocs(r, null, 400, "Bad request");
                    return;
                }
                var room = new Room { Id = _rooms.Count + 1, Token = RandomToken(8, "abcdefghijklmnopqrstuvwxyz0123456789"), Type = type, Name = name.Trim(), Owner = r.User.Id, LastActivity = DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
                room.Participants.Add(new JObject { ["actorType"] = "users", ["actorId"] = r.User.Id, ["displayName"] = r.User.DisplayName, ["participantType"] = 1 });
                _rooms.Add(room);
                Ocs(r, FormatRoom(room, r.User), 201);
                return;
            }
            var found = p.Count > 0 ? _rooms.FirstOrDefault(x => x.Token == p[0] && x.Participants.Any(a => (string)a["actorType"] == "users" && (string)a["actorId"] == r.User.Id)) : null;
            var action = p.Count > 1 ? p[1] : "";
            // A GET on the room route with no token gets 404 in this stub, while Talk answers it
            // with the user's conversations.
            if (found == null || p.Count > 2)
            {
                Ocs(r, null, 404, "Room not found");
            }
            else if (r.Method != "GET" && (int)found.Participants.First(a => (string)a["actorId"] == r.User.Id)["participantType"] > 2)
            {
                Ocs(r, null, 403, "Only moderators can change the room");
            }
            else if (action == "" && r.Method == "GET")
            {
                Ocs(r, FormatRoom(found, r.User));
            }
            else if (action == "password" && r.Method == "PUT")
            {
                var password = r.Param("password") ?? "";
                var error = found.Type != 3 ? "Passwords can only be set on public rooms" : password.Length > 0 ? PolicyFailure(password) : null;
                if (error != null)
                {
                    Ocs(r, new JObject { ["message"] = error }, 400, error);
                    return;
                }
                found.Password = password.Length == 0 ? null : password;
                Ocs(r, null);
            }
            else if (action == "participants" && r.Method == "GET")
            {
                Ocs(r, new JArray(found.Participants));
            }
            else if (action == "participants" && r.Method == "POST")
            {
                var who = r.Param("newParticipant") ?? "";
                var source = r.Param("source") ?? "users";
                var user = FindUser(who);
                if (source == "users" && user == null || source == "emails" && !Regex.IsMatch(who, @"^[^@\s]+@[^@\s]+$") || source != "users" && source != "emails")
                {
                    Ocs(r, null, source == "users" ? 404 : 400, "Participant not found or invalid");
                    return;
                }
                if (!found.Participants.Any(a => (string)a["actorId"] == who && (string)a["actorType"] == source))
                {
                    // No invitation mail goes to an e-mail guest in this stub, while Talk sends
                    // one.
                    found.Participants.Add(new JObject { ["actorType"] = source, ["actorId"] = who, ["displayName"] = user?.DisplayName ?? who, ["participantType"] = source == "users" ? 3 : 4 });
                }
                found.LastActivity = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                Ocs(r, source == "emails" ? new JObject { ["type"] = found.Type } : null);
            }
            else
            {
                Ocs(r, null, 405, "Method not allowed");
            }
        }

        private JObject FormatRoom(Room room, User user)
        {
            var me = room.Participants.First(a => (string)a["actorType"] == "users" && (string)a["actorId"] == user.Id);
            return new JObject
            {
                ["id"] = room.Id,
                ["token"] = room.Token,
                ["type"] = room.Type,
                ["name"] = room.Name,
                ["displayName"] = room.Name,
                ["objectType"] = "",
                ["objectId"] = "",
                ["participantType"] = me["participantType"],
                ["participantFlags"] = 0,
                ["readOnly"] = 0,
                ["hasPassword"] = room.Password != null,
                ["hasCall"] = false,
                ["canStartCall"] = true,
                ["lastActivity"] = room.LastActivity,
                ["lastReadMessage"] = 0,
                ["actorType"] = "users",
                ["actorId"] = user.Id
            };
        }

        private class Share
        {
            public int Id;
            public int Type;
            public string Owner;
            public List<string> Path;
            public int FileId;
            public int Permissions;
            public string Password;
            public DateTime? Expiration;
            public string Token;
            public string ShareWith;
            public DateTime Created;
        }

        private class Activity
        {
            public int Id;
            public string Affected;
            public int ObjectId;
            public JObject Json;
        }

        private class Room
        {
            public int Id;
            public string Token;
            public int Type;
            public string Name;
            public string Owner;
            public string Password;
            public long LastActivity;
            public List<JObject> Participants = new List<JObject>();
        }
    }
}
