// Stand-in for Outlook's object model (Microsoft.Office.Interop.Outlook): plain classes holding
// their state in memory, with only the members the add-ins call. Not Outlook.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>
    /// As in Outlook, every Application reaches the one running instance.
    /// </summary>
    public class Application : _Application
    {
        internal static readonly Instance Running = new Instance();

        public string Version => Running.Version;

        public NameSpace Session => Running.Session;

        public Inspectors Inspectors => Running.Inspectors;

        public event ApplicationEvents_11_ItemSendEventHandler ItemSend
        {
            add { Running.ItemSend += value; }
            remove { Running.ItemSend -= value; }
        }

        public NameSpace GetNamespace(string Type)
        {
            return Running.Session;
        }

        /// <summary>
        /// Any type other than appointment or contact group gives a MailItem here, unlike Outlook,
        /// which creates the requested kind of item.
        /// </summary>
        public object CreateItem(OlItemType ItemType)
        {
            if (ItemType == OlItemType.olAppointmentItem)
                return new AppointmentItem();
            if (ItemType == OlItemType.olDistributionListItem)
                return new DistListItem();
            return new MailItem();
        }

        public Inspector ActiveInspector()
        {
            return Running.Inspectors.Active;
        }

        public Explorer ActiveExplorer()
        {
            return Running.Explorer;
        }

        /// <summary>
        /// An add-in's event handler that throws doesn't stop Outlook: the error is logged and
        /// what the handler set before it stands.
        /// </summary>
        internal static void Guard(System.Action handler)
        {
            try
            {
                handler();
            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("Add-in event handler failed: " + ex);
            }
        }

        internal class Instance
        {
            /// <summary>
            /// This is a fixed value in this stub, unlike Outlook, which reports the version of the
            /// installed build.
            /// </summary>
            public readonly string Version = "16.0.0.0";
            public readonly NameSpace Session = new NameSpace();
            public readonly Inspectors Inspectors = new Inspectors();
            public readonly Explorer Explorer = new Explorer();
            public ApplicationEvents_11_ItemSendEventHandler ItemSend;
        }
    }

    /// <summary>
    /// Holds Application.Application, which a class can't declare on itself.
    /// </summary>
    public abstract class _Application
    {
        public Application Application => (Application)this;
    }

    /// <summary>
    /// The profile: one account made from the machine's user name, its store and the Sent Items folder.
    /// </summary>
    public class NameSpace
    {
        private readonly MAPIFolder sentMail = new MAPIFolder("Sent Items");
        private readonly List<DistListItem> contactGroups = new List<DistListItem>();

        internal NameSpace()
        {
            var name = Environment.UserName;
            var address = name.Replace(' ', '.').ToLowerInvariant() + "@localhost";
            CurrentUser = new Recipient(name + " <" + address + ">", 0);
            Accounts = new Accounts(new Account(address, CurrentUser));
            Stores = new Stores(new Store(address));
        }

        public Recipient CurrentUser { get; }

        public Accounts Accounts { get; }

        public Stores Stores { get; }

        public Recipient CreateRecipient(string RecipientName)
        {
            return new Recipient(RecipientName, (int)OlMailRecipientType.olTo);
        }

        internal void Save(DistListItem group)
        {
            if (!contactGroups.Contains(group))
                contactGroups.Add(group);
        }

        internal DistListItem ContactGroup(string name)
        {
            return contactGroups.LastOrDefault(x => string.Equals(x.DLName, name, StringComparison.OrdinalIgnoreCase));
        }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            // Only Sent Items exists here, and every other default folder throws, unlike Outlook,
            // which also returns the Inbox, Drafts, Calendar and the other default folders.
            if (FolderType != OlDefaultFolders.olFolderSentMail)
                throw new COMException("The folder " + FolderType + " does not exist.");
            return sentMail;
        }
    }

    public class Accounts
    {
        private readonly List<Account> accounts;

        internal Accounts(params Account[] accounts)
        {
            this.accounts = accounts.ToList();
        }

        public int Count => accounts.Count;

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException here, unlike Outlook, which
        /// raises a COMException.
        /// </summary>
        public Account this[int Index] => accounts[Index - 1];
    }

    public class Account
    {
        internal Account(string smtpAddress, Recipient currentUser)
        {
            DisplayName = smtpAddress;
            SmtpAddress = smtpAddress;
            CurrentUser = currentUser;
        }

        public string DisplayName { get; }

        public string SmtpAddress { get; }

        public Recipient CurrentUser { get; }
    }

    public class Stores
    {
        private readonly List<Store> stores;

        internal Stores(params Store[] stores)
        {
            this.stores = stores.ToList();
        }

        public int Count => stores.Count;

        public Store this[int Index] => stores[Index - 1];
    }

    /// <summary>
    /// A local data file, not an Exchange mailbox.
    /// </summary>
    public class Store
    {
        internal Store(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; }

        /// <summary>
        /// Outlook takes it from the profile's account; here the host may set it.
        /// </summary>
        public OlExchangeStoreType ExchangeStoreType { get; set; } = OlExchangeStoreType.olNotExchange;

        public PropertyAccessor PropertyAccessor { get; } = new PropertyAccessor();
    }

    public class MAPIFolder
    {
        private readonly List<object> items = new List<object>();

        internal MAPIFolder(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public UserDefinedProperties UserDefinedProperties { get; } = new UserDefinedProperties();

        /// <summary>
        /// As in Outlook, each call gives a new Items object with its own Find position.
        /// </summary>
        public Items Items => new Items(this, items.ToList());

        internal void Add(object item)
        {
            items.Add(item);
        }
    }

    public class UserDefinedProperties
    {
        private readonly List<UserDefinedProperty> properties = new List<UserDefinedProperty>();

        /// <summary>
        /// Type, DisplayFormat and Formula are ignored here, unlike Outlook, which defines the
        /// folder field with the given type.
        /// </summary>
        public UserDefinedProperty Add(string Name, OlUserPropertyType Type, object DisplayFormat = null, object Formula = null)
        {
            var property = properties.FirstOrDefault(x => string.Equals(x.Name, Name, StringComparison.OrdinalIgnoreCase));
            if (property == null)
                properties.Add(property = new UserDefinedProperty(Name));
            return property;
        }

        internal bool Contains(string name)
        {
            return properties.Any(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class UserDefinedProperty
    {
        internal UserDefinedProperty(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    /// <summary>
    /// Find takes one condition on a property the folder defines, as "[name] op 'value'".
    /// </summary>
    public class Items
    {
        private readonly MAPIFolder folder;
        private readonly List<object> items;
        private Func<object, bool> filter;
        private int next;

        internal Items(MAPIFolder folder, List<object> items)
        {
            this.folder = folder;
            this.items = items;
        }

        public int Count => items.Count;

        public object this[int Index] => items[Index - 1];

        public object Find(string Filter)
        {
            // Only a single condition on a user-defined field is accepted, and it is compared as
            // ordinal text. Outlook's Find also takes built-in properties such as [Subject], and
            // conditions joined with And or Or, all of which throw here.
            var match = Regex.Match(Filter, @"^\s*\[(?<name>[^\]]+)\]\s*(?<op><>|>=|<=|=|>|<)\s*'(?<value>(?:[^']|'')*)'\s*$");
            var name = match.Groups["name"].Value;
            if (!match.Success || !folder.UserDefinedProperties.Contains(name))
                throw new COMException("Cannot parse condition. Error at \"" + Filter + "\".");
            var op = match.Groups["op"].Value;
            var value = match.Groups["value"].Value.Replace("''", "'");
            filter = item =>
            {
                var property = ((item as MailItem)?.UserProperties ?? (item as AppointmentItem)?.UserProperties)?.Find(name);
                if (property == null)
                    return false;
                var order = string.CompareOrdinal(Convert.ToString((object)property.Value), value);
                return op == "=" ? order == 0 : op == "<>" ? order != 0 : op == ">" ? order > 0
                    : op == "<" ? order < 0 : op == ">=" ? order >= 0 : order <= 0;
            };
            next = 0;
            return FindNext();
        }

        public object FindNext()
        {
            while (filter != null && next < items.Count)
            {
                var item = items[next++];
                if (filter(item))
                    return item;
            }
            return null;
        }
    }

    public class Inspectors
    {
        private readonly List<Inspector> open = new List<Inspector>();

        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        internal Inspector Active => open.LastOrDefault();

        internal void Show(Inspector inspector)
        {
            var isNew = !open.Remove(inspector);
            open.Add(inspector);
            if (isNew)
                Application.Guard(() => NewInspector?.Invoke(inspector));
            inspector.Activated();
        }

        internal void Closed(Inspector inspector)
        {
            open.Remove(inspector);
        }
    }

    /// <summary>
    /// The window of one item. Its editor is always Word.
    /// </summary>
    public class Inspector : InspectorEvents_10_Event
    {
        private readonly ItemState item;
        private Word.Document editor;
        private InspectorEvents_10_ActivateEventHandler activate;
        private InspectorEvents_10_CloseEventHandler close;

        internal Inspector(ItemState item)
        {
            this.item = item;
        }

        public object CurrentItem => item.Item;

        public Word.Document WordEditor => editor ?? (editor = new Word.Document(item));

        public bool IsWordMail()
        {
            return true;
        }

        /// <summary>
        /// olPromptForSave has no one to ask here and discards, as olDiscard does.
        /// </summary>
        public void Close(OlInspectorClose SaveMode)
        {
            if (SaveMode == OlInspectorClose.olSave)
                item.Save();
            close?.Invoke();
            Application.Running.Inspectors.Closed(this);
            item.Inspector = null;
        }

        internal void Activated()
        {
            activate?.Invoke();
        }

        event InspectorEvents_10_ActivateEventHandler InspectorEvents_10_Event.Activate
        {
            add { activate += value; }
            remove { activate -= value; }
        }

        event InspectorEvents_10_CloseEventHandler InspectorEvents_10_Event.Close
        {
            add { close += value; }
            remove { close -= value; }
        }
    }

    public class Explorer
    {
        private object inlineResponse;

        public event ExplorerEvents_10_InlineResponseEventHandler InlineResponse;

        /// <summary>
        /// The reply being written in the reading pane, null when there is none. Outlook sets it when
        /// the user starts an inline reply; here the host sets it, which raises InlineResponse. Sending
        /// the item clears it.
        /// </summary>
        public object ActiveInlineResponse
        {
            get { return inlineResponse; }
            set
            {
                inlineResponse = value;
                if (value != null)
                    InlineResponse?.Invoke(value);
            }
        }
    }

    public interface _MailItem
    {
        string Subject { get; set; }
        string To { get; set; }
        string CC { get; set; }
        string EntryID { get; }
        DateTime CreationTime { get; }
        UserProperties UserProperties { get; }
        void Display(object Modal = null);
        void Send();
    }

    /// <summary>
    /// A mail in HTML format, Outlook's default, kept in memory. Sending moves it to Sent Items.
    /// </summary>
    public class MailItem : _MailItem, ItemEvents_10_Event
    {
        private readonly ItemState state;

        internal MailItem()
        {
            state = new ItemState(this, true);
        }

        public string Subject { get { return state.Subject; } set { state.Subject = value; } }

        public string To { get { return state.Recipients.Names(OlMailRecipientType.olTo); } set { state.Recipients.Set(OlMailRecipientType.olTo, value); } }

        public string CC { get { return state.Recipients.Names(OlMailRecipientType.olCC); } set { state.Recipients.Set(OlMailRecipientType.olCC, value); } }

        public string BCC { get { return state.Recipients.Names(OlMailRecipientType.olBCC); } set { state.Recipients.Set(OlMailRecipientType.olBCC, value); } }

        public string SentOnBehalfOfName { get; set; } = "";

        public Account SendUsingAccount { get { return state.SendUsingAccount; } set { state.SendUsingAccount = value; } }

        public Recipients Recipients => state.Recipients;

        public Attachments Attachments => state.Attachments;

        public UserProperties UserProperties => state.UserProperties;

        public NameSpace Session => Application.Running.Session;

        public Inspector GetInspector => state.GetInspector();

        /// <summary>
        /// The format is fixed and read-only here, unlike Outlook, where BodyFormat can be set to
        /// plain text or rich text.
        /// </summary>
        public OlBodyFormat BodyFormat => OlBodyFormat.olFormatHTML;

        public string HTMLBody { get { return state.Body; } set { state.Body = value ?? ""; } }

        /// <summary>
        /// Body is read-only in this stub and derived from HTMLBody, unlike Outlook, where setting
        /// Body replaces the body text.
        /// </summary>
        public string Body => ItemState.Text(state.Body);

        /// <summary>
        /// The RTF is rebuilt from the plain text, so HTML formatting is lost, and the property is
        /// read-only here, unlike Outlook, where RTFBody can be set.
        /// </summary>
        public byte[] RTFBody => ItemState.Rtf(Body);

        public string EntryID => state.EntryID;

        public DateTime CreationTime => state.CreationTime;

        /// <summary>
        /// Outlook's "none" date until the mail is sent.
        /// </summary>
        public DateTime SentOn { get; private set; } = new DateTime(4501, 1, 1);

        public void Save()
        {
            state.Save();
        }

        public void Display(object Modal = null)
        {
            state.Display();
        }

        public void Send()
        {
            if (!state.Send())
                return;
            SentOn = DateTime.Now;
            state.Save();
            Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail).Add(this);
        }

        event ItemEvents_10_SendEventHandler ItemEvents_10_Event.Send
        {
            add { state.SendHandlers += value; }
            remove { state.SendHandlers -= value; }
        }
    }

    /// <summary>
    /// An appointment with a plain text body; sending it sends the invitation to its recipients.
    /// </summary>
    public class AppointmentItem : ItemEvents_10_Event
    {
        private readonly ItemState state;

        internal AppointmentItem()
        {
            state = new ItemState(this, false);
            var now = DateTime.Now;
            Start = now.Date.AddMinutes(Math.Ceiling(now.TimeOfDay.TotalMinutes / 30) * 30);
        }

        public string Subject { get { return state.Subject; } set { state.Subject = value; } }

        /// <summary>
        /// Start is read-only here and always set to the next half hour (for example, 10:07 becomes
        /// 10:30), unlike Outlook, where Start can be set.
        /// </summary>
        public DateTime Start { get; }

        /// <summary>
        /// The account is read-only on appointments here, unlike Outlook, where SendUsingAccount
        /// can be set.
        /// </summary>
        public Account SendUsingAccount => state.SendUsingAccount;

        public Recipients Recipients => state.Recipients;

        public Attachments Attachments => state.Attachments;

        public UserProperties UserProperties => state.UserProperties;

        public Inspector GetInspector => state.GetInspector();

        public string Body { get { return state.Body; } set { state.Body = value ?? ""; } }

        public byte[] RTFBody => ItemState.Rtf(state.Body);

        public void Save()
        {
            state.Save();
        }

        public void Display(object Modal = null)
        {
            state.Display();
        }

        public void Send()
        {
            state.Send();
        }

        event ItemEvents_10_SendEventHandler ItemEvents_10_Event.Send
        {
            add { state.SendHandlers += value; }
            remove { state.SendHandlers -= value; }
        }
    }

    /// <summary>
    /// What mail and appointment items share: their state, their window and what Outlook does on
    /// send.
    /// </summary>
    internal class ItemState
    {
        public readonly object Item;
        public readonly bool Html;
        public readonly Recipients Recipients = new Recipients();
        public readonly Attachments Attachments = new Attachments();
        public readonly UserProperties UserProperties = new UserProperties();
        public readonly DateTime CreationTime = DateTime.Now;
        public string Subject = "";
        public string Body = "";
        public string EntryID;
        public Account SendUsingAccount;
        public Inspector Inspector;
        public ItemEvents_10_SendEventHandler SendHandlers;

        public ItemState(object item, bool html)
        {
            Item = item;
            Html = html;
        }

        public Inspector GetInspector()
        {
            return Inspector ?? (Inspector = new Inspector(this));
        }

        public void Save()
        {
            if (EntryID == null)
                EntryID = Guid.NewGuid().ToString("N").ToUpperInvariant();
        }

        public void Display()
        {
            Application.Running.Inspectors.Show(GetInspector());
        }

        /// <summary>
        /// Checks the names, raises the item's Send and then Application.ItemSend, each able to
        /// cancel; when not cancelled closes the item's window and returns true.
        /// </summary>
        public bool Send()
        {
            if (Item is MailItem && Recipients.Count == 0)
                throw new COMException("There must be at least one name or contact group in the To, Cc, or Bcc box.");
            if (!Recipients.ResolveAll())
                throw new COMException("Outlook does not recognize one or more names.");
            var cancel = false;
            foreach (ItemEvents_10_SendEventHandler handler in SendHandlers?.GetInvocationList() ?? new Delegate[0])
                Application.Guard(() => handler(ref cancel));
            if (!cancel)
                foreach (ApplicationEvents_11_ItemSendEventHandler handler in Application.Running.ItemSend?.GetInvocationList() ?? new Delegate[0])
                    Application.Guard(() => handler(Item, ref cancel));
            if (cancel)
                return false;
            Inspector?.Close(OlInspectorClose.olDiscard);
            if (Application.Running.Explorer.ActiveInlineResponse == Item)
                Application.Running.Explorer.ActiveInlineResponse = null;
            return true;
        }

        /// <summary>
        /// The text of an HTML body, as Outlook gives it in Body.
        /// </summary>
        public static string Text(string html)
        {
            var text = Regex.Replace(html, @"<(head|style|script)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<br\s*/?>|</(p|div|li|tr|h[1-6])\s*>", "\r\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, "<[^>]*>", "");
            return WebUtility.HtmlDecode(text).Trim();
        }

        public static byte[] Rtf(string text)
        {
            var rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Calibri;}}\f0 ");
            foreach (var c in text.Replace("\r\n", "\n"))
            {
                if (c == '\\' || c == '{' || c == '}')
                    rtf.Append('\\').Append(c);
                else if (c == '\n')
                    rtf.Append(@"\par ");
                else if (c > 127)
                    rtf.Append(@"\u").Append((short)c).Append('?');
                else
                    rtf.Append(c);
            }
            return Encoding.ASCII.GetBytes(rtf.Append('}').ToString());
        }
    }

    public class Recipients : IEnumerable
    {
        private readonly List<Recipient> recipients = new List<Recipient>();

        public int Count => recipients.Count;

        public Recipient this[int Index] => recipients[Index - 1];

        public Recipient Add(string Name)
        {
            var recipient = new Recipient(Name, (int)OlMailRecipientType.olTo);
            recipients.Add(recipient);
            return recipient;
        }

        public bool ResolveAll()
        {
            return recipients.Count(x => !x.Resolve()) == 0;
        }

        public IEnumerator GetEnumerator()
        {
            return recipients.GetEnumerator();
        }

        internal string Names(OlMailRecipientType type)
        {
            return string.Join("; ", recipients.Where(x => x.Type == (int)type).Select(x => x.Name));
        }

        internal void Set(OlMailRecipientType type, string names)
        {
            recipients.RemoveAll(x => x.Type == (int)type);
            foreach (var name in (names ?? "").Split(';').Select(x => x.Trim()).Where(x => x.Length > 0))
                Add(name).Type = (int)type;
        }
    }

    /// <summary>
    /// A name as typed. One that reads as a mail address gets a one-off SMTP address entry, and the
    /// name of a saved contact group that group's entry; those resolve, any other name does not.
    /// </summary>
    public class Recipient
    {
        internal Recipient(string name, int type)
        {
            Type = type;
            try
            {
                var address = new MailAddress(name.Trim());
                Address = address.Address;
                Name = address.DisplayName.Length > 0 ? address.DisplayName : address.Address;
                AddressEntry = new AddressEntry(Name, Address);
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException)
            {
                Address = Name = name;
                var group = Application.Running?.Session.ContactGroup(name.Trim());
                if (group != null)
                    AddressEntry = new AddressEntry(group.DLName, group.Members.Select(x => x.AddressEntry).Where(x => x != null));
            }
            PropertyAccessor = AddressEntry?.PropertyAccessor ?? new PropertyAccessor(Name);
        }

        public string Name { get; }

        public string Address { get; }

        public int Type { get; set; }

        public AddressEntry AddressEntry { get; }

        public PropertyAccessor PropertyAccessor { get; }

        public bool Resolve()
        {
            return AddressEntry != null;
        }
    }

    public class AddressEntry
    {
        internal AddressEntry(string name, string address)
        {
            Name = name;
            Address = address;
            PropertyAccessor = new PropertyAccessor(name, address);
        }

        internal AddressEntry(string name, IEnumerable<AddressEntry> members)
        {
            Name = Address = name;
            Type = "MAPIPDL";
            Members = new AddressEntries(members);
            PropertyAccessor = new PropertyAccessor(name);
        }

        public string Type { get; set; } = "SMTP";

        public string Name { get; }

        public string Address { get; }

        public PropertyAccessor PropertyAccessor { get; }

        /// <summary>
        /// Null for a one-off SMTP entry, which is no distribution list.
        /// </summary>
        public AddressEntries Members { get; }

        /// <summary>
        /// There is no Exchange server, so no entry is an Exchange user or list.
        /// </summary>
        public ExchangeUser GetExchangeUser()
        {
            return null;
        }

        public ExchangeDistributionList GetExchangeDistributionList()
        {
            return null;
        }
    }

    public class AddressEntries
    {
        private readonly List<AddressEntry> entries;

        internal AddressEntries(IEnumerable<AddressEntry> entries)
        {
            this.entries = entries.ToList();
        }

        public int Count => entries.Count;

        public AddressEntry this[int Index] => entries[Index - 1];
    }

    public class ExchangeUser
    {
        public string Name { get; }

        public string PrimarySmtpAddress { get; }
    }

    public class ExchangeDistributionList
    {
        public string Name { get; }

        public string PrimarySmtpAddress { get; }

        public AddressEntries Members { get; }
    }

    /// <summary>
    /// MAPI properties by their schema name: those of its owner and those set on it.
    /// </summary>
    public class PropertyAccessor
    {
        private const string DisplayName = "http://schemas.microsoft.com/mapi/proptag/0x3001001F";
        private const string SmtpAddress = "http://schemas.microsoft.com/mapi/proptag/0x39FE001F";

        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal PropertyAccessor(string displayName = null, string smtpAddress = null)
        {
            if (displayName != null)
                values[DisplayName] = displayName;
            if (smtpAddress != null)
                values[SmtpAddress] = smtpAddress;
        }

        public object GetProperty(string SchemaName)
        {
            if (values.TryGetValue(SchemaName, out var value))
                return value;
            throw new COMException("The property \"" + SchemaName + "\" is unknown or cannot be found.");
        }

        public void SetProperty(string SchemaName, object Value)
        {
            values[SchemaName] = Value;
        }
    }

    /// <summary>
    /// Attachments by value: Add copies the file's content into the item.
    /// </summary>
    public class Attachments
    {
        private readonly List<Attachment> attachments = new List<Attachment>();

        public int Count => attachments.Count;

        public Attachment this[int Index] => attachments[Index - 1];

        /// <summary>
        /// Source is cast to a string path, so passing an Outlook item as an embedded attachment
        /// throws InvalidCastException here, unlike Outlook, which accepts it. Type and Position
        /// are ignored.
        /// </summary>
        public Attachment Add(object Source, object Type = null, object Position = null, object DisplayName = null)
        {
            var path = (string)Source;
            var attachment = new Attachment(this, File.ReadAllBytes(path), System.IO.Path.GetFileName(path), DisplayName as string);
            attachments.Add(attachment);
            return attachment;
        }

        internal int IndexOf(Attachment attachment)
        {
            return attachments.IndexOf(attachment) + 1;
        }

        internal void Remove(Attachment attachment)
        {
            attachments.Remove(attachment);
        }
    }

    public class Attachment
    {
        private readonly Attachments parent;
        private readonly byte[] content;

        internal Attachment(Attachments parent, byte[] content, string fileName, string displayName)
        {
            this.parent = parent;
            this.content = content;
            FileName = fileName;
            DisplayName = displayName ?? fileName;
        }

        public string FileName { get; }

        public string DisplayName { get; }

        public int Size => content.Length;

        public int Index => parent.IndexOf(this);

        public PropertyAccessor PropertyAccessor { get; } = new PropertyAccessor();

        public void SaveAsFile(string Path)
        {
            File.WriteAllBytes(Path, content);
        }

        public void Delete()
        {
            parent.Remove(this);
        }
    }

    public class UserProperties
    {
        private readonly List<UserProperty> properties = new List<UserProperty>();

        public int Count => properties.Count;

        public UserProperty this[int Index] => properties[Index - 1];

        /// <summary>
        /// Adding a name the item already has gives that property.
        /// </summary>
        public UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields = null, object DisplayFormat = null)
        {
            var property = Find(Name);
            if (property == null)
                properties.Add(property = new UserProperty(Name));
            return property;
        }

        public UserProperty Find(string Name, object Custom = null)
        {
            return properties.FirstOrDefault(x => string.Equals(x.Name, Name, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class UserProperty
    {
        internal UserProperty(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public dynamic Value { get; set; } = "";
    }

    /// <summary>
    /// A contact group; once saved, its name resolves in recipients to its members.
    /// </summary>
    public class DistListItem
    {
        internal readonly List<Recipient> Members = new List<Recipient>();

        internal DistListItem()
        {
        }

        public string DLName { get; set; }

        public void AddMember(Recipient Recipient)
        {
            Members.Add(Recipient);
        }

        public void Save()
        {
            Application.Running.Session.Save(this);
        }
    }

    public interface ItemEvents_10_Event
    {
        event ItemEvents_10_SendEventHandler Send;
    }

    public interface InspectorEvents_10_Event
    {
        event InspectorEvents_10_ActivateEventHandler Activate;
        event InspectorEvents_10_CloseEventHandler Close;
    }

    public delegate void ItemEvents_10_SendEventHandler(ref bool Cancel);

    public delegate void ApplicationEvents_11_ItemSendEventHandler(object Item, ref bool Cancel);

    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);

    public delegate void InspectorEvents_10_ActivateEventHandler();

    public delegate void InspectorEvents_10_CloseEventHandler();

    public delegate void ExplorerEvents_10_InlineResponseEventHandler(object Item);

    public enum OlItemType
    {
        olMailItem = 0,
        olAppointmentItem = 1,
        olDistributionListItem = 7
    }

    public enum OlBodyFormat
    {
        olFormatPlain = 1,
        olFormatHTML = 2,
        olFormatRichText = 3
    }

    public enum OlAttachmentType
    {
        olByValue = 1,
        olEmbeddeditem = 5
    }

    public enum OlUserPropertyType
    {
        olText = 1
    }

    public enum OlDefaultFolders
    {
        olFolderSentMail = 5
    }

    public enum OlExchangeStoreType
    {
        olPrimaryExchangeMailbox = 0,
        olNotExchange = 3,
        olAdditionalExchangeMailbox = 4
    }

    public enum OlMailRecipientType
    {
        olTo = 1,
        olCC = 2,
        olBCC = 3
    }

    public enum OlInspectorClose
    {
        olSave = 0,
        olDiscard = 1,
        olPromptForSave = 2
    }
}
