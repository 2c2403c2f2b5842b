/*
 * Hosts a user control chosen by an internal name in a window with a coloured header, a logo and a
 * title. The second constructor gets the control, its title and its size from Wrapper.InitControl,
 * then stores the control in UCview, whose setter raises PropertyChanged. It then makes the window
 * its own DataContext so that bindings resolve against the window's properties. If the wrapper
 * gives no size, the window is capped relative to the primary screen instead. When the window
 * closes while an upload control shows partial progress, the user must confirm before it closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Zenvelia.Data.Logging;
using static Zenvelia.Data.Language;
using System.Windows.Input;
using Zenvelia.Data;

namespace Zenvelia.Forms
{

    public partial class MainWindow : Window
    {

        /// <summary>
        /// Sets only the header background; no hosted control is loaded.
        /// </summary>
        public MainWindow(NextObject no = null)
        {

            InitializeComponent();

            // BrushConverter parses the settings string, such as "#FF0000" or a colour name, and
            // the result is cast to a solid brush.
            gridTop.Background = (SolidColorBrush)new BrushConverter().ConvertFrom(
                DynamicSettings.Settings.BackgroundColor);

        }

        public MainWindow(string internalname, NextObject no = null)
        {

            InitializeComponent();

            // Any failure below is logged and shown to the user, and the constructor still returns,
            // so the window can open with a partly filled header and no content.
            try
            {

                Logger.TraceLine($"Start Internalname {internalname} nextobject null {no == null}");

                gridTop.Background = (SolidColorBrush)new BrushConverter().ConvertFrom(
                    DynamicSettings.Settings.BackgroundColor);

                // The logo setting must be an absolute URI, because new Uri throws on a relative
                // path and the catch below then ends setup early.
                imageHeader.Source = new BitmapImage(new Uri(DynamicSettings.Settings.Logo));

                // Specil initializing on some UserControls
                var wrapper = Wrapper.InitControl(internalname, no);
                Logger.TraceLine($"is wrapper null {wrapper == null}");
                // A null wrapper throws here, after the trace above has recorded it.
                lblTitle.Text = wrapper.Title;
                lblTitle.Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom(
                    DynamicSettings.Settings.TextColor);

                UCview = wrapper.UCview;
                // Both sizes must be nonzero to size the control explicitly: Width 800 with Height
                // 0 falls through to the screen caps.
                if (wrapper.Width != 0 && wrapper.Height != 0)
                {
                    UCview.Width = wrapper.Width;
                    UCview.Height = wrapper.Height;
                }
                else
                {
                    // On a 1920 by 1040 work area the caps come to 1152 by 884.
                    MaxWidth = SystemParameters.FullPrimaryScreenWidth * 0.6;
                    MaxHeight = SystemParameters.FullPrimaryScreenHeight * 0.85;
                }

                // WPF reports the actual sizes as zero until the control has been measured and
                // arranged.
                Height = UCview.ActualHeight;
                Width = UCview.ActualWidth;

                DataContext = this;

                Logger.TraceLine($"End Internalname {internalname} nextobject null {no == null}");

            }
            catch (Exception ex)
            {
                Logger.TraceLine($"{ex.Message} {ex.InnerException}");
                System.Windows.MessageBox.Show(ex.Message);
            }

        }

        [AttributeUsage(AttributeTargets.Method)]
        public sealed class NotifyPropertyChangedInvocatorAttribute : Attribute
        {
            public NotifyPropertyChangedInvocatorAttribute() { }
            public NotifyPropertyChangedInvocatorAttribute(string parameterName)
            {
                ParameterName = parameterName;
            }

            public string ParameterName { get; private set; }
        }

        /// <summary>
        /// Raised only through OnPropertyChanged, which the UCview setter calls.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private UserControl _UCview;

        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            // With no subscribers the notification is skipped.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public List<UserControl> UCs { get; set; }


        public UserControl UCview
        {

            get
            {
                return _UCview;
            }
            set
            {
                _UCview = value;

                OnPropertyChanged("UCview");

            }

        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {

            if (DynamicSettings.Settings.DebugMode)
            {
                Logger.ForceFlush();
            }

            // The check uses the runtime type's simple name, so a subclass with another name does
            // not match.
            if (UCview != null && UCview.GetType().Name == "FileUpload")
            {

                // Convert.ToInt32 rounds to the nearest integer, so a bar at 98.6 becomes 99 and
                // closes without asking.
                int pgValue = Convert.ToInt32(

                    ((ProgressBar)UCview.FindName("pgBar")).Value

                );

                // A cancelled upload counts as having no progress, so no prompt appears.
                if (FileUpload.IsCanceled)
                    pgValue = 0;
                // The user is asked only for progress from 1 to 98, and answering No keeps the
                // window open.
                if (pgValue != 0
                    && pgValue < 99
                )
                    if (System.Windows.MessageBox.Show(
                        Translations.mainFileUploadCancelTxt + " - " + pgValue.ToString(),
                        Translations.mainFileUploadCancelTit,
                        MessageBoxButton.YesNo,
                        MessageBoxImage.Warning) == MessageBoxResult.No)
                        e.Cancel = true;

            }

        }

        private void gridTop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

    }
}
