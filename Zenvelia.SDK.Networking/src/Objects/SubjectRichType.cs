/*
 * Marks a subject part as text or file; the explicit values fix their numbers at 0 and 1.
 */
namespace Zenvelia.SDK.Networking.Objects
{
    public enum SubjectRichType
    {
        text = 0,
        file = 1
    }
}
