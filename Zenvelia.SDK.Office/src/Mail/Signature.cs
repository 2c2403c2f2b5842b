/*
 * Appends the user's Outlook signature to the item's body. FindDefaultSignature reads the registry
 * for the name of the new-mail signature. ReadSignature picks the matching .htm file under the
 * roaming Signatures folder, makes its image folder paths absolute and records every quoted img
 * src into embeddedImages. InsertSignature then attaches each of those files with a new content id
 * and points its src at that id. The list is cleared on each read, so it holds only the images of
 * the last signature read.
 */
using Microsoft.Office.Interop.Outlook;
using Microsoft.Win32;
using Zenvelia.SDK.Support;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Zenvelia.SDK.Office.Mail
{
    public partial class Signature : IDisposable
    {
        /// <summary>
        /// Image paths in the order they appear in the signature, filled by ReadSignature and
        /// consumed in reverse by InsertSignature.
        /// </summary>
        private List<string> embeddedImages;

        /// <summary>
        /// Instance Signature class with specific <see cref="OutlookWrapperItem"/>
        /// </summary>
        /// <param name="cur"></param>
        public Signature(OutlookWrapperItem cur)
        {
            embeddedImages = new List<string>();
            _currentItem = cur;
        }

        private string FindDefaultSignature()
        {
            using var key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Office");
            // Takes subkeys made of digits and punctuation and picks the largest as a number; with
            // '.' swapped for ',' and ',' read as the invariant thousands separator, "16.0" is 160.
            var officeFloat = key.GetSubKeyNames().Where(x => x.All(y => Char.IsNumber(y) || char.IsPunctuation(y))).
                Max(x => Convert.ToDouble(x.Replace('.', ','), CultureInfo.InvariantCulture)).ToString().Replace(',', '.');
            // A whole-number result gets a dot before its last digit, so 160 becomes "16.0", the
            // form of the registry key name.
            officeFloat = officeFloat.Any(x => x == '.') ? officeFloat : officeFloat.Insert(officeFloat.Count() - 1, ".");
            var curFolder = $@"Software\Microsoft\Office\{officeFloat}\Outlook\Profiles\Outlook";

            using var curKey = Registry.CurrentUser.OpenSubKey(curFolder);
            if (curKey != null)
            {
                // Returns at the first profile subkey that holds either signature value; a key
                // with only the reply value yields an empty name.
                foreach (var x in curKey.GetSubKeyNames())
                {
                    using var buf = curKey.OpenSubKey(x);
                    if (buf != null && buf.SubKeyCount > 0)
                    {
                        foreach (var y in buf.GetSubKeyNames())
                        {
                            using var buf2 = buf.OpenSubKey(y);
                            if (buf2.GetValueNames().Any(z => z == "New Signature" || z == "Reply-Forward Signature"))
                            {
                                var name = "";
                                var newsig = buf2.GetValue("New Signature");
                                var replySig = buf2.GetValue("Reply-Forward Signature");
                                // "(none)" means no signature is set for new mail.
                                if (newsig != null && !"(none)".Equals(newsig))
                                {
                                    name = (string)newsig;
                                }

                                return name;
                            }
                        }
                    }
                }
            }
            return "";
        }

        private string ReadSignature()
        {
            string appDataDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string signatureDir = appDataDir + @"\Microsoft\Signatures";
            string odpSignature = string.Empty;
            embeddedImages.Clear();
            var di = new DirectoryInfo(signatureDir);
            if (di.Exists)
            {
                var fi = di.GetFiles("*.htm");
                if (fi.Length > 0)
                {
                    var defaultSignature = FindDefaultSignature();
                    // Defaults to the first .htm file found; a default name, when set, selects the
                    // first file whose path contains it.
                    var file = fi[0].FullName;
                    if (!string.IsNullOrEmpty(defaultSignature) && fi.Any(x => x.FullName.Contains(defaultSignature)))
                    {
                        file = fi.First(x => x.FullName.Contains(defaultSignature)).FullName;
                    }
                    if (File.Exists(file))
                    {
                        odpSignature = File.ReadAllText(file, Encoding.Default);
                        if (!string.IsNullOrEmpty(odpSignature))
                        {
                            var filenaam = Path.GetFileNameWithoutExtension(file);
                            // Relative references such as "Work_files/image001.png" become
                            // "<Signatures folder>/Work_files/image001.png", so the paths later
                            // handed to Attachments.Add point at files on disk.
                            odpSignature = odpSignature.Replace(filenaam + "_files/", signatureDir + "/" + filenaam + "_files/");
                        }
                    }
                }
            }
            //Embedded image to inline conversie.
            if (odpSignature.Contains("img"))
            {
                // Group 1 is the opening quote and \1 requires the same quote to close, so group 2
                // is the bare src value.
                var regex = new Regex(@"<img\s+[^>]*?src=(\""|\')([^\""\']+)\1");
                var matches = regex.Matches(odpSignature);
                foreach (Match match in matches)
                {
                    if (match.Groups.Count > 1)
                    {
                        embeddedImages.Add(match.Groups[2].ToString());
                    }
                }
            }
            return odpSignature;
        }

        /// <summary>
        /// Insert signature
        /// </summary>
        public void InsertSignature()
        {
            try
            {
                string signature = ReadSignature();
                if (!string.IsNullOrWhiteSpace(signature) && signature.Contains("img"))
                {
                    // The images are taken from the last one back, each pass rewriting the src of
                    // the "img" before the one rewritten last.
                    var searchEnd = signature.Length - 1;
                    // Working from the end means each edit only changes text after the positions
                    // still to be found, so the earlier indices stay valid.
                    foreach (var currentattachment in Enumerable.Reverse(embeddedImages))
                    {
                        //Find src attribute of image
                        int imgstart = signature.LastIndexOf("img", searchEnd);
                        searchEnd = imgstart;
                        int srcstart = signature.IndexOf("src", imgstart);
                        // Skips the five characters of src=" to land on the first character of the
                        // value; the value ends at the next double quote.
                        srcstart = srcstart + 5;
                        int srcend = signature.IndexOf("\"", srcstart);
                        //Add attachment
                        string contentid = Guid.NewGuid().ToString();
                        // Adds the image file as a by-value attachment at the end of the body,
                        // then tags the newest attachment (the last index) with the GUID as its
                        // MAPI content id so the cid: reference resolves to it.
                        _currentItem.Attachments.Add(currentattachment, OlAttachmentType.olByValue, _currentItem.Body.Length);
                        _currentItem.Attachments[_currentItem.Attachments.Count].PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x3712001E", contentid);
                        var newsrc = string.Format("cid:{0}", contentid);
                        //Cut out the current src tag
                        signature = signature.Remove(srcstart, srcend - srcstart);
                        //Add new src tag
                        signature = signature.Insert(srcstart, newsrc);
                    }
                }
                // Appended through the wrapper's Body, which for a mail item is its HTMLBody.
                _currentItem.Body += signature;
            }
            catch (System.Exception ex)
            {
                // Any failure is only traced; the signature is then not appended, though
                // attachments added before the failure stay on the item.
                Trace.WriteLine($"Exception in Signature.cs: {ex.Message} + stacktrace: \r\n{ex.StackTrace}");
            }
        }

        public void Dispose()
        {
        }
    }
}
