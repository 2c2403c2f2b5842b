/*
 * Supplies theme colours as System.Drawing colours for WinForms and as WPF brushes, and renders
 * SVG icons into cached bitmaps. Every colour and brush getter reads
 * ZenveliaSettingsCache.Instance again on each call. Most of them return one of the advanced
 * theming object's hex colours when that object exists and is enabled; otherwise they use
 * ColorHex, ColorTextHex or ColorElementHex, sometimes lightened with ControlPaint.Light, or a
 * fixed grey in Default and DefaultEnter. Hex strings become Drawing colours through CreateColor
 * and brushes through CreateBrush, and lightened Drawing colours are copied channel by channel
 * into WPF colours. Icon getters keep their first non-null render in a static slot, so icons keep
 * the theme that was in effect at that first render.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net.NetworkInformation;
using System.Resources;
using System.Windows.Media.Imaging;
using System.Xml;
using Svg;
using System.Windows.Media;
using Zenvelia.SDK.Support;
using System.Windows.Forms;
using Brush = System.Windows.Media.Brush;

namespace Zenvelia.SDK.UI
{
    public static class UISupport
    {
        /// <summary>
        /// One cache slot per icon and output type. A slot is filled only with a non-null result,
        /// so a failed render is retried on the next call.
        /// </summary>
        /// <summary>
        /// The same valvatec.svg is cached twice, as a Drawing.Bitmap here and as a WPF BitmapImage
        /// below, and each copy can carry a different tint.
        /// </summary>
        private static System.Drawing.Bitmap? valvatecBitmap;
        /// <summary>
        /// Only its own getter writes each of these WinForms slots, and nothing in this class
        /// clears them, so a later change to the theming settings does not reach an icon that is
        /// already cached.
        /// </summary>
        private static System.Drawing.Bitmap? settingsBitmap;
        private static System.Drawing.Bitmap? publicshareBitmap;
        private static System.Drawing.Bitmap? uploadfilesBitmap;

        /// <summary>
        /// The WPF slots stand in a class of their own, so that UISupport loads where WPF is
        /// missing (Mono) and the WinForms getters still work there.
        /// </summary>
        private static class Wpf
        {
            /// <summary>
            /// Each slot is written only by the getter of the same icon. A tint picked at the first
            /// successful render stays for the life of the process, while the brush getters reflect
            /// settings changes at once.
            /// </summary>
            public static BitmapImage? folderBitmap;
            public static BitmapImage? directoryBitmap;
            public static BitmapImage? passwordBitmap;
            public static BitmapImage? uploadBitmap;
            public static BitmapImage? expBitmap;
            public static BitmapImage? valvatecBitmap;
        }

        /// <summary>
        /// ColorTranslator.FromHtml parses HTML-style colours; "#ededed", for example, gives
        /// R=G=B=237 with alpha 255. An unparsable setting throws here, so every getter built on
        /// this method fails with it.
        /// </summary>
        private static System.Drawing.Color CreateColor(string hex)
        {
            return ColorTranslator.FromHtml(hex);
        }


        /// <summary>
        /// Ignores advanced theming entirely: the element colour always comes from ColorElementHex.
        /// </summary>
        public static System.Drawing.Color CreateElementColor()
        {
            return CreateColor(ZenveliaSettingsCache.Instance.ColorElementHex);
        }

        /// <summary>
        /// The null-conditional with ?? false treats a missing theming object like disabled
        /// theming, so the dereference inside the branch runs only after the object was non-null at
        /// the check. Most getters below use this same guard.
        /// </summary>
        public static System.Drawing.Color CreateTextColor()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateColor(ZenveliaSettingsCache.Instance.AdvancedThemingObject.GeneralFontColor);
            return CreateColor(ZenveliaSettingsCache.Instance.ColorTextHex);
        }

        /// <summary>
        /// Without theming this gives the same ColorTextHex as CreateTextColor; only the themed
        /// branch reads a ribbon-specific font colour.
        /// </summary>
        public static System.Drawing.Color CreateRibbonTextColor()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateColor(ZenveliaSettingsCache.Instance.AdvancedThemingObject.TaskpaneActivityTrackerFontColor);
            return CreateColor(ZenveliaSettingsCache.Instance.ColorTextHex);
        }

        /// <summary>
        /// The themed branch returns PopupBackgroundColor unchanged and ignores lighten. Only the
        /// fallback scales ColorHex by the factor. Callers here pass 1 for hover shades and the
        /// default 1.7 for the plain background, so hover shades come out less lightened.
        /// </summary>
        public static System.Drawing.Color LightCreateBackgroundColor(float lighten = 1.7f)
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateColor(ZenveliaSettingsCache.Instance.AdvancedThemingObject.PopupBackgroundColor);
            return ControlPaint.Light(CreateColor(ZenveliaSettingsCache.Instance.ColorHex), lighten);
        }

        /// <summary>
        /// Unlike LightCreateBackgroundColor, the factor applies in both branches: the themed
        /// branch lightens ButtonPrimaryColor instead of returning it as is.
        /// </summary>
        public static System.Drawing.Color LightActionBackgroundColor(float lighten = 1.7f)
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return ControlPaint.Light(CreateColor(ZenveliaSettingsCache.Instance.AdvancedThemingObject.ButtonPrimaryColor), lighten);

            return ControlPaint.Light(CreateColor(ZenveliaSettingsCache.Instance.ColorHex), lighten);
        }

        /// <summary>
        /// The lighten factor affects only the fallback; the themed activity-tracker colour is
        /// returned unlightened.
        /// </summary>
        public static System.Drawing.Color CreatePrimaryRibbonColor(float lighten = 1.7f)
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateColor(ZenveliaSettingsCache.Instance.AdvancedThemingObject.TaskpaneActivityTrackerColor);
            return ControlPaint.Light(CreateColor(ZenveliaSettingsCache.Instance.ColorHex), lighten);
        }

        /// <summary>
        /// The fallback is the unlightened ColorHex, so without theming the menu bar shows the base
        /// colour and LightCreateBackgroundColor gives a lighter shade of it.
        /// </summary>
        public static System.Drawing.Color CreateMenuBarBackgroundColor()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateColor(ZenveliaSettingsCache.Instance.AdvancedThemingObject.DialogHeaderColor);
            return CreateColor(ZenveliaSettingsCache.Instance.ColorHex);
        }

        /// <summary>
        /// Returns the same result as CreateTextColor in both branches.
        /// </summary>
        public static System.Drawing.Color CreateMenuBarTextColor()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateColor(ZenveliaSettingsCache.Instance.AdvancedThemingObject.GeneralFontColor);
            return CreateColor(ZenveliaSettingsCache.Instance.ColorTextHex);
        }

        /// <summary>
        /// Without theming, the secure-mail background and text match the menu bar pair of ColorHex
        /// and ColorTextHex.
        /// </summary>
        public static System.Drawing.Color CreateSecureMailBackgroundColor()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateColor(ZenveliaSettingsCache.Instance.AdvancedThemingObject.TaskpaneSecureMailColor);
            return CreateColor(ZenveliaSettingsCache.Instance.ColorHex);
        }

        public static System.Drawing.Color CreateSecureMailTextColor()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateColor(ZenveliaSettingsCache.Instance.AdvancedThemingObject.TaskpaneSecureMailFontColor);
            return CreateColor(ZenveliaSettingsCache.Instance.ColorTextHex);
        }

        /// <summary>
        /// Without theming, the control brush falls back to the text colour, not to the background
        /// colour.
        /// </summary>
        public static Brush CreateSecureMailControlBrush()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.TaskpaneSecureMailControlColor);
            return CreateBrush(ZenveliaSettingsCache.Instance.ColorTextHex);
        }

        /// <summary>
        /// WPF brush counterpart of CreateSecureMailTextColor; both read the same font colour in
        /// each branch.
        /// </summary>
        public static Brush CreateSecureMailBrush()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.TaskpaneSecureMailFontColor);
            return CreateBrush(ZenveliaSettingsCache.Instance.ColorTextHex);
        }

        /// <summary>
        /// WPF's ColorConverter parses "#RGB", "#ARGB", "#RRGGBB", "#AARRGGBB" and named colours
        /// into an object, which is cast to a Media.Color. A new SolidColorBrush is built on every
        /// call, so callers never share a brush instance.
        /// </summary>
        private static Brush CreateBrush(string hex)
        {
            return new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(hex));
        }

        /// <summary>
        /// Returns the same colours as CreatePanelBackgroundBrush in both branches.
        /// </summary>
        public static Brush CreateNonActionBackgroundBrush()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.ButtonSecondaryColor);
            return CreateBrush(ZenveliaSettingsCache.Instance.ColorHex);
        }

        /// <summary>
        /// Under theming this matches Default(); they differ only in the fallback, ColorHex here
        /// against a fixed grey there.
        /// </summary>
        public static Brush CreateActionBackgroundBrush()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.ButtonPrimaryColor);
            return CreateBrush(ZenveliaSettingsCache.Instance.ColorHex);
        }

        /// <summary>
        /// Bottom-bar brushes read the dialog footer colours under theming and the base ColorHex or
        /// ColorTextHex otherwise.
        /// </summary>
        public static Brush CreateBottomBarButtonBackgroundBrush()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.DialogFooterBackgroundColor);
            return CreateBrush(ZenveliaSettingsCache.Instance.ColorHex);
        }


        public static Brush CreateBottomBarButtonTextBrush()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.DialogFooterFontColor);
            return CreateBrush(ZenveliaSettingsCache.Instance.ColorTextHex);
        }


        /// <summary>
        /// The fallback goes through LightCreateBackgroundColor(1), whose own theming check is
        /// false on this path, so the result is ColorHex lightened by a factor of 1.
        /// </summary>
        public static Brush CreateBottomBarButtonHoverBrush()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.DialogFooterHoverColor);

            var lightCreateBackgroundColor = LightCreateBackgroundColor(1);
            // Copies the alpha, red, green and blue bytes of the Drawing colour one to one into a
            // WPF colour, because SolidColorBrush needs a Media.Color. For example, Drawing
            // (A=255, R=200, G=220, B=240) becomes the same four values.
            return new SolidColorBrush(new System.Windows.Media.Color() { A = lightCreateBackgroundColor.A, B = lightCreateBackgroundColor.B, G = lightCreateBackgroundColor.G, R = lightCreateBackgroundColor.R });
        }


        /// <summary>
        /// Only the themed branch is lightened. Without theming the brush is the plain ColorHex,
        /// the same as CreateActionBackgroundBrush.
        /// </summary>
        public static Brush CreateLightActionBackgroundBrush()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
            {
                // LightActionBackgroundColor checks theming again, which is true on this path, so
                // this is ButtonPrimaryColor lightened by 1.8.
                var lightCreateBackgroundColor = LightActionBackgroundColor(1.8f);
                return new SolidColorBrush(new System.Windows.Media.Color() { A = lightCreateBackgroundColor.A, B = lightCreateBackgroundColor.B, G = lightCreateBackgroundColor.G, R = lightCreateBackgroundColor.R });
            }
            return CreateBrush(ZenveliaSettingsCache.Instance.ColorHex);
        }

        /// <summary>
        /// Unlike CreatePrimaryRibbonColor, the fallback here is ColorHex without lightening.
        /// </summary>
        public static Brush CreateRibbonColorBrush()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.TaskpaneActivityTrackerColor);
            return CreateBrush(ZenveliaSettingsCache.Instance.ColorHex);
        }

        public static Brush CreateRibbonTextColorBrush()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.TaskpaneActivityTrackerFontColor);
            return CreateBrush(ZenveliaSettingsCache.Instance.ColorTextHex);
        }

        /// <summary>
        /// Panel brushes read the secondary-button colours under theming and the base pair
        /// otherwise.
        /// </summary>
        public static Brush CreatePanelBackgroundBrush()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.ButtonSecondaryColor);
            return CreateBrush(ZenveliaSettingsCache.Instance.ColorHex);
        }

        public static Brush CreatePanelFontColorBrush()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.ButtonSecondaryFontColor);
            return CreateBrush(ZenveliaSettingsCache.Instance.ColorTextHex);
        }

        /// <summary>
        /// WPF counterpart of CreateMenuBarBackgroundColor, with the same source in each branch.
        /// </summary>
        public static Brush CreateMenubarBackgroundColorBrush()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.DialogHeaderColor);
            return CreateBrush(ZenveliaSettingsCache.Instance.ColorHex);
        }


        /// <summary>
        /// The themed branch reads DialogHeaderFontColor; the fallback is ColorTextHex.
        /// </summary>
        public static Brush CreateMenubarTextColorBrush()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.DialogHeaderFontColor);
            return CreateBrush(ZenveliaSettingsCache.Instance.ColorTextHex);
        }


        /// <summary>
        /// Uses the default factor of 1.7, so it matches LightCreateBackgroundColor() in both
        /// branches, converted to a brush.
        /// </summary>
        public static Brush LightCreateBackgroundBrush()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.PopupBackgroundColor);


            var lightCreateBackgroundColor = LightCreateBackgroundColor();
            return new SolidColorBrush(new System.Windows.Media.Color() { A = lightCreateBackgroundColor.A, B = lightCreateBackgroundColor.B, G = lightCreateBackgroundColor.G, R = lightCreateBackgroundColor.R });
        }

        /// <summary>
        /// Without theming, this and LightCreateBackgroundBrushButton give the same shade (ColorHex
        /// lightened by 1). Only under theming do the secondary and primary hover colours set them
        /// apart.
        /// </summary>
        public static Brush LightCreateNonActionHoverBackgroundBrushButton()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.ButtonSecondaryHoverColor);

            var lightCreateBackgroundColor = LightCreateBackgroundColor(1);
            return new SolidColorBrush(new System.Windows.Media.Color() { A = lightCreateBackgroundColor.A, B = lightCreateBackgroundColor.B, G = lightCreateBackgroundColor.G, R = lightCreateBackgroundColor.R });
        }

        /// <summary>
        /// The primary-button hover counterpart; its themed colour is the one DefaultEnter also
        /// returns.
        /// </summary>
        public static Brush LightCreateBackgroundBrushButton()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.ButtonPrimaryHoverColor);

            var lightCreateBackgroundColor = LightCreateBackgroundColor(1);
            return new SolidColorBrush(new System.Windows.Media.Color() { A = lightCreateBackgroundColor.A, B = lightCreateBackgroundColor.B, G = lightCreateBackgroundColor.G, R = lightCreateBackgroundColor.R });
        }

        /// <summary>
        /// Like CreateElementColor, this never consults advanced theming.
        /// </summary>
        public static Brush CreateElementBrush()
        {
            return CreateBrush(ZenveliaSettingsCache.Instance.ColorElementHex);
        }

        /// <summary>
        /// Without theming this is a fixed light grey, "#ededed" (R=G=B=237), independent of the
        /// settings.
        /// </summary>
        public static Brush Default()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.ButtonPrimaryColor);

            return CreateBrush("#ededed");
        }

        /// <summary>
        /// The fallback "#adadad" (R=G=B=173) is darker than Default's "#ededed". Under theming the
        /// pair maps to the primary button colour and its hover colour.
        /// </summary>
        public static Brush DefaultEnter()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.ButtonPrimaryHoverColor);

            return CreateBrush("#adadad");
        }

        /// <summary>
        /// Same sources as CreateTextColor, delivered as a brush.
        /// </summary>
        public static Brush CreateTextBrush()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.GeneralFontColor);

            return CreateBrush(ZenveliaSettingsCache.Instance.ColorTextHex);
        }

        /// <summary>
        /// Action and non-action font brushes differ only under theming: primary against secondary
        /// button font colour.
        /// </summary>
        public static Brush CreateActionFontColorBrush()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.ButtonPrimaryFontColor);

            return CreateBrush(ZenveliaSettingsCache.Instance.ColorTextHex);
        }

        public static Brush CreateNonActionFontColorBrush()
        {
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                return CreateBrush(ZenveliaSettingsCache.Instance.AdvancedThemingObject.ButtonSecondaryFontColor);

            return CreateBrush(ZenveliaSettingsCache.Instance.ColorTextHex);
        }

        /// <summary>
        /// Lazily renders and caches the share icon. Under advanced theming it is tinted with the
        /// footer icon colour. Otherwise the empty colour makes CreateBitmapImage fall back to
        /// GeneralIconColor, or to the SVG's own colours without an advanced theming object.
        /// </summary>
        public static BitmapImage CreateFolder()
        {
            // The theming check runs only while the slot is empty, so it decides the tint once. If
            // reading or parsing the SVG throws, the exception propagates and the slot stays
            // empty. A null render makes this getter return null.
            if (Wpf.folderBitmap == null)
            {
                BitmapImage? bt = null;
                if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                    bt = CreateBitmapImage("icon_share.svg", ZenveliaSettingsCache.Instance.AdvancedThemingObject.DialogFooterIconColor);
                else
                    bt = CreateBitmapImage("icon_share.svg", "");

                if (bt != null)
                    Wpf.folderBitmap = bt;
            }
            return Wpf.folderBitmap;

        }

        /// <summary>
        /// The directory icon is never given a theme-specific tint. It always takes the
        /// GeneralIconColor fallback (the SVG's own colours without an advanced theming object).
        /// </summary>
        public static BitmapImage CreateDirectory()
        {
            // Unlike the other icons, the file lies in a filetypes subfolder of the Content Images
            // folder.
            if (Wpf.directoryBitmap == null)
            {
                BitmapImage? bt = null;

                bt = CreateBitmapImage("filetypes//dir.svg", "");

                if (bt != null)
                    Wpf.directoryBitmap = bt;
            }
            return Wpf.directoryBitmap;

        }

        /// <summary>
        /// Drawing.Bitmap variant for WinForms callers, tinted with the secondary-button icon
        /// colour. CreateValvatec below builds the WPF variant with the primary-button icon colour.
        /// </summary>
        public static System.Drawing.Bitmap CreateValvatecBitmap()
        {
            // This Drawing copy is read from the Resources Images folder, while CreateValvatec
            // reads a file of the same name from the Content Images folder.
            if (valvatecBitmap == null)
            {
                System.Drawing.Bitmap? bt = null;
                if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                    bt = CreateBitmap("valvatec.svg", ZenveliaSettingsCache.Instance.AdvancedThemingObject.ButtonSecondaryIconColor);
                else
                    bt = CreateBitmap("valvatec.svg", "");

                if (bt != null)
                    valvatecBitmap = bt;
            }
            return valvatecBitmap;
        }
        public static BitmapImage CreatePassword()
        {
            // Uses DialogFooterIconColor like the share and date icons, so the three footer icons
            // share one tint.
            if (Wpf.passwordBitmap == null)
            {

                BitmapImage? bt = null;
                if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                    bt = CreateBitmapImage("icon_protect.svg", ZenveliaSettingsCache.Instance.AdvancedThemingObject.DialogFooterIconColor);
                else
                    bt = CreateBitmapImage("icon_protect.svg", "");

                if (bt != null)
                    Wpf.passwordBitmap = bt;
            }
            return Wpf.passwordBitmap;

        }
        public static BitmapImage CreateUpload()
        {
            // Tinted with the primary-button icon colour. CreateUploadFiles renders an SVG of the
            // same name from the Resources folder as a Drawing.Bitmap without a tint argument.
            if (Wpf.uploadBitmap == null)
            {
                BitmapImage? bt = null;
                if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                    bt = CreateBitmapImage("icon_uploadfiles.svg", ZenveliaSettingsCache.Instance.AdvancedThemingObject.ButtonPrimaryIconColor);
                else
                    bt = CreateBitmapImage("icon_uploadfiles.svg", "");

                if (bt != null)
                    Wpf.uploadBitmap = bt;
            }
            return Wpf.uploadBitmap;

        }
        public static BitmapImage CreateExpirationDate()
        {

            // Same caching and tint choice as CreatePassword, for the date icon.
            if (Wpf.expBitmap == null)
            {
                BitmapImage? bt = null;
                if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                    bt = CreateBitmapImage("icon_date.svg", ZenveliaSettingsCache.Instance.AdvancedThemingObject.DialogFooterIconColor);
                else
                    bt = CreateBitmapImage("icon_date.svg", "");

                if (bt != null)
                    Wpf.expBitmap = bt;
            }
            return Wpf.expBitmap;

        }
        /// <summary>
        /// Settings, public-share and upload-files bitmaps never pass a colour, so they take
        /// GeneralIconColor, or the SVG's own colours without an advanced theming object. Only the
        /// background still depends on advanced theming.
        /// </summary>
        public static System.Drawing.Bitmap CreateSettings()
        {
            // Because the tint argument is always empty, the colour depends only on
            // GeneralIconColor at the first successful render.
            if (settingsBitmap == null)
            {
                var bt = CreateBitmap("icon_settings.svg", "");

                if (bt != null)
                    settingsBitmap = bt;
            }
            return settingsBitmap;
        }
        public static BitmapImage CreateValvatec()
        {

            // Tinted with ButtonPrimaryIconColor, so it can differ from the cached Drawing copy,
            // which uses the secondary-button icon colour.
            if (Wpf.valvatecBitmap == null)
            {
                BitmapImage? bt = null;
                if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                    bt = CreateBitmapImage("valvatec.svg", ZenveliaSettingsCache.Instance.AdvancedThemingObject.ButtonPrimaryIconColor);
                else
                    bt = CreateBitmapImage("valvatec.svg", "");

                if (bt != null)
                    Wpf.valvatecBitmap = bt;
            }
            return Wpf.valvatecBitmap;
        }

        public static System.Drawing.Bitmap CreatePublicShare()
        {
            // Cached on the same rules as CreateSettings, with no tint argument.
            if (publicshareBitmap == null)
            {
                var bt = CreateBitmap("icon_publicshare.svg", "");

                if (bt != null)
                    publicshareBitmap = bt;
            }
            return publicshareBitmap;
        }

        public static System.Drawing.Bitmap CreateUploadFiles()
        {
            // Cached on the same rules as CreateSettings, with no tint argument.
            if (uploadfilesBitmap == null)
            {
                var bt = CreateBitmap("icon_uploadfiles.svg", "");

                if (bt != null)
                    uploadfilesBitmap = bt;
            }
            return uploadfilesBitmap;
        }

        /// <summary>
        /// Reads the SVG as text, parses it as XML, picks the icon colour and background, and lets
        /// SvgConverter produce a Drawing.Bitmap. The Drawing getters call it only while their slot
        /// is empty.
        /// </summary>
        private static Bitmap CreateBitmap(string nameSvg, string color = "")
        {
            var document = new XmlDocument();
            // The path is the application base directory joined with the Resources Images folder
            // and the file name. File.ReadAllText throws if the file is missing, and LoadXml
            // throws on malformed markup; neither is caught here.
            document.LoadXml(File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "//Resources//Images//" + nameSvg));
            string newColor = "";
            // A blank or whitespace colour means "use the theme's general icon colour", or the
            // SVG's own colours when there is no advanced theming object. An explicit colour
            // always wins.
            if (!String.IsNullOrWhiteSpace(color))
                newColor = color;
            else
                newColor = ZenveliaSettingsCache.Instance.AdvancedThemingObject?.GeneralIconColor;

            SvgConverter svgConverter = new SvgConverter();
            // The background follows the enabled flag: DialogFooterIconBackgroundColor under
            // theming, otherwise "#FFF", which is white in short hex. This holds for every icon,
            // whatever tint its getter passed.
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                svgConverter.SetSvgColors(newColor, ZenveliaSettingsCache.Instance.AdvancedThemingObject.DialogFooterIconBackgroundColor);
            else
                svgConverter.SetSvgColors(newColor, "#FFF");

            // The converter's result is returned as is. Callers cache it only when it is non-null.
            return svgConverter.CreateBitmap(document);
        }

        /// <summary>
        /// Follows the same steps as CreateBitmap, but reads from the Content Images folder and
        /// produces a WPF BitmapImage, so a change to one method's colour rules does not carry over
        /// to the other.
        /// </summary>
        private static BitmapImage CreateBitmapImage(string nameSvg, string color = "")
        {
            var document = new XmlDocument();
            document.LoadXml(File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "//Content//Images//" + nameSvg));
            string newColor = "";
            // This fallback does not look at AdvancedThemingEnabled: a theming object that exists
            // but is disabled still supplies GeneralIconColor. Only when the object is missing
            // does newColor become null.
            if (!String.IsNullOrWhiteSpace(color))
                newColor = color;
            else
                newColor = ZenveliaSettingsCache.Instance.AdvancedThemingObject?.GeneralIconColor;

            SvgConverter svgConverter = new SvgConverter();
            // As in CreateBitmap, only the background depends on the enabled flag.
            if (ZenveliaSettingsCache.Instance.AdvancedThemingObject?.AdvancedThemingEnabled ?? false)
                svgConverter.SetSvgColors(newColor, ZenveliaSettingsCache.Instance.AdvancedThemingObject.DialogFooterIconBackgroundColor);
            else
                svgConverter.SetSvgColors(newColor, "#FFF");

            // Returns the converter's output unchanged. The WPF getters store it only when it is
            // not null.
            return svgConverter.CreateBitmapImage(document);
        }

    }
}
