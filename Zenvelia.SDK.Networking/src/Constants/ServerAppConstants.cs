/*
 * Holds the string keys under which settings are stored, so callers look a value up through one
 * shared constant instead of repeating the literal. Each constant's value is the key itself, and
 * several names differ from their values; any lookup uses the value, not the name. The lowercase
 * keys cover attachments, sharing, secure mail, feature switches and setup. The mixed-case keys
 * form a theming group of colors, plus a few vendor and talk entries.
 */
namespace Zenvelia.SDK.Networking.Constants
{
    /// <summary>
    /// Specified constants, which reflects the saved settings in the server app.
    /// </summary>
    public static class ServerAppConstants
    {
        /// <summary>
        /// The name has an extra "external" that the stored key lacks; the key is just
        /// attachmentdomainexceptions.
        /// </summary>
        public const string attachmentdomainexceptionsexternal = "attachmentdomainexceptions";
        /// <summary>
        /// The key ends in popup rather than notification, so code that builds or matches keys by
        /// hand must use the value shown.
        /// </summary>
        public const string attachmentdomainexceptionsexternalnotification = "attachmentdomainexceptionsexternalpopup";
        public const string attachmentdomainexceptionsignore = "attachmentdomainexceptionsignore";
        public const string attachmentdomainexceptionsinternal = "attachmentdomainexceptionsinternal";
        public const string attachmentmode = "attachmentmode";
        public const string attachmentsize = "attachmentsize";
        public const string securemailenforced = "securemailenforced";
        public const string autoinsertattachment = "autoinsertattachment";
        public const string dateaddition = "dateaddition";
        public const string pathpublicshare = "pathpublicshare";
        public const string pathuploadfiles = "pathuploadfiles";
        public const string sharefolderhtml = "sharefolderhtml";
        public const string sharefilehtml = "sharefilehtml";
        public const string securemail = "securemail";
        public const string securemailhtml = "securemailhtml";
        /// <summary>
        /// The name and the key are worded differently, so searching the stored settings for
        /// "securemailpath" finds nothing; the stored key begins with "path".
        /// </summary>
        public const string securemailpath = "pathsecuremailbox";
        public const string disableactivity = "disableactivity";
        public const string disableadvancedsettings = "disableadvancedsettings";
        public const string disablemanualexception = "disablemanualexception";
        public const string manualexceptionpath = "manualexceptionpath";
        public const string disablesettings = "disablesettings";
        public const string overridepp = "overridepp";
        public const string passwordcontrolbehavior = "passwordcontrolbehavior";
        public const string setlanguage = "setlanguage";
        public const string setupstate = "setupstate";
        public const string debugmode = "debugmode";
        public const string sendmode = "sendmode";
        public const string guestaccountsenabled = "guestaccountsenabled";
        public const string guestaccountsenforced = "guestaccountsenforced";
        public const string serverappenabled = "serverappenabled";
        public const string insertatcursor = "insertatcursor";
        public const string htmlsnippetpassword = "htmlsnippetpassword";
        /// <summary>
        /// From here the keys are mixed case and match their constant names exactly, unlike the
        /// lowercase keys above; under an ordinal comparison the two casings are different strings.
        /// </summary>
        public const string GeneralIconColor = "GeneralIconColor";
        public const string DialogFooterIconBackgroundColor = "DialogFooterIconBackgroundColor";
        public const string TaskpaneActivityTrackerColor = "TaskpaneActivityTrackerColor";
        public const string TaskpaneActivityTrackerFontColor = "TaskpaneActivityTrackerFontColor";
        public const string DialogHeaderColor = "DialogHeaderColor";
        public const string DialogHeaderFontColor = "DialogHeaderFontColor";
        public const string ButtonPrimaryColor = "ButtonPrimaryColor";
        public const string ButtonPrimaryFontColor = "ButtonPrimaryFontColor";
        public const string ButtonPrimaryHoverColor = "ButtonPrimaryHoverColor";
        public const string ButtonSecondaryColor = "ButtonSecondaryColor";
        public const string ButtonSecondaryHoverColor = "ButtonSecondaryHoverColor";
        public const string ButtonSecondaryFontColor = "ButtonSecondaryFontColor";
        public const string TaskpaneSecureMailColor = "TaskpaneSecureMailColor";
        public const string TaskpaneSecureMailFontColor = "TaskpaneSecureMailFontColor";
        public const string PopupBackgroundColor = "PopupBackgroundColor";
        public const string GeneralFontColor = "GeneralFontColor";
        public const string AdvancedThemingEnabled = "AdvancedThemingEnabled";
        public const string ButtonPrimaryIconColor = "ButtonPrimaryIconColor";
        public const string ButtonSecondaryIconColor = "ButtonSecondaryIconColor";
        public const string TaskpaneSecureMailControlColor = "TaskpaneSecureMailControlColor";
        public const string DialogFooterBackgroundColor = "DialogFooterBackgroundColor";
        public const string DialogFooterFontColor = "DialogFooterFontColor";
        public const string DialogFooterHoverColor = "DialogFooterHoverColor";
        public const string DialogFooterIconColor = "DialogFooterIconColor";
        public const string VendorName = "VendorName";
        /// <summary>
        /// The constant names are mixed case here but the keys are lowercase, so the name alone
        /// does not show the stored casing.
        /// </summary>
        public const string GenerateTalkPassword = "generatetalkpassword";
        public const string TalkEnabled = "talkenabled";
    }
}
