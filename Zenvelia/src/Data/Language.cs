using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace Zenvelia.Data
{
    /// <summary>
    /// The add-in's texts in the chosen language, one embedded file per language
    /// (Languages/{code}.json), read by key: Translations.btApply.
    /// </summary>
    public static class Language
    {
        private const string Prefix = "Zenvelia.Languages.";

        public static dynamic Translations { get; private set; }

        /// <summary>
        /// Code and display name of each language there is a file for.
        /// </summary>
        public static List<string[]> AvailableLanguages
        {
            get
            {
                return typeof(Language).Assembly.GetManifestResourceNames()
                    .Where(x => x.StartsWith(Prefix))
                    .Select(x => x.Substring(Prefix.Length, x.Length - Prefix.Length - ".json".Length))
                    .Select(x => new[] { x, new CultureInfo(x).NativeName })
                    .ToList();
            }
        }

        /// <summary>
        /// Loads the language of a code such as "xx" or "xx-YY"; English when there is no file for it.
        /// </summary>
        public static void Init(string languageCode)
        {
            var assembly = typeof(Language).Assembly;
            var stream = assembly.GetManifestResourceStream(Prefix + (languageCode ?? "").Split('-')[0] + ".json")
                ?? assembly.GetManifestResourceStream(Prefix + "en.json");
            using (var reader = new StreamReader(stream))
            {
                Translations = JsonConvert.DeserializeObject<ExpandoObject>(reader.ReadToEnd());
            }
        }
    }
}
