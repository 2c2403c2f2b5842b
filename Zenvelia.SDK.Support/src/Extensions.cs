using System;
using System.Security.Cryptography;
using System.Text;

namespace Zenvelia.SDK.Support
{
    public static class Extensions
    {
        /// <summary>
        /// Extension Method to make short MD5 Hashes from strings
        /// Returns the first 6 characters for an Id Hash
        /// </summary>
        public static string ShortHash(this string input, int truncate = 8)
        {
            using (MD5 md5 = MD5.Create())
            {
                // Lowercasing makes "ABC" and "abc" share an id. Characters outside ASCII are
                // encoded as '?' before hashing.
                byte[] inputBytes = Encoding.ASCII.GetBytes(input.ToLower());
                byte[] hash = md5.ComputeHash(inputBytes);
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                {
                    sb.Append(hash[i].ToString("X2"));
                }

                // The result is always the first 6 of the 32 uppercase hex digits.
                return sb.ToString().Substring(0, 6);
            }
        }
    }
}
