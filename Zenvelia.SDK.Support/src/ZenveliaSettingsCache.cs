/*
 * Fills one shared ZenveliaSettings object from the server. Init fetches the capabilities and
 * copies share-expiry and password-policy values into it, then initialises licensing with the
 * given version. It then applies theming colours and logo paths if licensed, and, if the server
 * app is licensed, pulls general settings (template "0") and theming settings (template "1").
 * Until Init has run, Instance holds only the defaults that ZenveliaSettings is constructed with.
 */
using Zenvelia.SDK.Networking;
using Zenvelia.SDK.Networking.Objects;
using Zenvelia.SDK.Networking.Objects.ServerApp;
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.Support.Settings;
using Zenvelia.SDK.Support.Settings.Extensions;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Zenvelia.SDK.Licensing;

namespace Zenvelia.SDK.Support
{
	/// <summary>
	/// A singleton class to retrieve instance and data of zenvelia settings
	/// </summary>
	public sealed class ZenveliaSettingsCache
	{
		/// <summary>
		/// Lazy&lt;T&gt; in its default mode builds the settings object once, on first access to
		/// Instance, even when several threads reach it at the same time.
		/// </summary>
		private static readonly Lazy< ZenveliaSettings > lazy =
			new Lazy<ZenveliaSettings>(() => new ZenveliaSettings());

		/// <summary>
		/// Cached instance of the zenvelia settings
		/// </summary>
		public static ZenveliaSettings Instance => lazy.Value;

		public static async Task Init(AddinStatus initialStatus, string version)
		{
			var networkingClient = new Networking.OcsApiFunctions();
			var resultCap = await networkingClient.CapabilitiesAsync();

			// A null result stops Init before any value is written, so Instance keeps its previous
			// state.
			if (resultCap == null)
			{
				throw new Exception("Error retrieving Zenvelia capabilities!");
			}

			Instance.ExpirationDays = resultCap.Public.ExpireDate.Days;
			Instance.ExpirationDaysEnabled = resultCap.Public.ExpireDate.Enabled;
			Instance.ExpirationDateRequired = resultCap.Public.ExpireDate.Enforced;
			// Enforcement implies enablement: for example, Enforced=true with Enabled=false still
			// sets PasswordEnabled to true.
			Instance.PasswordEnabled = resultCap.Public.Password.Enforced || resultCap.Public.Password.Enabled;
			Instance.PasswordRequired = resultCap.Public.Password.Enforced;
			Instance.PasswordMinRequired = resultCap.PasswordPolicy.MinLength;
			Instance.PasswordEnforceCommon = resultCap.PasswordPolicy.EnforceNonCommonPassword;
			Instance.PasswordEnforceNumeric = resultCap.PasswordPolicy.EnforceNumericCharacters;
			Instance.PasswordEnforceSpecial = resultCap.PasswordPolicy.EnforceSpecialCharacters;
			Instance.PasswordEnforceLowerUpper = resultCap.PasswordPolicy.EnforceUpperLowerCase;
			Instance.Version = resultCap.Version;

			LicenseManager.Instance.Initialize(version);
			// Theming's body has no await, so it completes before Init goes on. It runs after the
			// licence check, whose features decide whether it applies.
			Theming(resultCap);
			if (LicenseManager.Instance.IsServerAppEnabled)
			{
				try
				{
					// Any failure while loading server app settings is swallowed, so Init still
					// completes with the capability values. General settings applied before a
					// later failure stay in place.
					await ProcessServerAppSettings(initialStatus);
				}
				catch (Exception)
				{
				}
			}
		}

		public static async Task Theming( Capabilities resultCap)
		{
			if (LicenseManager.Instance.IsThemingEnabled)
			{
				Instance.ThemingName = resultCap.Theming.Name;
                Instance.ColorElementHex =  resultCap.Theming.ColorElement;
				Instance.ColorHex =  resultCap.Theming.Color;
				Instance.ColorTextHex =  resultCap.Theming.ColorText;
				ThemingLogo();
			}
		}

		public static async Task ThemingLogo()
		{
			// Both logo paths are stored relative, with no server address in front.
			Instance.Logo = "index.php/apps/theming/image/logo"; 
			Instance.LogoIcon = "index.php/apps/theming/image/logoheader";
		} 
		
		public static async Task ProcessServerAppSettings(AddinStatus initialStatus)
		{
			// General settings are loaded only when the status is LoggedIn or the enum's default
			// value; in every other case only the theming settings are fetched.
			if (initialStatus == AddinStatus.LoggedIn || initialStatus == default(AddinStatus))
			{
				var generalSettings = await ServerAppClient.GetSettingKeyWithValuesForTemplateId("0");
				// A null or empty general result skips the registry update, but theming is still
				// requested on the next line.
				if (generalSettings != null && generalSettings.Count > 0)
				{
					RegistryManager.Instance.SetFromServerAppSettings(initialStatus, generalSettings);
					await ProcessServerAppThemingSettings();
					Trace.WriteLine("AddinInitializer: Current Settings from ServerApp: " + JsonConvert.SerializeObject(RegistryManager.Instance.Holder));
				}
				else
				{
					await ProcessServerAppThemingSettings();
				}
			}
			else
			{
				await ProcessServerAppThemingSettings();
			}
		}

		public static async Task ProcessServerAppThemingSettings()
		{
			var themingSettings = await ServerAppClient.GetSettingKeyWithValuesForTemplateId("1");
			if (themingSettings != null && themingSettings.Count > 0)
			{
				// Theming values from the server app are applied only when at least one key is
				// returned; otherwise the earlier theming values are kept.
				Instance.AdvancedThemingObject.SetFromServerAppSettings(themingSettings);
				Trace.WriteLine("AddinInitializer: Current Settings from ServerApp: " + JsonConvert.SerializeObject(RegistryManager.Instance.Holder));
			}
		}

	}

}
