/*
 * Reads setting templates, setting keys and per-group setting values from a server-side app's REST
 * endpoints through HttpManager.Instance, with paths relative to the client's base address. Each
 * fetch method follows one pattern: GET, then on success return the body or its JSON deserialized
 * with Newtonsoft, otherwise trace the status code and fall back. Any exception is traced and
 * swallowed, so callers get "" from the string methods and null from the others instead of an
 * error. GetSettingKeyWithValuesForTemplateId builds on the key and group-value fetches and joins
 * keys to their values by key. Because Instance is read on every call, a client swapped in by
 * HttpManager.Initialize is used from then on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Zenvelia.SDK.Networking.Objects.ServerApp;

namespace Zenvelia.SDK.Networking
{
    public static class ServerAppClient
    {
        /// <summary>
        /// get the templates that has templatekeys attached to them
        /// </summary>
        public static async Task<string> GetSettingTemplates()
        {
            // The try covers both the request and reading the body, so network errors and failed
            // reads both end in the "" return below.
            try
            {
                // A 401 reply has already raised HttpManager.Unauthorized in the client's handler
                // before it reaches this check; it then lands in the else branch like any other
                // failure.
                var result = await HttpManager.Instance.GetAsync("index.php/apps/valvatec/api/1.0/settingtemplate");
                if (result.IsSuccessStatusCode)
                {
                    Trace.WriteLine("SettingTemplates succesfully pulled from server");
                    return await result.Content.ReadAsStringAsync();
                }
                else
                {
                    Trace.WriteLine("SettingTemplates error while pulling from server");
                    Trace.WriteLine(result.StatusCode);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
            // "" marks failure here, so callers can't tell a failed call from an empty body.
            return "";
        }
        /// <summary>
        /// get a setting key by its key
        /// </summary>
        public static async Task<string> GetSettingKey(string key)
        {
            try
            {
                var result = await HttpManager.Instance.GetAsync("index.php/apps/valvatec/api/1.0/settingkey/showByKey/" + key);
                if (result.IsSuccessStatusCode)
                {
                    Trace.WriteLine("SettingKey: " + key + " succesfully pulled from server");
                    return await result.Content.ReadAsStringAsync();
                }
                else
                {
                    Trace.WriteLine("SettingKey error while pulling " + key + " from server");
                    Trace.WriteLine(result.StatusCode);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
            return "";
        }
        /// <summary>
        /// get a list of templatekeys by a templateId
        /// </summary>
        public static async Task<List<Networking.Objects.ServerApp.SettingKey>> GetSettingKeysForTemplateId(string template)
        {
            try
            {
                var result = await HttpManager.Instance.GetAsync("index.php/apps/valvatec/api/1.0/settingkey/showByTemplateId/" + template);
                if (result.IsSuccessStatusCode)
                {
                    Trace.WriteLine("SettingTemplatekeys for template succesfully pulled from server");
                    // Deserializes the whole body into a list; a body of JSON null yields null
                    // here rather than an empty list.
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<Networking.Objects.ServerApp.SettingKey>>(await result.Content.ReadAsStringAsync());
                }
                else
                {
                    Trace.WriteLine("SettingTemplatekeys for template error while pulling from server");
                    Trace.WriteLine(result.StatusCode);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
            // null covers failed requests and exceptions, including malformed JSON, which
            // Newtonsoft reports by throwing.
            return null;
        }

        /// <summary>
        /// Like GetSettingKeysForTemplateId, but for the theming key set, which needs no template
        /// id; GetSettingKeyWithValuesForTemplateId uses it for template "1".
        /// </summary>
        public static async Task<List<Networking.Objects.ServerApp.SettingKey>> GetSettingKeysTheming()
        {
            try
            {
                var result = await HttpManager.Instance.GetAsync("index.php/apps/valvatec/api/1.0/settingkey/theming");
                if (result.IsSuccessStatusCode)
                {
                    Trace.WriteLine("SettingTemplatekeys for template succesfully pulled from server");
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<Networking.Objects.ServerApp.SettingKey>>(await result.Content.ReadAsStringAsync());
                }
                else
                {
                    Trace.WriteLine("SettingTemplatekeys for template error while pulling from server");
                    Trace.WriteLine(result.StatusCode);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
            return null;
        }

        /// <summary>
        /// get the group value of a setting key by its id
        /// </summary>
        public static async Task<SettingGroupValue> GetSettingGroupValueForKeyId(string keyId)
        {
            try
            {
                var result = await HttpManager.Instance.GetAsync("index.php/apps/valvatec/api/1.0/settinggroupvalue/showbysettingkeyid/" + keyId);
                if (result.IsSuccessStatusCode)
                {
                    Trace.WriteLine("settinggroupvalue succesfully pulled from server");
                    // Expects the body to be a single object, not a list.
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<Networking.Objects.ServerApp.SettingGroupValue>(await result.Content.ReadAsStringAsync());
                }
                else
                {
                    Trace.WriteLine("settinggroupvalue error while pulling from server");
                    Trace.WriteLine(result.StatusCode);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
            return null;
        }

        /// <summary>
        /// get the group values for the given setting keys
        /// </summary>
        public static async Task<List<SettingGroupValue>> GetSettingGroupValues(string[] keyIds)
        {
            try
            {
                // Fetches every group value the endpoint lists and filters on this side, so the
                // cost grows with all stored values, not with the size of keyIds.
                var result = await HttpManager.Instance.GetAsync("index.php/apps/valvatec/api/1.0/settinggroupvalue/index");
                if (result.IsSuccessStatusCode)
                {
                    Trace.WriteLine("settinggroupvalues succesfully pulled from server");
                    // Keeps values whose SettingKeyId is in keyIds, in server order. For example,
                    // keyIds ["a","c"] and values for keys a, b and c keep the a and c entries. A
                    // null keyIds or a null list makes LINQ throw, and the catch turns that into
                    // null.
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<Networking.Objects.ServerApp.SettingGroupValue>>(await result.Content.ReadAsStringAsync()).Where(p => keyIds.Contains(p.SettingKeyId)).ToList();
                }
                else
                {
                    Trace.WriteLine("settinggroupvalues error while pulling from server");
                    Trace.WriteLine(result.StatusCode);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
            return null;
        }

        /// <summary>
        /// get the group values of a group for the given setting keys
        /// </summary>
        public static async Task<List<SettingGroupValue>> GetSettingGroupValues(string groupId, string[] keyIds)
        {
            try
            {
                // The endpoint filters by group id, and this side then filters by key id exactly
                // like the overload above.
                var result = await HttpManager.Instance.GetAsync("index.php/apps/valvatec/api/1.0/settinggroupvalue/findByGroupId/" + groupId);
                if (result.IsSuccessStatusCode)
                {
                    Trace.WriteLine("settinggroupvalues succesfully pulled from server");
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<List<Networking.Objects.ServerApp.SettingGroupValue>>(await result.Content.ReadAsStringAsync()).Where(p => keyIds.Contains(p.SettingKeyId)).ToList();
                }
                else
                {
                    Trace.WriteLine("settinggroupvalues error while pulling from server");
                    Trace.WriteLine(result.StatusCode);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
            return null;
        }


        /// <summary>
        /// get a list of templatekeys and their selected setting by a templateid
        /// </summary>
        public static async Task<List<Networking.Objects.ServerApp.SettingGroupValue>> GetSettingKeyWithValuesForTemplateId(string template)
        {
            // Starts empty and is returned in every case, so the method never returns null:
            // failures leave it empty or partly filled.
            List<Networking.Objects.ServerApp.SettingGroupValue> values = new List<SettingGroupValue>();
            // Template "1" takes the theming keys and passes "1" as the group id to the
            // group-scoped overload. Any other value is a template id, whose keys are matched
            // against all group values regardless of group.
            if (template == "1")
            {
                try
                {
                    var templatekeys = await ServerAppClient.GetSettingKeysTheming();
                    if (templatekeys?.Count > 0)
                    {
                        //Get all group values for these keys and its keys existance in the set template
                        var groupvalues = await ServerAppClient.GetSettingGroupValues(template, templatekeys.Select(p => p.Key).ToArray());
                        //For combining keyvalues
                        foreach (var key in templatekeys)
                        {
                            // Only the first value for a key is used, and keys without a value are
                            // dropped. For example, keys A, B and C with values for A and C give
                            // [A-value, C-value], ordered as the keys. If groupvalues came back
                            // null, this call throws and the catch logs it, leaving values empty.
                            var value = groupvalues.FirstOrDefault(p => p.SettingKeyId == key.Key);
                            if (value != null)
                            {
                                // Copies the key's Name onto the returned value object; this is
                                // the only field the join sets.
                                value.Name = key.Name;
                                values.Add(value);
                            }
                        }
                        Trace.WriteLine("SettingTemplatekeyvalues succesfully pulled from server");
                    }
                    else
                    {
                        // Reached when no keys were fetched, either as an empty list or as a
                        // failed fetch that gave null.
                        Trace.WriteLine("SettingTemplatekeyvalues error while pulling from server");
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
            }
            else
            {
                try
                {
                    // Same join as the branch above, but keyed by template id and matched against
                    // group values from every group.
                    var templatekeys = await ServerAppClient.GetSettingKeysForTemplateId(template);
                    if (templatekeys?.Count > 0)
                    {
                        //Get all group values for these keys and its keys existance in the set template
                        var groupvalues = await ServerAppClient.GetSettingGroupValues(templatekeys.Select(p => p.Key).ToArray());
                        //For combining keyvalues
                        foreach (var key in templatekeys)
                        {
                            var value = groupvalues.FirstOrDefault(p => p.SettingKeyId == key.Key);
                            if (value != null)
                            {
                                value.Name = key.Name;
                                values.Add(value);
                            }
                        }
                        Trace.WriteLine("SettingTemplatekeyvalues succesfully pulled from server");
                    }
                    else
                    {
                        Trace.WriteLine("SettingTemplatekeyvalues error while pulling from server");
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
            }
            return values;
        }

    }
}
