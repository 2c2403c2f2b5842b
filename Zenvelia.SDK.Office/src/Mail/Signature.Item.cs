/*
 * Gives the partial class Signature a private OutlookWrapperItem field.
 */
using Zenvelia.SDK.Support;

namespace Zenvelia.SDK.Office.Mail
{
    public partial class Signature
    {
        private OutlookWrapperItem _currentItem;
    }
}
