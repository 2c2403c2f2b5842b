/*
 * GetPropertySafe reads a MAPI property by hex tag and turns any exception into null.
 */
using Microsoft.Office.Interop.Outlook;

namespace Zenvelia.SDK.Office
{
    public static class PropertyAccessorExtensions
    {
        public static object GetPropertySafe(this PropertyAccessor propertyAccessor, string tag)
        {
            try
            {
                // The tag is appended as-is, in the form 0x666D0003.
                return propertyAccessor.GetProperty($"http://schemas.microsoft.com/mapi/proptag/{tag}");
            }
            catch
            {
                return null;
            }
        }
    }
}
