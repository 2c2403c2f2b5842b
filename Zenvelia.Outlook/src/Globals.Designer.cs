namespace Zenvelia.Outlook {
    
    
    /// <summary>
    /// Represents the globally accessible collection of ribbon objects in <see cref="global::Microsoft.Office.Tools.Outlook.Explorer"/> 
    /// objects and <see cref="global::Microsoft.Office.Tools.Outlook.Inspector"/> objects.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "16.0.0.0")]
    internal sealed class ThisRibbonCollection : Microsoft.Office.Tools.Ribbon.RibbonCollectionBase {
        
        internal ThisRibbonCollection(Microsoft.Office.Tools.Ribbon.RibbonFactory factory) : 
                base(factory) {
        }
        
        /// <summary>
        /// Returns a strongly typed <see cref="ThisRibbonCollection"/> for a 
        /// given <see cref="global::Microsoft.Office.Interop.Outlook.Inspector"/>.
        /// </summary>
        internal ThisRibbonCollection this[global::Microsoft.Office.Interop.Outlook.Inspector inspector] {
            get {
                return this.GetRibbonContextCollection<ThisRibbonCollection>(inspector);
            }
        }
        
        /// <summary>
        /// Returns a strongly typed <see cref="ThisRibbonCollection"/> for a 
        /// given <see cref="global::Microsoft.Office.Interop.Outlook.Explorer"/>.
        /// </summary>
        internal ThisRibbonCollection this[global::Microsoft.Office.Interop.Outlook.Explorer explorer] {
            get {
                return this.GetRibbonContextCollection<ThisRibbonCollection>(explorer);
            }
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "16.0.0.0")]
    internal sealed partial class Globals {
        
        #region private

        private static global::Microsoft.Office.Tools.Outlook.Factory _factory;

        private static ThisRibbonCollection _ThisRibbonCollection;

        private static ThisFormRegionCollection _ThisFormRegionCollection;

        private Globals()
        {
        }

        #endregion private
        /// <summary>
        /// Gets the add-in instance; it can be set only once.
        /// </summary>
        internal static ThisAddIn ThisAddIn
        {
            get { return _ThisAddIn; }
            set
            {
                if (_ThisAddIn == null)
                    _ThisAddIn = value;
                else
                    throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Gets the factory; it can be set only once.
        /// </summary>
        internal static global::Microsoft.Office.Tools.Outlook.Factory Factory
        {
            get { return _factory; }
            set
            {
                if (_factory == null)
                    _factory = value;
                else
                    throw new System.NotSupportedException();
            }
        }
        
        /// <summary>
        /// Gets an instance of the globally accessible <see cref="ThisRibbonCollection"/>
        /// for ribbon objects in <see cref="global::Microsoft.Office.Tools.Outlook.Explorer"/> objects and 
        /// <see cref="global::Microsoft.Office.Tools.Outlook.Inspector"/> objects.
        /// </summary>
        internal static ThisRibbonCollection Ribbons
        {
            get
            {
                if (_ThisRibbonCollection == null)
                    _ThisRibbonCollection = new ThisRibbonCollection(Factory.GetRibbonFactory());
                return _ThisRibbonCollection;
            }
        }

        internal static ThisFormRegionCollection FormRegions
        {
            get
            {
                if (_ThisFormRegionCollection == null)
                    _ThisFormRegionCollection = new ThisFormRegionCollection(ThisAddIn.GetFormRegions());
                return _ThisFormRegionCollection;
            }
        }
    }
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class ThisFormRegionCollection 
        : global::Microsoft.Office.Tools.Outlook.FormRegionCollectionBase 
    {
        public ThisFormRegionCollection(
            global::System.Collections.Generic.IList<
                global::Microsoft.Office.Tools.Outlook.IFormRegion>
                    list)
            : base(list)
        {
        }
        /// <summary>
        /// Gets a collection of all regions of type
        /// 'Zenvelia.Outlook.WindowFormRegion' in all open inspectors and explorers.
        /// Calling this property is equivalent to calling 
        /// Globals.ThisAddIn.<see cref="Zenvelia.Outlook.ThisAddIn.GetFormRegions"/>
        /// passing 'typeof(WindowFormRegionCollection)'.
        /// </summary>
        internal WindowFormRegionCollection this[global::Microsoft.Office.Interop.Outlook.Explorer explorer]
        {
            get
            {
                return (WindowFormRegionCollection)
                    Zenvelia.Outlook.Globals.ThisAddIn.GetFormRegions(explorer, typeof(WindowFormRegionCollection));
            }
        }
        
        /// <summary>
        /// Gets a collection of all regions of type
        /// 'Zenvelia.Outlook.WindowFormRegion' in all open inspectors and explorers.
        /// Calling this property is equivalent to calling 
        /// Globals.ThisAddIn.<see cref="Zenvelia.Outlook.ThisAddIn.GetFormRegions"/>
        /// passing 'typeof(WindowFormRegionCollection)'.
        /// </summary>
        internal WindowFormRegionCollection this[global::Microsoft.Office.Interop.Outlook.Inspector inspector]
        {
            get
            {
                return (WindowFormRegionCollection)
                    Zenvelia.Outlook.Globals.ThisAddIn.GetFormRegions(inspector, typeof(WindowFormRegionCollection));
            }
        }
    }
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class WindowFormRegionCollection 
        : global::Microsoft.Office.Tools.Outlook.FormRegionCollectionBase 
    {
        public WindowFormRegionCollection(
            global::System.Collections.Generic.IList<
                global::Microsoft.Office.Tools.Outlook.IFormRegion>
                    list)
            : base(list)
        {
        }
    }
}
