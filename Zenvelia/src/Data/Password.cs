/*
 * Generates and checks passwords against the length and character-class settings in
 * DynamicSettings. Generate always starts with the lowercase pool and adds the digit, uppercase
 * and special pools when their settings are on. It splits the target length across those pools,
 * draws each pool's share through a rejection-sampled cryptographic index, then shuffles the
 * result. Validate checks a candidate against the same settings and refills the shared Comments
 * list with one translated message per failed rule, so callers read Comments after calling
 * Validate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Zenvelia.Data
{
    public static class Password
    {
        /// <summary>
        /// Static and shared by all callers; each Validate call clears it first, so it only ever
        /// holds the messages from the latest call.
        /// </summary>
        public static List<string> Comments = new List<string>();

        public enum Type
        {
            Numeric,
            UpperLowerCase,
            SpecialCharacters,
            Default
        }

        public static string Generate()
        {
            int length = Convert.ToInt32(DynamicSettings.Settings.DefaultPasswordLength);

            // range starts as null, but string concatenation treats null as empty, so the first
            // pool is appended without a leading separator.
            string range = default(string);
            range += RandomPasswordGenerator.FormPassword(Type.Default);
            if (Convert.ToBoolean(DynamicSettings.Settings.EnforceNumeric))
            {
                range += "|" + RandomPasswordGenerator.FormPassword(Type.Numeric);
            }
            if (Convert.ToBoolean(DynamicSettings.Settings.EnforceUpperLowerCasePassword))
            {
                range += "|" + RandomPasswordGenerator.FormPassword(Type.UpperLowerCase);
            }
            if (Convert.ToBoolean(DynamicSettings.Settings.EnforceSpecialCharacters))
            {
                range += "|" + RandomPasswordGenerator.FormPassword(Type.SpecialCharacters);
            }
            var split = range.Split('|');

            // Integer division gives each pool an equal share. For example, length 10 with 3 pools
            // gives count 3, so the pools get 3, 3, then the remainder 4.
            var count = length / (split.Count());
            var sum = 0;
            var finalstring = "";
            for (int i = 0; i < split.Count(); i++)
            {
                if ((sum + count) > length)
                {
                    count--;
                }
                else if (split.Count() - 1 == i)
                {
                    // The last pool takes whatever is left, so the total always equals length even
                    // when the division leaves a remainder.
                    count = length - sum;
                }
                finalstring += RandomPasswordGenerator.GetBase(count, split[i]);
                sum += count;
            }

            RandomGenerator rndv2 = new RandomGenerator();
            // Ordering by random keys shuffles the characters, so each pool's block does not stay
            // contiguous. The keys range over the length of range, pipes included.
            var final = new string(finalstring.ToCharArray().OrderBy(x => rndv2.Next(0, range.Count())).ToArray());
            return final;
        }

        public static bool Validate(string manual)
        {
            Comments.Clear();
            int dspl = Convert.ToInt32(DynamicSettings.Settings.DefaultPasswordLength);
            bool dsen = Convert.ToBoolean(DynamicSettings.Settings.EnforceNumeric);
            bool dsei = Convert.ToBoolean(DynamicSettings.Settings.EnforceUpperLowerCasePassword);
            bool dssc = Convert.ToBoolean(DynamicSettings.Settings.EnforceSpecialCharacters);
            bool checkNumeric = false;
            bool checkUpperLowerCase = false;
            bool checkSpecialCharacters = false;
            bool check = true;
            // Class checks run only when the length is met. A too-short password leaves every flag
            // false, so every enforced class is reported missing as well.
            if (manual.Length >= dspl)
            {
                if (dsen && !checkNumeric)
                {
                    checkNumeric = manual.Any(char.IsDigit);
                }
                if (dsei && !checkUpperLowerCase)
                {
                    // Requires at least one uppercase and one lowercase character, not just any
                    // letter.
                    checkUpperLowerCase = manual.Any(char.IsLetter) && manual.Any(char.IsUpper) && manual.Any(char.IsLower);
                }
                if (dssc && !checkSpecialCharacters)
                {
                    // Any Unicode symbol, separator (a space counts) or punctuation passes, not
                    // only the characters in the special pool.
                    checkSpecialCharacters = manual.Any(char.IsSymbol) || manual.Any(char.IsSeparator) || manual.Any(char.IsPunctuation) ;
                }
            }
            else
            {
                Comments.Add($"{Language.Translations.passwordNeeds} {dspl.ToString()} {Language.Translations.passwordCharacters}");
                check = false;
            }
            if (dsen && !checkNumeric)
            {
                Comments.Add(Language.Translations.passwordNumbers);
                check = false;
            }
            if (dsei && !checkUpperLowerCase)
            {
                Comments.Add(Language.Translations.passwordLetters);
                check = false;
            }
            if (dssc && !checkSpecialCharacters)
            {
                Comments.Add(Language.Translations.passwordSpecials);
                check = false;
            }
            return check;
        }

        static bool IsLetter(char c)
        {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
        }
        static bool IsDigit(char c)
        {
            return c >= '0' && c <= '9';
        }

        public static class RandomPasswordGenerator
        {
            /// <summary>
            /// Static provider shared by every NextIndex call.
            /// </summary>
            static RNGCryptoServiceProvider _random = new RNGCryptoServiceProvider();

            public static string FormPassword(Type type)
            {

                // Type.Default falls through to the lowercase pool, which Generate always
                // includes.
                switch (type)
                {
                    case Type.Numeric:
                        return "0123456789";
                    case Type.SpecialCharacters:
                        return "!@#$%^*()_{}[]:-+=<>~?";
                    case Type.UpperLowerCase:
                        return "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
                    default:
                        return "abcdefghijklmnopqrstuvwxyz";
                }
            }

            /// <summary>
            /// Each of the length characters is drawn independently from part, so repeats are
            /// possible. A length of 0 returns an empty string.
            /// </summary>
            public static string GetBase(int length, String part)
            {
                char[] _chars = part.ToCharArray();
                StringBuilder builder = new StringBuilder(length);
                for (int i = 0; i < length; ++i)
                {
                    builder.Append(_chars[NextIndex(_chars.Count())]);
                }
                return builder.ToString();
            }

            static int NextIndex(int max)
            {
                byte[] bytes = new byte[4];
                // limit is the largest multiple of max that fits in a uint. For max 10,
                // uint.MaxValue % 10 is 5, so limit is 4294967290 and draws of 4294967290 or more
                // are rejected, which leaves every remainder equally likely. max must be at least
                // 1, because 0 throws DivideByZeroException.
                uint limit = uint.MaxValue - (uint.MaxValue % (uint)max);
                uint value;
                do
                {
                    _random.GetBytes(bytes);
                    value = BitConverter.ToUInt32(bytes, 0);
                } while (value >= limit);
                return (int)(value % (uint)max);
            }
        }
    }
}
