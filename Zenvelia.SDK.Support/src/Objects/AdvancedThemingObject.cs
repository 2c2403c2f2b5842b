/*
 * Holds the theming settings as plain read-write properties: an on/off flag, a set of color
 * strings in #RRGGBB hex form and a vendor name. Each property starts with a default, so a new
 * instance is fully filled even if nothing is assigned. No member checks or converts the values.
 */
namespace Zenvelia.SDK.Support.Objects
{
    public class AdvancedThemingObject
    {
        /// <summary>
        /// Starts as false because bool properties default to false. The color defaults below are
        /// set whatever this flag holds.
        /// </summary>
        public bool AdvancedThemingEnabled { get; set; }
        /// <summary>
        /// Colors are stored as raw strings, so any text can be assigned. The defaults mix upper-
        /// and lower-case hex digits, so compare them without regard to case.
        /// </summary>
        public string GeneralIconColor { get; set; } = "#151c62";
        public string DialogFooterIconBackgroundColor { get; set; } = "#FFFFFF";
        public string TaskpaneActivityTrackerColor { get; set; } = "#151c62";
        public string TaskpaneActivityTrackerFontColor { get; set; } = "#FFFFFF";
        public string DialogHeaderColor { get; set; } = "#161c5e";
        public string DialogHeaderFontColor { get; set; } = "#FFFFFF";
        public string ButtonPrimaryColor { get; set; } = "#151c62";
        public string ButtonPrimaryFontColor { get; set; } = "#FFFFFF";
        public string ButtonPrimaryHoverColor { get; set; } = "#5d66cd";
        public string ButtonSecondaryColor { get; set; } = "#ededed";
        public string ButtonSecondaryHoverColor { get; set; } = "#adadad";
        public string ButtonSecondaryFontColor { get; set; } = "#151c62";
        public string TaskpaneSecureMailColor { get; set; } = "#151c62";
        public string TaskpaneSecureMailFontColor { get; set; } = "#FFFFFF";
        public string TaskpaneSecureMailControlColor { get; set; } = "#FFFFFF";
        public string PopupBackgroundColor { get; set; } = "#cfd2f1";
        public string GeneralFontColor { get; set; } = "#FFFFFF";
        public string ButtonPrimaryIconColor { get; set; } = "#FFFFFF";
        public string ButtonSecondaryIconColor { get; set; } = "#151c62";
        public string DialogFooterBackgroundColor { get; set; } = "#151c62";
        public string DialogFooterFontColor { get; set; } = "#000000";
        public string DialogFooterHoverColor { get; set; } = "#616bd5";
        public string DialogFooterIconColor { get; set; } = "#151c62";
        /// <summary>
        /// Plain text rather than a color, kept with the theme values and given a non-empty
        /// default.
        /// </summary>
        public string VendorName { get; set; } = "Zenvelia";
    }
}
