// Stand-in for the Nextcloud server: Login Flow v2, and the valvatec server app (settings from
// valvatec.json; no licence, so its licence endpoints always refuse; audit trails posted are stored).
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace CloudServer
{
    public partial class Server
    {
        private readonly List<Flow> _flows = new List<Flow>();

        /// <summary>
        /// POST login/v2 starts a flow; GET of its login URL (the browser) grants it for the
        /// configured user with a new app password; POST login/v2/poll gives that once, 404 before.
        /// </summary>
        private void LoginFlow(Req r, List<string> p)
        {
            if (p.Count == 0 && r.Method == "POST")
            {
                var flow = new Flow { PollToken = RandomToken(128), LoginToken = RandomToken(64) };
                _flows.Add(flow);
                SendJson(r.Context, new JObject
                {
                    ["poll"] = new JObject { ["token"] = flow.PollToken, ["endpoint"] = BaseAddress + "index.php/login/v2/poll" },
                    ["login"] = BaseAddress + "index.php/login/v2/flow/" + flow.LoginToken
                });
            }
            else if (p.Count == 2 && p[0] == "flow" && r.Method == "GET")
            {
                var flow = _flows.FirstOrDefault(f => f.LoginToken == p[1]);
                var user = FindUser(_loginFlowUser);
                if (flow == null || user == null)
                {
                    SendText(r.Context, 404, "text/html", "<html><body>The login link is invalid.</body></html>");
                    return;
                }
                // A browser GET of the login URL grants the flow at once for the configured user,
                // with no login or confirmation page, whereas Nextcloud asks the user to log in
                // and confirm before granting; repeat visits keep the first app password.
                if (flow.AppPassword == null)
                {
                    flow.User = user.Id;
                    flow.AppPassword = RandomToken(72);
                    user.AppPasswords.Add(flow.AppPassword);
                }
                SendText(r.Context, 200, "text/html", $"<html><body>Account connected: {user.DisplayName}. You can close this window.</body></html>");
            }
            else if (p.Count == 1 && p[0] == "poll" && r.Method == "POST")
            {
                var flow = _flows.FirstOrDefault(f => f.PollToken == r.Param("token") && f.AppPassword != null);
                if (flow == null)
                {
                    SendJson(r.Context, new JArray(), 404);
                    return;
                }
                _flows.Remove(flow);
                SendJson(r.Context, new JObject { ["server"] = BaseAddress.TrimEnd('/'), ["loginName"] = flow.User, ["appPassword"] = flow.AppPassword });
            }
            else
            {
                SendText(r.Context, 404, "text/plain", "Not found");
            }
        }

        /// <summary>
        /// index.php/apps/valvatec/api/1.0/...: setting templates, keys and group values from
        /// valvatec.json; ping, status and licensestatus as a server app that holds no licence.
        /// </summary>
        private void ServerApp(Req r, List<string> p)
        {
            var route = string.Join("/", p);
            var arg = p.Count == 3 ? p[2] : null;
            var keys = (JArray)_serverApp["keys"];
            var values = (JArray)_serverApp["groupvalues"];
            if (r.Method == "POST" && route == "audittrail")
            {
                // Each audit trail posted is kept as one JSON file under audittrail/ in the data folder.
                var trail = JObject.Parse(Encoding.UTF8.GetString(r.Body));
                var folder = Path.Combine(_dataFolder, "audittrail");
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, Guid.NewGuid().ToString("N") + ".json"), trail.ToString());
                SendJson(r.Context, new JObject { ["message"] = "Audit trail stored" });
            }
            else if (r.Method != "GET")
            {
                SendText(r.Context, 405, "text/plain", "Method not allowed");
            }
            else if (route == "settingtemplate")
            {
                SendJson(r.Context, _serverApp["templates"]);
            }
            else if (arg != null && route.StartsWith("settingkey/showByKey/"))
            {
                var key = keys.FirstOrDefault(k => (string)k["key"] == arg);
                SendJson(r.Context, key ?? new JObject { ["message"] = "Setting key not found" }, key == null ? 404 : 200);
            }
            else if (arg != null && route.StartsWith("settingkey/showByTemplateId/"))
            {
                SendJson(r.Context, new JArray(keys.Where(k => (string)k["templateid"] == arg)));
            }
            else if (route == "settingkey/theming")
            {
                // The theming keys are those of template 1.
                SendJson(r.Context, new JArray(keys.Where(k => (string)k["templateid"] == "1")));
            }
            else if (arg != null && route.StartsWith("settinggroupvalue/showbysettingkeyid/"))
            {
                var value = values.FirstOrDefault(v => (string)v["settingkeyid"] == arg);
                SendJson(r.Context, value ?? new JObject { ["message"] = "Setting value not found" }, value == null ? 404 : 200);
            }
            else if (route == "settinggroupvalue/index")
            {
                SendJson(r.Context, values);
            }
            else if (arg != null && route.StartsWith("settinggroupvalue/findByGroupId/"))
            {
                SendJson(r.Context, new JArray(values.Where(v => (string)v["groupid"] == arg)));
            }
            else if (route == "ping")
            {
                SendJson(r.Context, new JObject { ["UserId"] = r.User.Id, ["DateConnected"] = DateTime.UtcNow.ToString("s") });
            }
            else if (route == "status")
            {
                SendJson(r.Context, new JObject
                {
                    ["Version"] = "1.0.0",
                    ["App"] = "valvatec",
                    ["CurrentUserId"] = r.User.Id,
                    ["ValidLicense"] = false,
                    ["MaxUsers"] = 0,
                    ["LicenseAction"] = "nolicense",
                    ["MaxGraceUsers"] = 0,
                    ["CurrentUserCount"] = _users.Count(u => !u.Guest),
                    ["Level"] = "Free"
                });
            }
            else if (route == "licensestatus")
            {
                SendJson(r.Context, new JObject { ["Status"] = "No licence", ["StatusKind"] = "nolicense" });
            }
            else
            {
                SendText(r.Context, 404, "text/plain", "Not found");
            }
        }

        private class Flow
        {
            public string PollToken;
            public string LoginToken;
            public string User;
            public string AppPassword;
        }
    }
}
