/*
 * Describes a setting definition by its id, key, display name, value type and template id, bound
 * to lowercase JSON field names.
 */
using Newtonsoft.Json;

namespace Zenvelia.SDK.Networking.Objects.ServerApp
{
    public class SettingKey
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("valuetype")]
        public string ValueType { get; set; }

        [JsonProperty("templateid")]
        public string TemplateId { get; set; }
    }
}
