/*
 * Plain holders for storage quota figures and for a password check's pass flag with its comment.
 */
namespace Zenvelia.SDK.Networking.Objects
{
    public class Storage
    {
        public long Free { get; set; }

        public long Used { get; set; }

        public long Total { get; set; }

        public int Relative { get; set; }

        public long Quota { get; set; }
    }

    public class PasswordResponse
    {
        public bool Passed { get; set; }
        public string Comment { get; set; }
    }
}
