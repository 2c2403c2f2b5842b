using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Zenvelia.SDK.Networking
{
    /// <summary>
    /// Reads the trees that JsonConvert.DeserializeObject&lt;ExpandoObject&gt; gives, from XML turned
    /// into JSON or from JSON replies: dictionaries, lists and plain values. A missing value is
    /// null and never throws.
    /// </summary>
    public static class ParserSupport
    {
        /// <summary>
        /// Follows a dotted path such as "ocs.data.capabilities.theming"; an empty path gives the
        /// node itself. In XML a list sits under "element" items, in JSON it is an array, so
        /// "element" on an array is the array itself.
        /// </summary>
        public static object GetPropertyVal(object node, string path)
        {
            foreach (var key in path.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (node is IDictionary<string, object> dictionary)
                {
                    dictionary.TryGetValue(key, out node);
                }
                else if (node is IList && key == "element")
                {
                    continue;
                }
                else
                {
                    return null;
                }
            }
            return node;
        }

        public static string IfString(object value)
        {
            if (value == null || value is IDictionary<string, object> || value is IList)
            {
                return null;
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static int IfInt(object value)
        {
            return int.TryParse(IfString(value), NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : 0;
        }

        /// <summary>
        /// The server writes true as "1" (XML) or true (JSON), false as "" or false.
        /// </summary>
        public static bool IfBool(object value)
        {
            var text = IfString(value);
            return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The JSON reader may already have turned an ISO date into a DateTime; anything that is
        /// not a date gives DateTime.MinValue.
        /// </summary>
        public static DateTime IfDateTime(object value)
        {
            if (value is DateTime date)
            {
                return date;
            }
            return DateTime.TryParse(IfString(value), CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? date : DateTime.MinValue;
        }

        /// <summary>
        /// One XML element reads as a single value, several as a list: both come back as a list.
        /// </summary>
        public static List<object> AsList(object value)
        {
            if (value == null)
            {
                return new List<object>();
            }
            if (value is IList list)
            {
                return list.Cast<object>().ToList();
            }
            return new List<object> { value };
        }

        public static DateTime JavaTimeStampToDateTime(double javaTimeStamp)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(javaTimeStamp).ToLocalTime();
        }
    }
}
