// Stand-in for the Office ribbon and task pane types (Microsoft.Office.Core): only the members the
// add-ins call. The host, as Outlook, implements IRibbonControl and IRibbonUI.
namespace Microsoft.Office.Core
{
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    public interface IRibbonControl
    {
        string Id { get; }
        object Context { get; }
        string Tag { get; }
    }

    public interface IRibbonUI
    {
        void Invalidate();
        void InvalidateControl(string ControlID);
    }

    public enum MsoCTPDockPosition
    {
        msoCTPDockPositionTop = 1,
        msoCTPDockPositionRight = 2
    }

    public enum MsoCTPDockPositionRestrict
    {
        msoCTPDockPositionRestrictNone = 0,
        msoCTPDockPositionRestrictNoChange = 1
    }
}
