/*
 * Gives the partial class Sender a private OutlookWrapperItem field, _mail.
 */
using Zenvelia.SDK.Support;

namespace Zenvelia.SDK.Office
{
    public partial class Sender
    {
        private OutlookWrapperItem _mail;
    }
}
