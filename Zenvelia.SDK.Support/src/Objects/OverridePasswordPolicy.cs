/*
 * Flag set whose members combine bitwise; PublicShare | SecureMail equals 5, and Disabled means
 * none.
 */
using System;

namespace Zenvelia.SDK.Support.Objects
{
    [Flags]
    public enum OverridePasswordPolicy
    {
        Disabled = 0x0,
        PublicShare = 0x1,
        UploadFiles = 0x2,
        SecureMail = 0x4
    }
}
