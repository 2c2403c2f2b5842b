using System;

namespace Zenvelia.SDK.Networking
{
    /// <summary>
    /// Raised through HttpManager.Unauthorized when the server refuses the stored login.
    /// </summary>
    public class UnauthorizedEventArgs : EventArgs
    {
    }
}
