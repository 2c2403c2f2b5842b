/*
 * Password send modes; Seperate (1) and Separate (3) are distinct values, not aliases.
 */
namespace Zenvelia.SDK.Support.Objects
{
    public enum PasswordSendMode
    {
        CurrentMail,
        Seperate,
        External,
        Separate
    }
}
