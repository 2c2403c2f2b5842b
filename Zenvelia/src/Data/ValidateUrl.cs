namespace Zenvelia.Data
{
    public static class ValidateUrl
    {
        /// <summary>
        /// The server address as the requests append their paths to it: "{Url}/...".
        /// </summary>
        public static string Format(string url)
        {
            return url.Trim().TrimEnd('/');
        }
    }
}
