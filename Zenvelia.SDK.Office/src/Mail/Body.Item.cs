/*
 * Gives the partial class Body a private OutlookWrapperItem field.
 */
using Zenvelia.SDK.Support;

namespace Zenvelia.SDK.Office.Mail
{
    public partial class Body
    {
        private OutlookWrapperItem _currentItem;
    }
}
