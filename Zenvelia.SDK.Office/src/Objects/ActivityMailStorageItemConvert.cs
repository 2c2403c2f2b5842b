using System.Collections.Generic;
using System.Linq;
using Zenvelia.SDK.Support;

namespace Zenvelia.SDK.Office.Objects
{
    /// <summary>
    /// Help translating items into <see cref="ActivityMailStorageObject"/>
    /// </summary>
    public class ActivityMailStorageItemConvert
    {
        /// <summary>
        /// Fixed at construction, so a change of account or instance needs a new converter to
        /// change the hash stamped on new items.
        /// </summary>
        private string _hash { get; }

        /// <summary>
        /// Create class
        /// </summary>
        /// <param name="username">Username of account</param>
        /// <param name="url">Instance url</param>
        public ActivityMailStorageItemConvert(string username, string url) => _hash = Extensions.ShortHash(url + username, 8);

        /// <summary>
        /// Create new <see cref="ActivityMailStorageObject"/>
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public ActivityMailStorageObject CreateItem(string[] ids) => new ActivityMailStorageObject { Hash = _hash, Id = ids };

        /// <summary>
        /// Current hash based on current settings
        /// </summary>
        /// <returns></returns>
        public string CurrentHash() => _hash;

        /// <summary>
        /// Encode into string
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public string EncodeItem(ActivityMailStorageObject obj) => $"{obj.Hash}:[{string.Join(",", obj.Id)}]";

        /// <summary>
        /// Encode list of objects into string
        /// </summary>
        /// <param name="objs"></param>
        /// <returns></returns>
        public string EncodeItems(List<ActivityMailStorageObject> objs) => string.Join(";", objs.Select(x => EncodeItem(x)));

        /// <summary>
        /// Decode into <see cref="ActivityMailStorageObject"/>
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public ActivityMailStorageObject DecodeItem(string input)
        {
            // Only the first two parts are used; anything after a second ':' is dropped.
            var buf = input.Split(':');
            // Input with no ':' yields null rather than an object, so callers must expect null
            // entries.
            if (buf.Count() == 1) return null;

            var x = new ActivityMailStorageObject();
            x.Hash = buf[0];
            // All brackets are stripped, so "h:[]" decodes to an Id array holding one empty
            // string, not an empty array.
            x.Id = buf[1].Replace("[", "").Replace("]", "").Split(',');

            return x;
        }

        /// <summary>
        /// Decode into list of <see cref="ActivityMailStorageObject"/>
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        public List<ActivityMailStorageObject> DecodeItems(string input)
        {
            // Split always returns at least one element, so the null return below is never
            // reached; an empty input gives a list with one null entry.
            var buf = input.Split(';');
            if (buf.Count() == 0) return null;

            var y = new List<ActivityMailStorageObject>();
            // Entries without a ':' are added as null, keeping the list the same length as the
            // split input.
            y.AddRange(buf.Select(x => DecodeItem(x)));
            return y;
        }
    }
}
