/*
 * A plain data holder with no logic: every member is a public get/set property, so it is filled by
 * assigning properties. Some flags that read as yes/no, such as ReadOnly, are ints, while
 * HasPassword, HasCall and CanStartCall are bools.
 */
namespace Zenvelia.SDK.Networking.Objects
{
    /// <summary>
    /// A Talk conversation as the server returns it on creation.
    /// </summary>
    public class OcsTalk
    {
        public int Id { get; set; }

        public string Token { get; set; }

        public int Type { get; set; }

        public string Name { get; set; }

        public string DisplayName { get; set; }

        public string ObjectType { get; set; }

        public string ObjectId { get; set; }

        public int participantType { get; set; }

        public int participantFlags { get; set; }

        public int ReadOnly { get; set; }

        public bool HasPassword { get; set; }

        public bool HasCall { get; set; }

        public bool CanStartCall { get; set; }

        public int LastActivity { get; set; }

        public int LastReadMessage { get; set; }
    }
}
