using System;
using System.Windows;
using System.Windows.Controls;

using Zenvelia.SDK.Support;
using Zenvelia.SDK.UI.Base;

namespace Zenvelia.SDK.UI.SupportControls
{
    /// <summary>
    /// Interaction logic for ExpirationDate.xaml
    /// </summary>
    public partial class ExpirationDate : BaseUserControl, IGenericControl
    {
        /// <summary>
        /// The same ShareSetting instance the host dialog holds; changes made here are visible to
        /// it.
        /// </summary>
        private Support.Objects.ShareSetting _setting;
        public ExpirationDate(Support.Objects.ShareSetting setting)
        {
            InitializeComponent();
            _setting = setting;
            datePicker.SelectedDate = setting.ExpirationDate;
        }

        private void BtMonthClick(object sender, RoutedEventArgs e)
        {
        }

        private void BtWeekClick(object sender, RoutedEventArgs e)
        {
        }

        private void BtYearClick(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Shared by the Day, Week, Month and Default buttons, told apart by x:Name, so renaming
        /// one in the XAML silently drops its case. The date goes into the picker only; Apply
        /// stores it in the setting.
        /// </summary>
        private void BtDate_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button.Name == "btDay") {
                datePicker.SelectedDate = DateTime.Now.AddDays(1);
            } else if (button.Name == "btWeek") {
                datePicker.SelectedDate = DateTime.Now.AddDays(7);
            } else if (button.Name == "btMonth") {
                datePicker.SelectedDate = DateTime.Now.AddMonths(1);
            } else if (button.Name == "btDefault") {
                datePicker.SelectedDate = DateTime.Now.AddDays(ZenveliaSettingsCache.Instance.ExpirationDays);
            }
        }

        public bool Apply()
        {
            // Only dates strictly after today pass: picking today or leaving the picker empty
            // shows the message and keeps the old date. The stored value is truncated to midnight.
            if (datePicker.SelectedDate.HasValue && datePicker.SelectedDate.Value.Date > DateTime.Now.Date) {
                _setting.ExpirationDate = datePicker.SelectedDate.Value.Date;
                return true;
            } else {
                System.Windows.MessageBox.Show(UI.Content.Language.StatusTranslations.ExpirationDateDemandedInFuture);
                return false;
            }
        }
    }
}
