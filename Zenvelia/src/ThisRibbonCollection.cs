using System.CodeDom.Compiler;
using System.Diagnostics;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Interop.Outlook;

namespace Zenvelia
{
    [DebuggerNonUserCode]
    [GeneratedCode("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
    internal sealed class ThisRibbonCollection : RibbonCollectionBase
    {
        internal HomeRibbon HomeRibbon
        {
            get
            {
                return GetRibbon<HomeRibbon>();
            }
        }

        internal ThisRibbonCollection(RibbonFactory factory)
            : base( factory)
        {
        }

        internal ThisRibbonCollection this[Inspector inspector]
        {
            get
            {
                return GetRibbonContextCollection<ThisRibbonCollection>(inspector);
            }
        }

        internal ThisRibbonCollection this[Explorer explorer]
        {
            get
            {
                return GetRibbonContextCollection<ThisRibbonCollection>(explorer);
            }
        }
    }
}
