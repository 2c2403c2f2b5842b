/*
 * Decides whether the recipient results should be intercepted: it returns true when there are no
 * results at all or when any single result is flagged Intercept.
 */
using Microsoft.Office.Interop.Outlook;
using Zenvelia.SDK.Support;
using Zenvelia.SDK.Support.Objects;
using Zenvelia.SDK.UI;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Zenvelia.SDK.Office.Recipients
{
    public class RecipientsIntercept
    {
        private List<RecipientObject> _recipients;

        public RecipientsIntercept(List<RecipientObject> recipients)
        {
            _recipients = recipients;
        }

        public bool Intercept()
        {
            // An empty list counts as intercept, so a mail whose recipients gave no results is
            // still intercepted.
            bool intercept = _recipients.Count == 0 || _recipients.Any(x => x.Intercept);
            Trace.WriteLine($"Recipients, intercept?: {intercept}");
            return intercept;
        }
    }
}
