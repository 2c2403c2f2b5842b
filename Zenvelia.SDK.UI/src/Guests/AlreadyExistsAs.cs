/*
 * Names whether an existing entry is a guest, a user, or neither.
 */
namespace Zenvelia.SDK.UI.Guests
{
    public enum AlreadyExistsAs
    {
        Guest,
        User,
        None
    }
}
