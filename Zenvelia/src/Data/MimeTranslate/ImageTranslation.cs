/*
 * Maps a MIME type to a name read from a whitespace-separated translation table, which is parsed
 * once into a static dictionary on the first lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Zenvelia.Data.MimeTranslate
{
    public static class ImageTranslation
    {
        /// <summary>
        /// Keyed by the first token of each table line; the list holds the line's remaining tokens
        /// in their original order.
        /// </summary>
        private static readonly Dictionary<string, List<string>> NextMimes = new Dictionary<string, List<string>>();

        public static string Get(string mime)
        {
            // An empty dictionary is the only signal that the table is still unloaded, so the
            // first Get call parses it.
            if (NextMimes.Count == 0)
            {
                Init();
            }

            // For a table line "image/png png", Get("image/png") returns "png"; any type absent
            // from the table returns "file".
            if (NextMimes.Any(x => x.Key == mime))
            {
                return NextMimes.First(x => x.Key == mime).Value[0];
            }
            else
            {
                return "file";
            }
        }

        private static void Init()
        {
            using (TextReader tr = new StringReader(ZenveliaMimeTranslations.AllTranslations))
            {
                string line;
                while ((line = tr.ReadLine()) != null)
                {
                    // Drops everything from '#' onward, together with the whitespace before it,
                    // and any leading whitespace, so comment-only lines become empty and are
                    // skipped.
                    string trimmed = Regex.Replace(line, @"\s*#.*|^\s*|\s*$/g", "");
                    Regex p = new Regex(@"\s+");
                    if (!String.IsNullOrEmpty(trimmed))
                    {
                        var ts = p.Split(trimmed);
                        // Dictionary.Add throws on a key that is already present, so each MIME
                        // type may start only one line of the table.
                        NextMimes.Add(ts.First(), ts.Skip(1).ToList());
                    }
                }
            }
        }
    }
}
