/*
 * Turns the recipients of an Outlook item into RecipientObject results. It first collects one
 * RecipientDTO per address, then matches each against internal and external domain lists.
 * GatherRecipients walks the COM collection and passes each entry to the SMTP, Exchange user,
 * Exchange group and MAPI list checks, falling back to raw property reads when none of them yields
 * anything. Check stores that list in foundRecipients, then CheckDomains fills recipientResult,
 * internal list first, keeping one result per To value. recipientResult is created only in the
 * constructor, so repeated Check calls on one instance add to earlier results.
 */
using Microsoft.Office.Interop.Outlook;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.Support.Settings;
using Zenvelia.SDK.UI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Zenvelia.SDK.Office.Recipients
{
    public class Recipients : IDisposable
    {
        /// <summary>
        /// COM collection taken from the wrapped item; Dispose releases it, so no method may run
        /// after Dispose.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.Recipients _recipients;
        /// <summary>
        /// Either domain list may be null: CheckDomains then skips that area and IsExchangeGroup
        /// skips that lookup.
        /// </summary>
        private List<string> internalRecipients;
        private List<string> externalRecipients;
        /// <summary>
        /// Replaced on every Check call by a fresh GatherRecipients result.
        /// </summary>
        private List<RecipientDTO> foundRecipients;
        /// <summary>
        /// Holds at most one entry per To value, as enforced in CheckDomains.
        /// </summary>
        private List<RecipientObject> recipientResult;

        public Recipients(OutlookWrapperItem mail, List<string> intRecipients, List<string> extRecipients)
        {
            _recipients = mail.Recipients;
            internalRecipients = intRecipients;
            externalRecipients = extRecipients;
            recipientResult = new List<RecipientObject>();
        }

        /// <summary>
        /// Order matters: recipients must be gathered before the domain checks read
        /// foundRecipients, and internal runs before external so its result claims each To first.
        /// </summary>
        public List<RecipientObject> Check(bool isAppointment = false)
        {
            foundRecipients = GatherRecipients();
            CheckDomains(internalRecipients, Area.Internal);
            CheckDomains(externalRecipients, Area.External);
            if (isAppointment)
            {
                // For appointments the domain results are ignored: every gathered recipient is
                // returned with the same fixed reason, area and flags, keeping only its name, mail
                // and type, and duplicates are not removed.
                return foundRecipients.Select(x => new RecipientObject(x.Name, x.Mail, Reason.NotInList, Area.External, "", true, x.RecipientType)).ToList();
            }

            return recipientResult;
        }

        private void CheckDomains(List<string> checkList, Area area)
        {
            if (checkList is null) { return; }
            // An empty list gets a single empty domain appended so every recipient is still
            // matched once; this changes the caller's list, which stays non-empty afterwards.
            if (checkList.Count == 0)
            {
                checkList.Add("");
            }

            foreach (RecipientDTO element in foundRecipients)
            {
                foreach (string domain in checkList)
                {
                    RecipientObject tempResult = element.Matches(domain.ToLower(), area);
                    if (!recipientResult.Any(x => x.To == tempResult.To))
                    {
                        recipientResult.Add(tempResult);
                    }
                    else if (recipientResult.Any(x => tempResult.To == x.To && x.Intercept) && tempResult.Intercept == false)
                    {
                        RecipientObject existing = recipientResult.First(x => x.To == tempResult.To);
                        existing.Intercept = tempResult.Intercept;
                        existing.Area = tempResult.Area;
                        existing.Reasoning = tempResult.Reasoning;
                        existing.Exception = tempResult.Exception;
                    }
                }
            }
        }

        private List<RecipientDTO> GatherRecipients()
        {
            Trace.WriteLine("extra line");
            List<RecipientDTO> result = new List<RecipientDTO>();
            // Outlook collections are 1-based, so the loop runs from 1 to Count inclusive.
            for (int i = 1; i < _recipients.Count + 1; i++)
            {
                RecipientType recipientType = (RecipientType)_recipients[i].Type;
                // Entries whose type equals RecipientType.Max are skipped here and in the debug
                // scan below.
                if (recipientType != RecipientType.Max)
                {
                    // Each check tests the entry type itself and returns an empty list otherwise.
                    // An EX entry goes through both the user and the group check, so results from
                    // both can be appended.
                    List<RecipientDTO> resultIsSmtp = IsSmtp(_recipients[i], recipientType);
                    List<RecipientDTO> resultExchangeUser = IsExchangeUser(_recipients[i], recipientType);
                    List<RecipientDTO> resultIsExchangeGroup = IsExchangeGroup(_recipients[i], recipientType);
                    List<RecipientDTO> resultIsMapiDistributionList = IsMapiDistributionList(_recipients[i], recipientType);

                    if (resultIsSmtp.Count > 0)
                    {
                        Trace.WriteLine("resultIsSmtp: " + string.Join(", ", resultIsSmtp.Select(x => x.Mail).ToArray()));
                        result.AddRange(resultIsSmtp);
                    }

                    if (resultExchangeUser.Count > 0)
                    {
                        Trace.WriteLine("resultExchangeUser: " + string.Join(", ", resultExchangeUser.Select(x => x.Mail).ToArray()));
                        result.AddRange(resultExchangeUser);
                    }

                    if (resultIsExchangeGroup.Count > 0)
                    {
                        Trace.WriteLine("resultIsExchangeGroup: " + string.Join(", ", resultIsExchangeGroup.Select(x => x.Mail).ToArray()));
                        result.AddRange(resultIsExchangeGroup);
                    }

                    if (resultIsMapiDistributionList.Count > 0)
                    {
                        Trace.WriteLine("resultIsMapiDistributionList: " + string.Join(", ", resultIsMapiDistributionList.Select(x => x.Mail).ToArray()));
                        result.AddRange(resultIsMapiDistributionList);
                    }

                    bool found = resultIsSmtp.Count > 0 || resultExchangeUser.Count > 0 || resultIsExchangeGroup.Count > 0 || resultIsMapiDistributionList.Count > 0;
                    if (!found)
                    {
                        // Reached only when no check produced anything; one DTO is still added so
                        // the recipient is not lost, even if its mail stays null.
                        dynamic displayName = _recipients[i].PropertyAccessor.GetPropertySafe("0x3001001F");
                        Trace.WriteLine($"Recipient - found false 1: {displayName}");
                        dynamic smtpAddress = _recipients[i].PropertyAccessor.GetPropertySafe("0x39FE001F");
                        Trace.WriteLine($"Recipient - found false 2: {smtpAddress}");

                        // Only null triggers the fallback here; an empty string is kept.
                        if (smtpAddress == null)
                        {
                            smtpAddress = (_recipients[i].PropertyAccessor.GetPropertySafe("0x800F101F") as object[])?.Select(x => x.ToString()).FirstOrDefault(x => x.StartsWith("SMTP:"))?.Substring(5);
                            Trace.WriteLine($"Recipient - found false 3: {smtpAddress}");
                        }

                        result.AddRange(new List<RecipientDTO>
                        {
                            new RecipientDTO
                            {
                                Mail = smtpAddress,
                                Name = displayName,
                                RecipientType = recipientType
                            }
                        });
                    }

                    Trace.WriteLine($"Recipient: {_recipients[i].AddressEntry.Type} {_recipients[i].AddressEntry.Address}, found: {found}");
                }
            }

            // Extra trace of every non-Max entry, written only when debugging is enabled in the
            // registry settings.
            if (RegistryManager.Instance.Holder.DebuggingEnabled)
            {
                Trace.WriteLine("Recipients: Quick scan");
                List<string> scan = new List<string>();
                foreach (Recipient recipient in _recipients)
                {
                    if (recipient.Type != (int)RecipientType.Max)
                    {
                        scan.Add("'" + recipient.AddressEntry.Type + "'---" + recipient.AddressEntry.Address);
                    }
                }
                Trace.WriteLine("Recipients found: " + string.Join("|", scan));
            }

            return result;
        }

        /// <summary>
        /// Top-level overload; the AddressEntry overload is also called directly for list members.
        /// </summary>
        private List<RecipientDTO> IsSmtp(Recipient recipient, RecipientType type)
        {
            if (recipient.AddressEntry.Type == "SMTP")
            {
                return IsSmtp(recipient.AddressEntry, type);
            }

            return new List<RecipientDTO>();
        }

        private List<RecipientDTO> IsSmtp(AddressEntry addressEntry, RecipientType type)
        {
            if (addressEntry.Type == "SMTP")
            {
                return new List<RecipientDTO>
                {
                    new RecipientDTO
                    {
                        Mail = addressEntry.Address,
                        Name = addressEntry.Name,
                        RecipientType = type
                    }
                };
            }

            return new List<RecipientDTO>();
        }

        private List<RecipientDTO> IsExchangeUser(Recipient recipient, RecipientType type)
        {
            if (recipient.AddressEntry.Type == "EX")
            {
                return IsExchangeUser(recipient.AddressEntry, type);
            }

            return new List<RecipientDTO>();
        }

        private List<RecipientDTO> IsExchangeUser(AddressEntry addressEntry, RecipientType type)
        {
            if (addressEntry.Type == "EX")
            {
                // Prefers the ExchangeUser's primary SMTP address. Otherwise it tries property
                // reads in turn, moving on while the value is null or whitespace, and finally uses
                // the raw AddressEntry.Address.
                ExchangeUser exchangeUser = addressEntry.GetExchangeUser();
                if (exchangeUser != null)
                {
                    return new List<RecipientDTO>
                    {
                        new RecipientDTO
                        {
                            Mail = exchangeUser.PrimarySmtpAddress,
                            Name = exchangeUser.Name,
                            RecipientType = type
                        }
                    };
                }

                dynamic displayName = addressEntry.PropertyAccessor.GetPropertySafe("0x3001001F");
                dynamic smtpAddress = addressEntry.PropertyAccessor.GetPropertySafe("0x39FE001F");
                Trace.WriteLine($"Recipient: EX 1, {smtpAddress}");

                // Unlike GatherRecipients, whitespace or empty values also trigger the next
                // fallback here.
                if (string.IsNullOrWhiteSpace(smtpAddress))
                {
                    smtpAddress = (addressEntry.PropertyAccessor.GetPropertySafe("0x800F101F") as object[])?.Select(x => x.ToString()).FirstOrDefault(x => x.StartsWith("SMTP:"))?.Substring(5);
                    Trace.WriteLine($"Recipient: EX 2, {smtpAddress}");
                }

                if (string.IsNullOrWhiteSpace(smtpAddress))
                {
                    smtpAddress = addressEntry.PropertyAccessor.GetPropertySafe("0x39FE001F");
                    Trace.WriteLine($"Recipient: EX 3, {smtpAddress}");
                }

                if (string.IsNullOrWhiteSpace(smtpAddress))
                {
                    smtpAddress = addressEntry.Address;
                    Trace.WriteLine($"Recipient: EX 4, {smtpAddress}");
                }

                Trace.WriteLine($"Recipient: EX, {displayName} {smtpAddress}");
                List<RecipientDTO> result = new List<RecipientDTO>
                {
                    new RecipientDTO
                    {
                        Mail = smtpAddress,
                        Name = displayName,
                        RecipientType = type
                    }
                };
                return result;
            }

            return new List<RecipientDTO>();
        }

        private List<RecipientDTO> IsExchangeGroup(Recipient recipient, RecipientType type)
        {
            if (recipient.AddressEntry.Type == "EX")
            {
                List<RecipientDTO> result = new List<RecipientDTO>();
                // The group itself is added first, without a RecipientType, when it has a primary
                // SMTP address.
                ExchangeDistributionList distributionList = recipient.AddressEntry.GetExchangeDistributionList();
                if (distributionList != null)
                {
                    if (!string.IsNullOrEmpty(distributionList.PrimarySmtpAddress))
                    {
                        result.Add(new RecipientDTO
                        {
                            Mail = distributionList.PrimarySmtpAddress,
                            Name = distributionList.Name
                        });

                        // If the group address appears exactly (case-sensitive) in either domain
                        // list, the group is returned alone and its members are not expanded.
                        if (internalRecipients != null && internalRecipients.Contains(distributionList.PrimarySmtpAddress))
                        {
                            return result;
                        }

                        if (externalRecipients != null && externalRecipients.Contains(distributionList.PrimarySmtpAddress))
                        {
                            return result;
                        }
                    }

                    if (distributionList.Members != null)
                    {
                        // Members only go through the SMTP and Exchange user checks, so nested
                        // lists are not expanded further.
                        for (int i = 1; i < distributionList.Members.Count + 1; i++)
                        {
                            result.AddRange(IsSmtp(distributionList.Members[i], type));
                            result.AddRange(IsExchangeUser(distributionList.Members[i], type));
                        }
                    }

                    return result;
                }
            }

            return new List<RecipientDTO>();
        }

        private List<RecipientDTO> IsMapiDistributionList(Recipient recipient, RecipientType type)
        {
            // Only these three entry types are treated as MAPI lists; their members are expanded
            // one level like Exchange group members.
            if (recipient.AddressEntry.Type == "MAPIDIL" || recipient.AddressEntry.Type == "MAPIPDL" || recipient.AddressEntry.Type == "MAPIDL")
            {
                AddressEntries members = recipient.AddressEntry.Members;
                List<RecipientDTO> result = new List<RecipientDTO>();
                for (int i = 1; i < members.Count + 1; i++)
                {
                    result.AddRange(IsSmtp(members[i], type));
                    result.AddRange(IsExchangeUser(members[i], type));
                }

                return result;
            }

            return new List<RecipientDTO>();
        }

        public void Dispose()
        {
            // Releases only the collection reference held in _recipients.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(_recipients);
        }
    }
}
