/*
 * Keeps a static registry of form descriptors, each holding a size, a localized title, an internal
 * name and a view control. Init fills the registry, and InitControl later looks an entry up by
 * name and swaps its view for a freshly built control. The control's type is found by reflection
 * from the internal name. Entries flagged to use a NextObject get their constructor fed either the
 * caller's instance or a new one bound to the mail item open in the active Outlook inspector. Init
 * must run first: until then the list is empty and every lookup returns null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Newtonsoft.Json;
using Zenvelia.Data;
using Zenvelia.Data.Logging;

namespace Zenvelia.Forms
{
    public class Wrapper
    {
        /// <summary>
        /// Init replaces this list with a new one instead of clearing it, so a list reference taken
        /// before Init is not updated.
        /// </summary>
        public static List<Wrapper> WrapperList = new List<Wrapper>();

        public Wrapper()
        {
        }

        /// <summary>
        /// Wrapper class for controls
        /// </summary>
        /// <param name="w">width</param>
        /// <param name="h">height</param>
        /// <param name="t">title</param>
        /// <param name="i">internal name (ShareFolder etc.)</param>
        /// <param name="uo">uses NextObject instance</param>
        /// <param name="uc">UserControl object containing the view</param>
        public Wrapper(int w, int h, string t, string i, bool uo, UserControl uc)
        {
            Width = w;
            Height = h;

            Title = t;
            InternalName = i;
            UsesObject = uo;

            UCview = uc;
        }

        public int Width { get; set; }
        public int Height { get; set; }

        public string Title { get; set; }
        public string InternalName { get; set; }
        /// <summary>
        /// Picks which constructor InitControl invokes by reflection: one taking a single
        /// NextObject, or the parameterless one.
        /// </summary>
        private bool UsesObject { get; set; }
        public UserControl UCview { get; set; }

        /// <summary>
        /// Returns null for a null or empty name or an unregistered one. Otherwise it returns the
        /// shared registry entry itself, with UCview replaced, so every caller asking for the same
        /// name gets the same Wrapper and the earlier view is dropped.
        /// </summary>
        public static Wrapper InitControl(string name = null, NextObject no = null)
        {
            Logger.TraceLine($"Wrapper name {name}");

            if (!string.IsNullOrEmpty(name))
            {
                Logger.TraceLine($"Find wrapper {name}");

                Logger.TraceLine(
                    $"Registered wrappers: {string.Join(",", WrapperList)}");
                // The comparison is exact and case-sensitive, and the first match wins;
                // "SetShareNameControl" never matches the entry "SetShareNameControl2".
                var w = WrapperList?.FirstOrDefault(x => x.InternalName == name);
                if (w == null)
                {
                    Logger.TraceLine("Wrapper is null");
                    return null;
                }
                // InternalName must equal a class name in the Zenvelia.Forms namespace; GetType
                // throws on no match (throwOnError true) and ignores case.
                var t = System.Type.GetType($"Zenvelia.Forms.{w.InternalName}", true, true);
                if (w.UsesObject)
                {
                    // A NextObject passed in by the caller is handed on unchanged; only a missing
                    // one is built here.
                    if (no == null)
                    {
                        Logger.TraceLine("Creatinging object");
                        no = new NextObject();
                        Logger.TraceLine("Finding inspector");
                        var i = Globals.ThisAddIn.Application.ActiveInspector();
                        if (i != null && i.CurrentItem != null)
                        {
                            object c = i.CurrentItem;
                            Logger.TraceLine($"Logger is inspector current item null? {c == null}");
                            // When the open item is not a MailItem, or no inspector is open,
                            // CurrentMail stays unset, but the control is still created with that
                            // NextObject.
                            if (c is Microsoft.Office.Interop.Outlook.MailItem)
                            {
                                var m = c as Microsoft.Office.Interop.Outlook.MailItem;
                                no.CurrentMail = m;
                            }
                        }
                        else
                        {
                            Logger.TraceLine("Inspector is null!");
                        }
                    }

                    Logger.TraceLine("Create instance");
                    // The object cast makes the NextObject one element of the argument array, so
                    // the target type needs a public constructor taking exactly that single
                    // argument.
                    w.UCview = (UserControl)System.Activator.CreateInstance(t, (object)no);

                }
                else
                {
                    // Needs a public parameterless constructor on the resolved type, or
                    // CreateInstance throws.
                    w.UCview = (UserControl)System.Activator.CreateInstance(t);
                }
                return w;
            }

            Logger.TraceLine("Wrapper is null");
            return null;
        }

        /// <summary>
        /// The first six entries are always registered. The seven object-bound entries are added
        /// only when a NextObject is supplied, and they all share that one instance.
        /// </summary>
        public static void Init(NextObject no = null)
        {
            var wrappers = new List<Wrapper>();
            {
                wrappers.Add(new Wrapper(450, 100, Language.Translations.titleSettings, "Settings", false,
                    new Settings()));
                wrappers.Add(new Wrapper(300, 150, Language.Translations.titleSetup, "Setup", false,
                    new Setup()));
                wrappers.Add(new Wrapper(500, 700, Language.Translations.titleAdvanced, "SettingsAdvanced", false,
                    new SettingsAdvanced()));

                wrappers.Add(new Wrapper(700, 700, Language.Translations.titleActivity, "ActivityControl", false
                    , new ActivityControl()));

                wrappers.Add(new Wrapper(0, 0, Language.Translations.titleAuthenticate, "AuthenticateControl", false,
                    new AuthenticateControl()));
                wrappers.Add(new Wrapper(300, 180, Language.Translations.titleAuthenticate, "ManualAuthenticateControl", false,
                    new ManualAuthenticateControl()));
            }

            // Assigned before the conditional block, so the object-bound entries land in this same
            // list; a later Init call discards all earlier entries.
            WrapperList = wrappers;

            if (no != null)
            {
                WrapperList.Add(new Wrapper(350, 200, Language.Translations.titleSF, "ShareFolder", true, new ShareFolder(no)));
                WrapperList.Add(new Wrapper(400, 380, Language.Translations.titleFU, "FileUpload", true, new FileUpload(no)));
                WrapperList.Add(new Wrapper(350, 200, Language.Translations.titlePassword, "Password", true,
                    new Password(no)));

                WrapperList.Add(new Wrapper(350, 220, Language.Translations.titleExpDate, "ExpirationDate", true,
                    new ExpirationDate(no)));
                WrapperList.Add(new Wrapper(350, 170, Language.Translations.titleSetShareName, "SetShareNameControl", true,
                    new SetShareNameControl(no)));
                // Shares its title with the entry above but has its own InternalName, which is the
                // lookup key, so each resolves to its own type.
                WrapperList.Add(new Wrapper(350, 170, Language.Translations.titleSetShareName, "SetShareNameControl2", true,
                    new SetShareNameControl2(no)));
                WrapperList.Add(new Wrapper(350, 130, "Password control", "ShowPassword", true,
                    new ShowPassword(no)));
            }
        }
    }
}
