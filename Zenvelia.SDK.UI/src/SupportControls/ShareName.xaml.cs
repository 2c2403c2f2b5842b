/*
 * Edits a share setting's name in a text box. The box is prefilled from the setting, and Apply
 * writes the text back only when it is non-empty. Generate replaces the text with a value from
 * Support.Password.Generate.
 */
using System;
using System.Windows;

using Zenvelia.SDK.Support;
using Zenvelia.SDK.UI.Base;

namespace Zenvelia.SDK.UI.SupportControls
{
    /// <summary>
    /// Interaction logic for ShareName.xaml
    /// </summary>
    public partial class ShareName : BaseUserControl, IGenericControl
    {
        private Support.Objects.ShareSetting _setting;

        public ShareName(Support.Objects.ShareSetting setting)
        {
            InitializeComponent();
            _setting = setting;
            // A null name becomes a new GUID in "N" format (32 hex digits, no hyphens). It is only
            // shown, not stored until Apply; an empty name stays empty.
            tbShareName.Text = setting.Name == null ? Guid.NewGuid().ToString("N") : setting.Name;
        }

        public bool Apply()
        {
            // Only null or empty text is refused, so whitespace-only text is stored unchanged.
            if (string.IsNullOrEmpty(tbShareName.Text)) {
                MessageBox.Show(UI.Content.Language.StatusTranslations.EmptyShareName);
                return false;
            } else {
                _setting.Name = tbShareName.Text;
                return true;
            }
                        
        }

        private void BtGenerate_Click(object sender, RoutedEventArgs e)
        {
            tbShareName.Text = Support.Password.Generate(16, false, false, false);
        }
    }
}
