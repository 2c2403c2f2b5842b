namespace Zenvelia.Data
{
    public static class StaticHelpers
    {
        /// <summary>
        /// Whether an address matches an exception entry: the address itself, its domain, or
        /// "@" and its domain.
        /// </summary>
        public static bool Matches(string mail, string domain)
        {
            var parts = mail.Split('@');
            return mail == domain || (parts.Length == 2 && (parts[1] == domain || "@" + parts[1] == domain));
        }
    }
}
