/*
 * Reads and writes custom text properties on one Outlook item held either as a raw MailItem or as
 * a wrapper. Which constructor ran decides the path: every method branches on whether _current is
 * null and otherwise uses _currentAlt. Writes on a MailItem save it at once, and Dispose releases
 * only that MailItem.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;
using Zenvelia.SDK.Support;

namespace Zenvelia.SDK.Office.Mail
{
    public partial class StorageItem : IDisposable
    {
        private MailItem _current;

        /// <summary>
        /// Construct and set Mail object for instance
        /// </summary>
        /// <param name="mail"></param>
        public StorageItem(MailItem mail)
        {
            _current = mail;
        }
        /// <summary>
        /// Construct and set Mail object for instance
        /// </summary>
        /// <param name="mail"></param>
        public StorageItem(OutlookWrapperItem mail)
        {
            _currentAlt = mail;
        }

        /// <summary>
        /// Set custom user property
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="value">Value</param>
        public void SetProperty(string key, string value)
        {
            // Through the wrapper the property is added but the item is not saved here; the
            // MailItem path below saves right away.
            if (_current == null)
            {
                try
                {
                    var userProperties = _currentAlt.UserProperties;
                    // false keeps the property off the folder's fields, and 1 is the display
                    // format.
                    var userProperty =
                        userProperties.Add(key, OlUserPropertyType.olText, false, 1);
                    userProperty.Value = value;
                }
                catch
                {
                    // Failures are only traced, so a caller cannot tell that the value was not
                    // written.
                    Trace.WriteLine($"Error writing userpropty {key} {value}");

                }
            }
            else
            {
                try
                {
                    var userProperties = _current.UserProperties;
                    var userProperty =
                        userProperties.Add(key, OlUserPropertyType.olText, false, 1);
                    userProperty.Value = value;
                    _current.Save();
                }
                catch
                {
                    Trace.WriteLine($"Error writing userpropty {key} {value}");

                }
            }
        }

        /// <summary>
        /// Get custom user property
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns></returns>
        public string GetProperty(string key)
        {
            if (_current == null)
            {
                var userProperties = _currentAlt.UserProperties;
                var userProp = userProperties.Find(key, true);
                // A missing property reads as an empty string, the same as an empty value.
                if (userProp == null) return "";

                string _result = userProp.Value;

                // The property object is released once its value has been copied out.
                Marshal.ReleaseComObject(userProp);

                return _result;
            }
            else
            {
                var userProperties = _current.UserProperties;
                var userProp = userProperties.Find(key, true);
                if (userProp == null) return "";

                string _result = userProp.Value;

                Marshal.ReleaseComObject(userProp);

                return _result;
            }
        }

        public void Dispose()
        {
            // Only a MailItem passed to the constructor is released; a wrapper stays with its
            // owner.
            if (_current != null)
            {
                Marshal.ReleaseComObject(_current);
            }
        }
    }
}
