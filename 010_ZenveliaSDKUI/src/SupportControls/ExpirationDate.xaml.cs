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
        /// one in the XAML silently drops its case. Dates keep the current time of day.
        /// </summary>
        private void BtDate_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button.Name == "btDay") {
                _setting.ExpirationDate = DateTime.Now.AddDays(1);
            } else if (button.Name == "btWeek") {
                _setting.ExpirationDate = DateTime.Now.AddDays(7);
            } else if (button.Name == "btMonth") {
                _setting.ExpirationDate = DateTime.Now.AddMonths(1);
            } else if (button.Name == "btDefault") {
                _setting.ExpirationDate = DateTime.Now.AddDays(ZenveliaSettingsCache.Instance.ExpirationDays);
            }
            // Mirror the new date into the picker, since Apply reads the picker, not the setting.
            datePicker.SelectedDate = _setting.ExpirationDate;
        }

        public void Apply()
        {
            // Only dates strictly after today pass: picking today or leaving the picker empty
            // shows the message and keeps the old date. The stored value is truncated to midnight.
            if (datePicker.SelectedDate.HasValue && datePicker.SelectedDate.Value.Date > DateTime.Now.Date) {
                _setting.ExpirationDate = datePicker.SelectedDate.Value.Date;
            } else {
                System.Windows.MessageBox.Show(UI.Content.Language.StatusTranslations.ExpirationDateDemandedInFuture);
            }
        }
    }
}
