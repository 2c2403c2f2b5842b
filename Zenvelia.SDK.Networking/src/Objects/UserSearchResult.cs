/*
 * Holds one user search hit as an id and a display name.
 */
namespace Zenvelia.SDK.Networking.Objects
{
    public class UserSearchResult
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }
}
