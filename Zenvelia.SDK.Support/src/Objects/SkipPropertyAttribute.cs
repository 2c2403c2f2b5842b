/*
 * Marker attribute with no data; only its presence on a member carries meaning.
 */
using System;

namespace Zenvelia.SDK.Support.Objects
{
    public class SkipPropertyAttribute : Attribute
    {
        public SkipPropertyAttribute()
        {

        }
    }
}
