/*
 * Builds folder names from a random string of characterAmount characters, either alone or appended
 * in parentheses to a subject.
 */
namespace Zenvelia.SDK.Support
{
    public static class FolderNaming
    {
        /// <summary>
        /// Public and mutable, so any caller can change the generated length for all later names.
        /// </summary>
        public static int characterAmount = 6;

        public static string FromSubject(string subject)
        {
            return subject + " (" + FromDefault() + ")";
        }

        public static string FromDefault()
        {
            return Password.Generate(characterAmount, true, true, false);
        }
    }
}
