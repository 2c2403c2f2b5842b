/*
 * Copies a server-supplied list of named setting values into local configuration. One overload
 * fills a theming object with colour strings, a vendor name and an on/off flag, falling back to
 * built-in defaults for absent keys. The other fills the shared RegistryManager.Instance.Holder,
 * skipping blocks whose licence feature is off, and then persists the holder with Write. Every
 * value is found by exact, case-sensitive Name match using FirstOrDefault, so the first duplicate
 * wins. RectifyPaths gives folder paths a trailing slash before they are stored.
 */
using Zenvelia.SDK.Networking.Objects.ServerApp;
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.Licensing;
using Zenvelia.SDK.Licensing.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Newtonsoft.Json;

namespace Zenvelia.SDK.Support.Settings.Extensions
{
	public static class ServerAppExtension
	{
		/// <summary>
		/// Does nothing unless advanced theming is licensed, so the object keeps whatever values it
		/// already had. Otherwise every property is overwritten, either from the list or from its
		/// default.
		/// </summary>
		public static void SetFromServerAppSettings(this AdvancedThemingObject advancedThemingObject, List<SettingGroupValue> settingGroupValues)
		{
			if (LicenseManager.Instance.IsAdvancedThemingEnabled)
			{
				// The ?. and ?? pair yields the default when the key is absent or when its Value
				// is null. For example, an empty list sets GeneralIconColor to "#151c62".
				advancedThemingObject.GeneralIconColor = settingGroupValues.FirstOrDefault(p => p.Name == "GeneralIconColor")?.Value ?? "#151c62";
				advancedThemingObject.DialogFooterIconBackgroundColor = settingGroupValues.FirstOrDefault(p => p.Name == "DialogFooterIconBackgroundColor")?.Value ?? "#FFFFFF";
				advancedThemingObject.TaskpaneActivityTrackerColor = settingGroupValues.FirstOrDefault(p => p.Name == "TaskpaneActivityTrackerColor")?.Value ?? "#151c62";
				advancedThemingObject.TaskpaneActivityTrackerFontColor = settingGroupValues.FirstOrDefault(p => p.Name == "TaskpaneActivityTrackerFontColor")?.Value ?? "#FFFFFF";
				advancedThemingObject.DialogHeaderColor = settingGroupValues.FirstOrDefault(p => p.Name == "DialogHeaderColor")?.Value ?? "#161c5e";
				advancedThemingObject.DialogHeaderFontColor = settingGroupValues.FirstOrDefault(p => p.Name == "DialogHeaderFontColor")?.Value ?? "#FFFFFF";
				advancedThemingObject.ButtonPrimaryColor = settingGroupValues.FirstOrDefault(p => p.Name == "ButtonPrimaryColor")?.Value ?? "#151c62";
				advancedThemingObject.ButtonPrimaryFontColor = settingGroupValues.FirstOrDefault(p => p.Name == "ButtonPrimaryFontColor")?.Value ?? "#FFFFFF";
				advancedThemingObject.ButtonPrimaryHoverColor = settingGroupValues.FirstOrDefault(p => p.Name == "ButtonPrimaryHoverColor")?.Value ?? "#5d66cd";
				advancedThemingObject.ButtonSecondaryColor = settingGroupValues.FirstOrDefault(p => p.Name == "ButtonSecondaryColor")?.Value ?? "#EDEDED";
				advancedThemingObject.ButtonSecondaryHoverColor = settingGroupValues.FirstOrDefault(p => p.Name == "ButtonSecondaryHoverColor")?.Value ?? "#adadad";
				advancedThemingObject.ButtonSecondaryFontColor = settingGroupValues.FirstOrDefault(p => p.Name == "ButtonSecondaryFontColor")?.Value ?? "#151c62";
				advancedThemingObject.TaskpaneSecureMailColor = settingGroupValues.FirstOrDefault(p => p.Name == "TaskpaneSecureMailColor")?.Value ?? "#151C62";
				advancedThemingObject.TaskpaneSecureMailFontColor = settingGroupValues.FirstOrDefault(p => p.Name == "TaskpaneSecureMailFontColor")?.Value ?? "#FFFFFF";
				advancedThemingObject.PopupBackgroundColor = settingGroupValues.FirstOrDefault(p => p.Name == "PopupBackgroundColor")?.Value ?? "#cfd2f1";
				advancedThemingObject.GeneralFontColor = settingGroupValues.FirstOrDefault(p => p.Name == "GeneralFontColor")?.Value ?? "#FFFFFF";
				// bool.Parse ignores case, so "True" and "true" both give true. The default
				// "false" applies only when the key or its value is absent. A present but
				// non-boolean value such as "yes" throws and leaves the remaining properties
				// unassigned.
				advancedThemingObject.AdvancedThemingEnabled = bool.Parse(settingGroupValues.FirstOrDefault(p => p.Name == "AdvancedThemingEnabled")?.Value ?? "false");
				advancedThemingObject.ButtonPrimaryIconColor = settingGroupValues.FirstOrDefault(p => p.Name == "ButtonPrimaryIconColor")?.Value ?? "#FFFFFF";
				advancedThemingObject.ButtonSecondaryIconColor = settingGroupValues.FirstOrDefault(p => p.Name == "ButtonSecondaryIconColor")?.Value ?? "#151c62";
				advancedThemingObject.TaskpaneSecureMailControlColor = settingGroupValues.FirstOrDefault(p => p.Name == "TaskpaneSecureMailControlColor")?.Value ?? "#FFFFFF";
				advancedThemingObject.DialogFooterBackgroundColor = settingGroupValues.FirstOrDefault(p => p.Name == "DialogFooterBackgroundColor")?.Value ?? "#cfd2f1";
				advancedThemingObject.DialogFooterFontColor = settingGroupValues.FirstOrDefault(p => p.Name == "DialogFooterFontColor")?.Value ?? "#000000";
				advancedThemingObject.DialogFooterHoverColor = settingGroupValues.FirstOrDefault(p => p.Name == "DialogFooterHoverColor")?.Value ?? "#616bd5";
				advancedThemingObject.DialogFooterIconColor = settingGroupValues.FirstOrDefault(p => p.Name == "DialogFooterIconColor")?.Value ?? "#151c62";
				advancedThemingObject.VendorName = settingGroupValues.FirstOrDefault(p => p.Name == "VendorName")?.Value ?? "Valvatec";
			}
		}

		/// <summary>
		/// Writes to the RegistryManager.Instance.Holder singleton and saves it at the end. The
		/// initialStatus argument decides whether the user-facing preferences near the end are
		/// overwritten.
		/// </summary>
		public static void SetFromServerAppSettings(this RegistryEngine<AddinSettings> registryManager, AddinStatus initialStatus, List<SettingGroupValue> settingGroupValues)
		{
			// Traces the whole serialized list, HTML snippets and paths included, before any
			// parsing, so the raw input is in the trace even if a later parse throws.
			Trace.WriteLine($"ServerAppExtension server result: {JsonConvert.SerializeObject(settingGroupValues)}");
			// The HTML snippets are taken from the server only for licence levels other than Premium
			// and Professional.
			if (LicenseManager.Instance.Level != Level.Premium && LicenseManager.Instance.Level != Level.Professional)
			{
				// A missing key stores null here, replacing any snippet held before.
				RegistryManager.Instance.Holder.HtmlSnippetPublicShare = settingGroupValues.FirstOrDefault(p => p.Name == "sharefolderhtml")?.Value;
				RegistryManager.Instance.Holder.HtmlSnippetUploadFiles = settingGroupValues.FirstOrDefault(p => p.Name == "sharefilehtml")?.Value;
				RegistryManager.Instance.Holder.HtmlSnippetPassword = settingGroupValues.FirstOrDefault(p => p.Name == "htmlsnippetpassword")?.Value;
			}

			RegistryManager.Instance.Holder.PasswordDialog = (PasswordDialog)Enum.Parse(typeof(PasswordDialog), settingGroupValues.FirstOrDefault(p => p.Name == "passwordcontrolbehavior")?.Value);
			// When the key is absent, the null-conditional skips both Value and RectifyPaths, so
			// the path becomes null. For example, "Shared" becomes "Shared/".
			RegistryManager.Instance.Holder.PathPublicShare = settingGroupValues.FirstOrDefault(p => p.Name == "pathpublicshare")?.Value.RectifyPaths();
			RegistryManager.Instance.Holder.PathUploadFiles = settingGroupValues.FirstOrDefault(p => p.Name == "pathuploadfiles")?.Value.RectifyPaths();

			// Each licence-gated block leaves its holder properties unchanged when the feature is
			// off, so earlier stored values survive.
			if (LicenseManager.Instance.IsInterceptMailEnabled)
			{
				RegistryManager.Instance.Holder.InterceptMode = (InterceptMode)Enum.Parse(typeof(InterceptMode), settingGroupValues.FirstOrDefault(p => p.Name == "attachmentmode")?.Value);
				RegistryManager.Instance.Holder.SendMode = (PasswordSendMode)Enum.Parse(typeof(PasswordSendMode), settingGroupValues.FirstOrDefault(p => p.Name == "sendmode")?.Value);
				// The threshold is whatever integer the server sends. A missing key passes null to
				// int.Parse, which throws, and the exception stops the method before Write.
				RegistryManager.Instance.Holder.Threshold = int.Parse(settingGroupValues.FirstOrDefault(p => p.Name == "attachmentsize")?.Value);
				RegistryManager.Instance.Holder.ExternalMails = settingGroupValues.FirstOrDefault(p => p.Name == "attachmentdomainexceptions")?.Value;
				RegistryManager.Instance.Holder.InternalMails = settingGroupValues.FirstOrDefault(p => p.Name == "attachmentdomainexceptionsinternal")?.Value;
				RegistryManager.Instance.Holder.PopupExternalException = bool.Parse(settingGroupValues.FirstOrDefault(p => p.Name == "attachmentdomainexceptionsexternalpopup")?.Value);
			}

			if (LicenseManager.Instance.IsGuestAccountEnabled)
			{
				RegistryManager.Instance.Holder.GuestAccountsEnabled = bool.Parse(settingGroupValues.FirstOrDefault(p => p.Name == "guestaccountsenabled")?.Value);
				RegistryManager.Instance.Holder.GuestAccountsEnforced = bool.Parse(settingGroupValues.FirstOrDefault(p => p.Name == "guestaccountsenforced")?.Value);
			}

			if (LicenseManager.Instance.IsSecureMailEnabled)
			{
				RegistryManager.Instance.Holder.SecureMailEnabled = bool.Parse(settingGroupValues.FirstOrDefault(p => p.Name == "securemail")?.Value);
				RegistryManager.Instance.Holder.SecureMailEnforced = bool.Parse(settingGroupValues.FirstOrDefault(p => p.Name == "securemailenforced")?.Value);
				RegistryManager.Instance.Holder.HtmlSnippetSecureMail = settingGroupValues.FirstOrDefault(p => p.Name == "securemailhtml")?.Value;
				RegistryManager.Instance.Holder.PathSecureMail = settingGroupValues.FirstOrDefault(p => p.Name == "pathsecuremailbox")?.Value.RectifyPaths();
			}

			// These parses run for every licence level. A missing or malformed value throws out of
			// the method, and nothing reaches Write.
			RegistryManager.Instance.Holder.DisableSettings = bool.Parse(settingGroupValues.FirstOrDefault(p => p.Name == "disablesettings")?.Value);
			RegistryManager.Instance.Holder.PasswordDialog = (PasswordDialog)Enum.Parse(typeof(PasswordDialog), settingGroupValues.FirstOrDefault(p => p.Name == "passwordcontrolbehavior")?.Value);
			RegistryManager.Instance.Holder.DateAddition = bool.Parse(settingGroupValues.FirstOrDefault(p => p.Name == "dateaddition")?.Value);

			// The talk pair is the only group guarded here. If either value is missing or not a
			// boolean, both settings fall back together, even when the first one parsed.
			try
			{
				RegistryManager.Instance.Holder.GenerateTalkPassword = bool.Parse(settingGroupValues.FirstOrDefault(p => p.Name == "generatetalkpassword")?.Value);
				RegistryManager.Instance.Holder.TalkEnabled = bool.Parse(settingGroupValues.FirstOrDefault(p => p.Name == "talkenabled")?.Value);
			}
			catch (Exception)
			{
				RegistryManager.Instance.Holder.GenerateTalkPassword = false;
				// On failure, talk stays enabled while password generation is turned off.
				RegistryManager.Instance.Holder.TalkEnabled = true;
			}

			// Language, insert-at-cursor and debug mode are taken from the server only when the
			// add-in did not start logged in. A logged-in start keeps the values already in the
			// holder.
			if (initialStatus != AddinStatus.LoggedIn)
			{
				RegistryManager.Instance.Holder.DefaultLanguage = settingGroupValues.FirstOrDefault(x => x.Name == "setlanguage")?.Value;
				RegistryManager.Instance.Holder.InsertAtCursorEnabled = bool.Parse(settingGroupValues.FirstOrDefault(p => p.Name == "insertatcursor")?.Value);
				RegistryManager.Instance.Holder.DebuggingEnabled = bool.Parse(settingGroupValues.FirstOrDefault(p => p.Name == "debugmode")?.Value);
			}

			// Persists the holder only after every assignment has succeeded. An exception anywhere
			// above skips this call, although holder properties already set in memory keep their
			// new values.
			RegistryManager.Instance.Write();
		}

		/// <summary>
		/// Appends "/" only when the string does not already end with one, so repeated calls are
		/// idempotent: "a/b" becomes "a/b/", and "a/b/" is returned unchanged.
		/// </summary>
		public static string RectifyPaths(this string path)
		{
			if (!path.EndsWith("/"))
			{
				path += "/";
			}
			return path;
		}
	}
}
