namespace Zenvelia.Data
{
    /// <summary>
    /// The kind of share a NextObject is made for. Its name is stored in the mail's
    /// zenveliasharetype property, where ActivityManager reads it back.
    /// </summary>
    public enum NextType
    {
        Default,
        ShareFiles,
        ShareFolder,
        Drive
    }
}
