namespace Zenvelia.SDK.Networking.Objects
{
    public class Storage
    {
        public int Free { get; set; }

        public int Used { get; set; }

        public int Total { get; set; }

        public int Relative { get; set; }

        public int Quota { get; set; }
    }

    public class PasswordResponse
    {
        public bool Passed { get; set; }
        public string Comment { get; set; }
    }
}
