namespace Zenvelia.SDK.Office.Mail
{
    /// <summary>
    /// Where <see cref="Body.Set"/> puts the HTML when it does not replace the body.
    /// </summary>
    public enum InsertAt
    {
        Top,
        Bottom,
        Cursor
    }
}
