namespace Zenvelia
{
    partial class HomeRibbon : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        internal Microsoft.Office.Tools.Ribbon.RibbonTab tbMail;
        internal Microsoft.Office.Tools.Ribbon.RibbonGroup gpZenvelia;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btActivity;
        internal Microsoft.Office.Tools.Ribbon.RibbonButton btSettings;

        /// <summary>
        /// The base class must receive the VSTO ribbon factory first, because InitializeComponent
        /// creates every control through this.Factory.
        /// </summary>
        public HomeRibbon()
            : base(Globals.Factory.GetRibbonFactory())
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.tbMail = this.Factory.CreateRibbonTab();
            this.gpZenvelia = this.Factory.CreateRibbonGroup();
            this.btActivity = this.Factory.CreateRibbonButton();
            this.btSettings = this.Factory.CreateRibbonButton();
            this.tbMail.SuspendLayout();
            this.gpZenvelia.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbMail
            // 
            this.tbMail.ControlId.ControlIdType = Microsoft.Office.Tools.Ribbon.RibbonControlIdType.Office;
            this.tbMail.ControlId.OfficeId = "TabMail";
            this.tbMail.Groups.Add(this.gpZenvelia);
            this.tbMail.Label = "TabMail";
            this.tbMail.Name = "tbMail";
            // 
            // gpZenvelia
            // 
            this.gpZenvelia.Items.Add(this.btActivity);
            this.gpZenvelia.Items.Add(this.btSettings);
            this.gpZenvelia.Label = "Zenvelia";
            this.gpZenvelia.Name = "gpZenvelia";
            // 
            // btActivity
            // 

            this.btActivity.Label = "Activity";
            this.btActivity.Name = "btActivity";
            this.btActivity.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btActivity_Click);
            // 
            // btSettings
            // 
            this.btSettings.Label = "Settings";
            this.btSettings.Name = "btSettings";
            this.btSettings.Click += new Microsoft.Office.Tools.Ribbon.RibbonControlEventHandler(this.btSettings_Click);
            // 
            // HomeRibbon
            // 
            this.Name = "HomeRibbon";
            this.RibbonType = "Microsoft.Outlook.Explorer";
            this.Tabs.Add(this.tbMail);
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.HomeRibbon_Load);
            this.tbMail.ResumeLayout(false);
            this.tbMail.PerformLayout();
            this.gpZenvelia.ResumeLayout(false);
            this.gpZenvelia.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
