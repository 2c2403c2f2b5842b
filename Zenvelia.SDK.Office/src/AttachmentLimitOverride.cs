/*
 * For primary and additional Exchange mailboxes only, sets one MAPI property on each store in the
 * session to -1 through its PropertyAccessor and traces the value before and after. Each store is
 * released as it is visited, and the NameSpace is released at the end, so the caller must not use
 * the NameSpace it passed in once Override returns.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;

namespace Zenvelia.SDK.Office
{
    public class AttachmentLimitOverride
    {
        public void Override(NameSpace nameSpace)
        {
            // Outlook collections are 1-based, so x runs from 1 to Count inclusive.
            for (var x = 1; x <= nameSpace.Stores.Count; x++)
            {
                if (nameSpace.Stores[x].ExchangeStoreType == OlExchangeStoreType.olPrimaryExchangeMailbox || nameSpace.Stores[x].ExchangeStoreType == OlExchangeStoreType.olAdditionalExchangeMailbox)
                {
                    try
                    {
                        var val = Convert.ToInt64(nameSpace.Stores[x].PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x666D0003"));
                        nameSpace.Stores[x].PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x666D0003", -1);

                        // This read only feeds the trace, so the log shows whether the write took
                        // effect.
                        var newVal = Convert.ToInt64(nameSpace.Stores[x].PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x666D0003"));
                        Trace.WriteLine($"OutlookAttachmentLimitOverride: Succesfully set property 0x666D0003 original: {val}, new: {newVal}");
                    }
                    catch (Exception ex)
                    {
                        // A failure on one store is logged, and the loop moves on to the next
                        // store.
                        Trace.WriteLine($"OutlookAttachmentLimitOverride: Exception while trying to set: 0x666D0003 {nameSpace.Stores[x].DisplayName} {ex.Message} {ex.InnerException} {ex.StackTrace}");
                    }
                    finally
                    {
                        Marshal.ReleaseComObject(nameSpace.Stores[x]);
                    }
                }
                else
                {
                    Marshal.ReleaseComObject(nameSpace.Stores[x]);
                }
            }

            Marshal.ReleaseComObject(nameSpace);
        }
    }
}
