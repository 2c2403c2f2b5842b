/*
 * Holds the server's password rules and expiry defaults, which ShareSetting.Set reads, together
 * with theming values that start at built-in defaults.
 */
using Zenvelia.SDK.Networking.Objects;
using System;

namespace Zenvelia.SDK.Support.Objects {
    public class ZenveliaSettings {
        public bool ExpirationDateRequired { get; set; }
        public int ExpirationDays { get; set; }
        public bool ExpirationDaysEnabled { get; set; }
        public bool PasswordEnabled { get; set; }
        public bool PasswordRequired { get; set; }
        public int PasswordMinRequired { get; set; }
        public bool PasswordEnforceNumeric { get; set; }
        public bool PasswordEnforceSpecial { get; set; }
        public bool PasswordEnforceLowerUpper { get; set; }
        public bool PasswordEnforceCommon { get; set; }
        public Zenvelia.SDK.Networking.Objects.Version Version { get; set; }

        /// <summary>
        /// Created at construction, so the theming object is present even when no value is
        /// assigned.
        /// </summary>
        public AdvancedThemingObject AdvancedThemingObject { get; set; } = new AdvancedThemingObject();
        public string ThemingName { get; set; } = "Valvatec";
        public string ColorHex { get; set; } = "#151c62";
        public string ColorElementHex { get; set; } = "#151c62";
        public string ColorTextHex { get; set; } = "#ffffff";
        /// <summary>
        /// Logo paths are file URLs built from the application's base directory, pointing at
        /// bundled images under Resources\Images.
        /// </summary>
        public string Logo { get; set; } = $"file://{AppDomain.CurrentDomain.BaseDirectory}\\Resources\\Images\\valvatec.svg";
        public string LogoIcon { get; set; } = $"file://{AppDomain.CurrentDomain.BaseDirectory}\\Resources\\Images\\logo.png";

    }
}
