/*
 * Maps one group's setting value to lowercase JSON fields; Name is JsonIgnore, so it is never read
 * from or written to JSON.
 */
using Newtonsoft.Json;

namespace Zenvelia.SDK.Networking.Objects.ServerApp
{
    public class SettingGroupValue
    {
        [JsonProperty("groupid")]
        public string GroupId { get; set; }

        [JsonProperty("settingkeyid")]
        public string SettingKeyId { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        [JsonIgnore]
        public string Name { get; set; }
    }
}
