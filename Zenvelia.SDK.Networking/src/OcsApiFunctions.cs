/*
 * Turns responses fetched through an OcsApi instance into SDK model objects. Five of the six async
 * public methods read the response body as XML. They convert it to JSON with Json.NET's
 * SerializeXNode and deserialize that JSON into an ExpandoObject. ActivityFilterAsync instead
 * deserializes its body as JSON directly. Private Main* and helper methods pick values out of the
 * resulting dynamic tree by dotted paths through ParserSupport and copy them onto new
 * Capabilities, User, Activity and UserSearchResult objects. Each synchronous method blocks on its
 * async counterpart, and each public method has its own failure behaviour: returning null,
 * returning an empty list, or letting the exception through.
 */
using Newtonsoft.Json;
using Zenvelia.SDK.Networking.Objects;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace Zenvelia.SDK.Networking
{
    /// <summary>
    /// Maps the capabilities, current-user, activity and user-search calls of OcsApi onto typed
    /// results. It holds no state besides the OcsApi instance.
    /// </summary>
    public class OcsApiFunctions
    {
        /// <summary>
        /// Every request made by this object goes through this one instance, created in the
        /// constructor. Separate OcsApiFunctions objects therefore never share it.
        /// </summary>
        private OcsApi _ocsApi;

        public OcsApiFunctions()
        {
            _ocsApi = new OcsApi();
        }

        public async Task<Capabilities> CapabilitiesAsync()
        {
            try
            {
                // The response is awaited, its body read as a string, parsed as XML, re-serialized
                // as JSON and deserialized into an ExpandoObject. The XML element nesting thus
                // becomes the "ocs.data..." property paths that MainCapabilities reads.
                dynamic dyn = JsonConvert.DeserializeObject<ExpandoObject>(JsonConvert.SerializeXNode(XDocument.Parse(await (await _ocsApi.Capabilities()).Content.ReadAsStringAsync())));
                return MainCapabilities(dyn);

            }catch (Exception)
            {
                // Any failure here yields null, whether the request, reading the body, XML parsing
                // or the mapping in MainCapabilities throws. Callers must check for null rather
                // than catch.
                return null;
            }
        }

        public Capabilities Capabilities()
        {
            // Blocks the calling thread until CapabilitiesAsync finishes. GetResult hands back the
            // task's value directly, so a null from the async method arrives here as null.
            return this.CapabilitiesAsync().ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Each capability section is read from its own path under the document root. When dyn is
        /// null, a Capabilities with no sections filled is returned instead of throwing.
        /// </summary>
        private Capabilities MainCapabilities(object dyn)
        {
            var capaRet = new Capabilities();
            if (dyn != null && dyn != (object)"")
            {
                capaRet.PasswordPolicy = PasswordPolicy(ParserSupport.GetPropertyVal(dyn, "ocs.data.capabilities.password_policy"));
                capaRet.Theming = Theming(ParserSupport.GetPropertyVal(dyn, "ocs.data.capabilities.theming"));
                capaRet.Public = Public(ParserSupport.GetPropertyVal(dyn, "ocs.data.capabilities.files_sharing.public"));
                // The version sits at "ocs.data.version", beside "capabilities" rather than inside
                // it.
                capaRet.Version = Version(ParserSupport.GetPropertyVal(dyn, "ocs.data.version"));

            }
            return capaRet;
        }

        /// <summary>
        /// Receives the subtree found at "ocs.data.version". A null subtree leaves the returned
        /// Version with its defaults.
        /// </summary>
        private Objects.Version Version(object dyn)
        {
            var versionsRet = new Objects.Version();
            if (dyn != null)
            {
                versionsRet.Edition = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "edition"));
                versionsRet.Major = ParserSupport.IfInt(ParserSupport.GetPropertyVal(dyn, "major"));
                versionsRet.Minor = ParserSupport.IfInt(ParserSupport.GetPropertyVal(dyn, "minor"));
                versionsRet.Micro = ParserSupport.IfInt(ParserSupport.GetPropertyVal(dyn, "micro"));
                versionsRet.String = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "string"));
            }
            return versionsRet;
        }

        /// <summary>
        /// Reads the public-link sharing settings. Password and ExpireDate are written through, not
        /// assigned, so a new Public must already hold both objects. Otherwise these lines throw,
        /// and CapabilitiesAsync turns that into null.
        /// </summary>
        private Public Public(object dyn)
        {
            var publicRet = new Public();
            if (dyn != null)
            {
                publicRet.Enabled = ParserSupport.IfBool(ParserSupport.GetPropertyVal(dyn, "enabled"));
                // Password.Enabled is taken from the "askForOptionalPassword" key, not from a key
                // named "enabled".
                publicRet.Password.Enabled = ParserSupport.IfBool(ParserSupport.GetPropertyVal(dyn, "password.askForOptionalPassword"));
                publicRet.Password.Enforced = ParserSupport.IfBool(ParserSupport.GetPropertyVal(dyn, "password.enforced"));
                publicRet.ExpireDate.Days = ParserSupport.IfInt(ParserSupport.GetPropertyVal(dyn, "expire_date.days"));
                publicRet.ExpireDate.Enabled = ParserSupport.IfBool(ParserSupport.GetPropertyVal(dyn, "expire_date.enabled"));
                publicRet.ExpireDate.Enforced = ParserSupport.IfBool(ParserSupport.GetPropertyVal(dyn, "expire_date.enforced"));
            }
            return publicRet;
        }

        /// <summary>
        /// Copies the password rules. MinLength goes through IfInt and the four enforce flags
        /// through IfBool.
        /// </summary>
        private PasswordPolicy PasswordPolicy(object dyn)
        {
            var passRet = new PasswordPolicy();
            if (dyn != null)
            {
                passRet.MinLength = ParserSupport.IfInt(ParserSupport.GetPropertyVal(dyn, "minLength"));
                passRet.EnforceNonCommonPassword = ParserSupport.IfBool(ParserSupport.GetPropertyVal(dyn, "enforceNonCommonPassword"));
                passRet.EnforceNumericCharacters = ParserSupport.IfBool(ParserSupport.GetPropertyVal(dyn, "enforceNumericCharacters"));
                passRet.EnforceSpecialCharacters = ParserSupport.IfBool(ParserSupport.GetPropertyVal(dyn, "enforceSpecialCharacters"));
                passRet.EnforceUpperLowerCase = ParserSupport.IfBool(ParserSupport.GetPropertyVal(dyn, "enforceUpperLowerCase"));
            }
            return passRet;
        }

        /// <summary>
        /// The keys keep the server's hyphenated spellings such as "color-text" and
        /// "background-plain". BackgroundDefault is the only value read as a bool; the rest are
        /// strings.
        /// </summary>
        private Theming Theming(object dyn)
        {
            var themingRet = new Theming();
            if (dyn != null)
            {
                themingRet.Name = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "name"));
                themingRet.Url = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "url"));
                themingRet.Slogan = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "slogan"));
                themingRet.Color = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "color"));
                themingRet.ColorText = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "color-text"));
                themingRet.ColorElement = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "color-element"));
                themingRet.Background = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "background"));
                themingRet.BackgroundPlain = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "background-plain"));
                themingRet.BackgroundDefault = ParserSupport.IfBool(ParserSupport.GetPropertyVal(dyn, "background-default"));
                themingRet.Logo = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "logo"));
                themingRet.LogoHeader = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "logoheader"));
            }
            return themingRet;
        }

        public async Task<Objects.User> UserAsync()
        {
            // Same XML-to-ExpandoObject conversion as CapabilitiesAsync but with no try/catch, so
            // request, parse and mapping errors all reach the caller as exceptions.
            dynamic dyn = JsonConvert.DeserializeObject<ExpandoObject>(JsonConvert.SerializeXNode(XDocument.Parse(await (await _ocsApi.User().ConfigureAwait(false)).Content.ReadAsStringAsync())));
            return MainUser(dyn);
        }

        public Objects.User User()
        {
            // Blocks until UserAsync completes. GetResult rethrows the original exception rather
            // than an AggregateException.
            return this.UserAsync().ConfigureAwait(false).GetAwaiter().GetResult();
        }

        private Objects.User MainUser(object dyn)
        {
            // Narrows the tree to "ocs.data" first, so every key below is relative to it. If that
            // node is absent, the User comes back with nothing set.
            dyn = ParserSupport.GetPropertyVal(dyn, "ocs.data");
            Objects.User userRet = new Objects.User();
            if (dyn != null && dyn != (object)"")
            {
                userRet.Address = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "address"));
                userRet.Enabled = ParserSupport.IfBool(ParserSupport.GetPropertyVal(dyn, "enabled"));
                userRet.StorageLocation = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "storageLocation"));
                userRet.Id = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "id"));
                userRet.LastLogin = ParserSupport.JavaTimeStampToDateTime(Convert.ToDouble(ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "lastLogin"))));
                userRet.Backend = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "backend"));
                userRet.Email = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "email"));
                userRet.Phone = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "phone"));
                userRet.Website = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "website"));
                userRet.Twitter = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "twitter"));
                userRet.Language = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "language"));
                userRet.Locale = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "locale"));
                userRet.Displayname = ParserSupport.IfString(ParserSupport.GetPropertyVal(dyn, "displayname"));
            }
            return userRet;
        }

        /// <summary>
        /// Paged variant that passes from, limit and orderby to OcsApi. The status code is not
        /// checked; the body alone decides the result.
        /// </summary>
        public async Task<List<Activity>> Activities(int from, int limit = 10, string orderby = "asc")
        {
            // The request sits outside the try, so a failing call throws to the caller. Only
            // reading, parsing and mapping errors are turned into an empty list.
            var response = await _ocsApi.Activities(from, limit, orderby);
            try
            {
                var content = await response.Content.ReadAsStringAsync();
                // An empty body is treated as "no activities" and skips the XML parser, which
                // would otherwise throw on empty input.
                if (!String.IsNullOrEmpty(content))
                {
                    dynamic dyn = JsonConvert.DeserializeObject<ExpandoObject>(JsonConvert.SerializeXNode(XDocument.Parse(content)));
                    return MainActivities(dyn);
                }
                else
                    return new List<Activity>();
            }
            catch (Exception)
            {
                // Failures after the request are indistinguishable from an empty activity list.
                return new List<Activity>();
            }
        }

        /// <summary>
        /// Unpaged variant. Unlike the paged overload, the request itself is inside the try, so
        /// every failure, network errors included, gives an empty list.
        /// </summary>
        public async Task<List<Activity>> ActivitiesAsync()
        {
            try
            {
                dynamic dyn = JsonConvert.DeserializeObject<ExpandoObject>(JsonConvert.SerializeXNode(XDocument.Parse(await (await _ocsApi.Activities()).Content.ReadAsStringAsync())));
                return MainActivities(dyn);
            }
            catch (Exception)
            {
                return new List<Activity>();
            }
        }

        /// <summary>
        /// Requests activities for one file id and maps them with the same MainActivities used by
        /// the XML-based methods.
        /// </summary>
        public async Task<List<Activity>> ActivityFilterAsync(string fileId)
        {
            try
            {
                var result = await _ocsApi.ActivitiesFiltertedByFileId(fileId);
                if (result.IsSuccessStatusCode)
                {
                    // The body is deserialized as JSON directly, without the XML step, and
                    // MainActivities then reads the same "ocs.data.element" path from it.
                    dynamic dyn = JsonConvert.DeserializeObject<ExpandoObject>(await result.Content.ReadAsStringAsync());
                    return MainActivities(dyn);
                }
                else
                {
                    // This exception is caught by the surrounding catch, so a non-success status
                    // also ends as an empty list. The message never reaches the caller.
                    throw new Exception(" Error while retrieving activities for fileid: " + fileId);
                }
            }catch(Exception)
            {
                return new List<Activity>();
            }
        }

        /// <summary>
        /// Synchronous wrapper over the unpaged ActivitiesAsync, not over the paged overload.
        /// </summary>
        public List<Activity> Activities()
        {
            return this.ActivitiesAsync().ConfigureAwait(false).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Builds one Activity per entry under "ocs.data.element", in document order. A null tree
        /// gives an empty list.
        /// </summary>
        private List<Activity> MainActivities(object dyn)
        {
            var activitiesRet = new List<Activity>();
            if (dyn != null && dyn != (object)"")
            {
                // "ocs.data.element" may hold one activity or many. AsList is used so that both
                // shapes can be iterated the same way.
                foreach (var activity in ParserSupport.AsList(ParserSupport.GetPropertyVal(dyn, "ocs.data.element")))
                {
                    var activityRet = new Activity();
                    activityRet.ActivityId = ParserSupport.IfString(ParserSupport.GetPropertyVal(activity, "activity_id"));
                    activityRet.App = ParserSupport.IfString(ParserSupport.GetPropertyVal(activity, "app"));
                    activityRet.Type = ParserSupport.IfString(ParserSupport.GetPropertyVal(activity, "type"));
                    activityRet.User = ParserSupport.IfString(ParserSupport.GetPropertyVal(activity, "user"));
                    activityRet.Subject = ParserSupport.IfString(ParserSupport.GetPropertyVal(activity, "subject"));
                    activityRet.ObjectType = ParserSupport.IfString(ParserSupport.GetPropertyVal(activity, "object_type"));
                    activityRet.ObjectId = ParserSupport.IfString(ParserSupport.GetPropertyVal(activity, "object_id"));
                    activityRet.ObjectName = ParserSupport.IfString(ParserSupport.GetPropertyVal(activity, "object_name"));
                    activityRet.Link = ParserSupport.IfString(ParserSupport.GetPropertyVal(activity, "link"));
                    activityRet.Icon = ParserSupport.IfString(ParserSupport.GetPropertyVal(activity, "icon"));
                    // Datetime goes through IfDateTime, while every other activity field is copied
                    // as a string.
                    activityRet.Datetime = ParserSupport.IfDateTime(ParserSupport.GetPropertyVal(activity, "datetime"));
                    foreach (var subjectRDE in ParserSupport.AsList(ParserSupport.GetPropertyVal(activity, "subject_rich.element")))
                    {
                        var subjectRichElement = new SubjectRichElement();
                        // A string entry is stored as text with the string itself as Element.
                        if (subjectRDE is string)
                        {
                            subjectRichElement.Element = subjectRDE.ToString();
                            subjectRichElement.Type = SubjectRichType.text;
                            activityRet.SubjectRich.Elements.Add(subjectRichElement);
                        }
                        else
                        {
                            Objects.File fileRet;
                            // A rich subject entry that is not plain text is a file node. When
                            // AsList yields exactly one item, the whole node is parsed as one
                            // file. Otherwise each item becomes its own file element, so one entry
                            // can add several elements to SubjectRich.
                            if (ParserSupport.AsList(subjectRDE).Count == 1)
                            {
                                // ParseFile looks for a "file" child inside the node it is given.
                                fileRet = ParseFile(subjectRDE);
                                subjectRichElement.Type = SubjectRichType.file;
                                subjectRichElement.Element = fileRet;
                                activityRet.SubjectRich.Elements.Add(subjectRichElement);
                            }
                            else
                            {
                                // Worked example: if AsList yields three file nodes for one entry,
                                // three separate file elements are appended, each with its own
                                // SubjectRichElement. The first one created above is discarded.
                                foreach (var f in ParserSupport.AsList(subjectRDE))
                                {
                                    subjectRichElement = new SubjectRichElement();
                                    fileRet = ParseFile(f);
                                    subjectRichElement.Type = SubjectRichType.file;
                                    subjectRichElement.Element = fileRet;
                                    activityRet.SubjectRich.Elements.Add(subjectRichElement);
                                }
                            }
                        }
                    }
                    // Added only after all of its rich-subject elements have been collected.
                    activitiesRet.Add(activityRet);
                }

            }
            return activitiesRet;
        }

        /// <summary>
        /// Reads link, path, name, id and type under the node's "file" child. It creates a File
        /// even when none of these keys exist.
        /// </summary>
        private Objects.File ParseFile(object obj)
        {
            var file = new Objects.File();
            file.Link = ParserSupport.IfString(ParserSupport.GetPropertyVal(obj, "file.link"));
            file.Path = ParserSupport.IfString(ParserSupport.GetPropertyVal(obj, "file.path"));
            file.Name = ParserSupport.IfString(ParserSupport.GetPropertyVal(obj, "file.name"));
            file.Id = ParserSupport.IfString(ParserSupport.GetPropertyVal(obj, "file.id"));
            file.Type = ParserSupport.IfString(ParserSupport.GetPropertyVal(obj, "file.type"));
            return file;
        }

        /// <summary>
        /// Searches users through FindUser. There is no try/catch, so request and parsing errors
        /// propagate.
        /// </summary>
        public async Task<List<UserSearchResult>> SearchUsersAsync(string parameter)
        {
            var result = await _ocsApi.FindUser(parameter);
            // A non-success status returns null rather than an empty list, so callers must handle
            // null separately from "no matches".
            if (result.IsSuccessStatusCode)
            {
                dynamic dyn = JsonConvert.DeserializeObject<ExpandoObject>(JsonConvert.SerializeXNode(XDocument.Parse(await result.Content.ReadAsStringAsync())));
                return FoundUsers(dyn);
            }
            else
                return null;
        }

        /// <summary>
        /// Blocks until SearchUsersAsync completes and passes its null or list through unchanged.
        /// </summary>
        public List<UserSearchResult> SearchUser(string parameter)
        {
            return this.SearchUsersAsync(parameter).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        private List<UserSearchResult> FoundUsers(object dyn)
        {
            // Like MainActivities, AsList lets one match and several matches be iterated the same
            // way.
            dyn = ParserSupport.GetPropertyVal(dyn, "ocs.data.element");
            List<UserSearchResult> usersRet = new List<UserSearchResult>();
            foreach (var user in ParserSupport.AsList(dyn))
            {
                var userRet = new UserSearchResult();
                // The display name comes from the "label" key.
                userRet.Name = ParserSupport.IfString(ParserSupport.GetPropertyVal(user, "label"));
                userRet.Id = ParserSupport.IfString(ParserSupport.GetPropertyVal(user, "id"));
                usersRet.Add(userRet);
            }
            return usersRet;
        }
    }
}
