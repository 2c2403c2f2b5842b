/*
 * Features a licensing tier can include. Explicit values keep each member's number independent of
 * its order.
 */
namespace Zenvelia.SDK.Licensing.Model
{
    public enum Feature
    {
        Theming = 0,
        ServerApp = 1,
        GuestAccount = 2,
        InterceptMail = 3,
        ActivityTracker = 4,
        SecureMail = 5,
        AdvancedTheming = 6
    }
}
