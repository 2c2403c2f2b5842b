/*
 * Gives the partial class StorageItem a private OutlookWrapperItem field, _currentAlt.
 */
using Zenvelia.SDK.Support;

namespace Zenvelia.SDK.Office.Mail
{
    public partial class StorageItem
    {
        private OutlookWrapperItem _currentAlt;
    }
}
