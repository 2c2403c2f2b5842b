namespace Zenvelia.SDK.Office.Mail
{
    /// <summary>
    /// Scan mail body for keywords
    /// </summary>
    public class Scan
    {
        /// <summary>
        /// List of keywords to search for
        /// </summary>
        private string[] keywords = new string[] { "naam", "bsn", "woonplaats" };

        /// <summary>
        /// Create result
        /// </summary>
        /// <param name="body"></param>
        /// <returns></returns>
        public int Results(string body)
        {
            // Counts distinct keywords present, not occurrences; the range is 0 to the keyword
            // count.
            var found = 0;
            foreach (var x in keywords)
            {
                // A null body throws here.
                if (body.Contains(x)) found++;
            }
            return found;
        }
    }
}
