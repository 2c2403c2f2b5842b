/*
 * A plain data holder that pairs a recipient's display name and mail address with its recipient
 * type.
 */
using Zenvelia.SDK.Support.Objects;

namespace Zenvelia.SDK.Office.Recipients
{
    public class RecipientDTO
    {
        public string Name { get; set; }
        public string Mail { get; set; }
        public RecipientType RecipientType { get; set; }
    }
}
