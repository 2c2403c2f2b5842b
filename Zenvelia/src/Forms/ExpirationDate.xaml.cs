/*
 * Lets the user choose an expiration date for a NextObject and writes the choice back into that
 * object. The constructor seeds the picker from the object's existing date, or from the configured
 * default day count when the date is unset, and stores the picker's value in the object at once.
 * Apply keeps the picked date, Close stores default(DateTime) to mean no expiry, and both close
 * the hosting window. Shortcut buttons set dates relative to now, and a change handler moves any
 * past date to one hour ahead.
 */
using Zenvelia.Data;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Zenvelia.Forms
{
    /// <summary>
    /// Interaktionslogik für ExpirationDate.xaml
    /// </summary>
    public partial class ExpirationDate : UserControl
    {
        private NextObject _no;

        public ExpirationDate(NextObject no)
        {
            InitializeComponent();

            // default(DateTime) serves as the marker for no expiry set.
            if (no.ExpirationDate == default(DateTime))
            {
                // With a DefaultDays setting of 30, the picker starts at now plus 30 days.
                DataPicker.SelectedDate = DateTime.Now.AddDays(Convert.ToInt32(DynamicSettings.Settings.DefaultDays));
            }
            else
            {
                DataPicker.SelectedDate = no.ExpirationDate;
            }

            _no = no;
            // Both branches set a date, so Value is present here; the object holds a date even
            // before Apply is pressed.
            _no.ExpirationDate = DataPicker.SelectedDate.Value;

            btApply.Background = (SolidColorBrush)new BrushConverter().ConvertFrom(DynamicSettings.Settings.BackgroundColor);
            btApply.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(DynamicSettings.Settings.TextColor);
            lblExplanation.Text = Zenvelia.Data.Language.Translations.lblExplExpDate;

            btApply.Content = Zenvelia.Data.Language.Translations.btApply;
            btDay.Content = Zenvelia.Data.Language.Translations.btDay;
            btWeek.Content = Zenvelia.Data.Language.Translations.btWeek;
            btMonth.Content = Zenvelia.Data.Language.Translations.btMonth;
            btDefault.Content = Zenvelia.Data.Language.Translations.btDefault;
        }


        private void btApply_Click(object sender, RoutedEventArgs e)
        {
            // A cleared date means no expiry chosen, as Close gives.
            _no.ExpirationDate = DataPicker.SelectedDate ?? default(DateTime);

            Window.GetWindow(this).Close();
        }

        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            _no.ExpirationDate = default(DateTime);

            Window.GetWindow(this).Close();
        }

        private void btDay_Click(object sender, RoutedEventArgs e)
        {
            DataPicker.SelectedDate = DateTime.Now.AddDays(1);
        }

        private void btMonth_Click(object sender, RoutedEventArgs e)
        {
            DataPicker.SelectedDate = DateTime.Now.AddMonths(1);
        }

        private void btWeek_Click(object sender, RoutedEventArgs e)
        {
            DataPicker.SelectedDate = DateTime.Now.AddDays(7);
        }

        private void btDefault_Click(object sender, RoutedEventArgs e)
        {
            DataPicker.SelectedDate = DateTime.Now.AddDays(Convert.ToInt32(DynamicSettings.Settings.DefaultDays));
        }

        private void DataPicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Setting the date here raises this event again, but now plus one hour is not in the
            // past, so it stops after one repeat. A past date stored in the object also reaches
            // this check during construction.
            if(DataPicker.SelectedDate < DateTime.Now)
            {
                DataPicker.SelectedDate = DateTime.Now.AddHours(1);
                MessageBox.Show(Zenvelia.Data.Language.Translations.expDatePast);
            }
        }
    }
}
