/*
 * Source kinds: local file, server file or server folder; LocalFile is zero.
 */
namespace Zenvelia.SDK.Support.Objects
{
    public enum SourceType
    {
        LocalFile,
        ServerFile,
        ServerFolder
    }
}
