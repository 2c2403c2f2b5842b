/*
 * Classifies one recipient against a single search entry, which is either a full email address or
 * a bare or "@"-prefixed domain. Both sides are lowercased, the whole address is compared when the
 * search is a valid email, and otherwise only the domain after "@" is compared. Mismatches pass
 * true to RecipientObject.
 */
using System;
using System.Net.Mail;
using Zenvelia.SDK.Support.Objects;

namespace Zenvelia.SDK.Office.Recipients
{
    public static class RecipientHelpers
    {
        public static RecipientObject Matches(this RecipientDTO input, string search, Area area)
        {
            // A missing address still returns NotInList, but with false rather than the true used
            // for other mismatches.
            if (String.IsNullOrWhiteSpace(input.Mail))
            {
                return new RecipientObject(input.Name,
                    $"no email address defined for: {input.Name}", Reason.NotInList,
                    area, search, false, input.RecipientType);
            }

            // The lowered address is written back onto input itself.
            input.Mail = input.Mail.ToLower();
            search = search.ToLower();

            if (search.IsValidEmail())
            {
                if (input.Mail != search)
                {
                    return new RecipientObject(input.Name, input.Mail,
                        Reason.NotInList, area, search, true, input.RecipientType);
                }
                else
                {
                    return new RecipientObject(input.Name, input.Mail,
                        Reason.UsernameDomain, area, search, false, input.RecipientType);
                }
            }

            var inputSplit = input.Mail.Split('@');
            // Anything without exactly one "@" cannot yield a domain and is never allowed.
            if (inputSplit.Length != 2)
            {
                //input is not a valid email address
                return new RecipientObject(input.Name, input.Mail,
                    Reason.NotInList, area, search, true, input.RecipientType);
            }

            string domain = inputSplit[1];
            string compareDomain = search.Contains("@") ? $"@{domain}" : domain;

            if (compareDomain == search)
            {
                return new RecipientObject(input.Name, input.Mail,
                    Reason.Domain, area, search, false, input.RecipientType);
            }
            else
            {
                return new RecipientObject(input.Name, input.Mail,
                    Reason.NotInList, area, search, true, input.RecipientType);
            }
        }

        public static bool IsValidEmail(this string email)
        {
            try
            {
                var addr = new MailAddress(email);
                return addr.Address == email;
            }
            catch
            {
                return false;
            }
        }
    }
}
