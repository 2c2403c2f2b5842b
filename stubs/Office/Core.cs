// Stand-in for the Office ribbon interfaces (Microsoft.Office.Core): only the members the add-ins call.
namespace Microsoft.Office.Core
{
    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }
}
