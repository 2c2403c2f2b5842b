/*
 * Builds an email body from a template string by replacing placeholder tokens with share details.
 * HtmlBodyObject holds the values, and a StringFormat attribute on each property names the tokens
 * it fills; for example, the link fills both {URL} and {0}. HtmlBody.Create either takes the
 * values as arguments and fills only {0} to {3}, or reads them from an HtmlBodyObject by
 * reflection and fills every named token.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Zenvelia.SDK.Support.ContentBody
{
    public class HtmlBodyObject
    {
        [StringFormat("{URL}", "{0}")]
        public string Url { get; set; }
        [StringFormat("{PASSWORD}", "{1}")]
        public string Password { get; set; }
        [StringFormat("{EXPIRATIONDATE}", "{2}")]
        public string ExpirationDate { get; set; }
        [StringFormat("{RECIPIENTS}")]
        public string Recipients { get; set; }
        [StringFormat("{FROM}")]
        public string From { get; set; }
        [StringFormat("{SUBJECT}")]
        public string Subject { get; set; }
        [StringFormat("{FILES}", "{3}")]
        public string Files { get; set; }
        [StringFormat("{CURRENTDATE}")]
        public string CurrentDate { get { return DateTime.Now.ToShortDateString(); } }
        [StringFormat("{CURRENTTIME}")]
        public string CurrentTime { get { return DateTime.Now.ToShortTimeString(); } }

    }        

    public class StringFormat : Attribute
    {
        public object[] Tags;
        public StringFormat(params object[] tags)
        {
            Tags = tags;
        }
    }

    public class HtmlBody
    {
        /// <summary>
        /// The password is percent-unescaped before insertion. Translated placeholder text replaces
        /// an empty password, and also a date that is null or DateTime.MinValue.
        /// </summary>
        public string Create(string template, string url, string password, DateTime? expirationDate, List<string> files = null)
        {

            string password_translation = !string.IsNullOrEmpty(password) ? Uri.UnescapeDataString(password) : Content.HtmlBodyTranslations.nopassword;
            string expiration_translation;
            if(expirationDate != null && expirationDate != DateTime.MinValue)
            {
                expiration_translation = expirationDate.Value.ToShortDateString();
            }
            else
            {
                expiration_translation = Content.HtmlBodyTranslations.nodate;
            }

            string file_translation = "";
            if(files != null)
            {
                // Only file names are kept, so a list holding C:\docs\a.pdf becomes
                // <ul><li>a.pdf</li></ul>, and an empty list gives <ul></ul>.
                file_translation = "<ul>" + string.Join("", files.Select(x => "<li>" + Path.GetFileName(x) + "</li>")) + "</ul>";
            }
            
            return template.Replace("{0}", url).Replace("{1}", password_translation).Replace("{2}", expiration_translation).Replace("{3}", file_translation);
        }

        public string Create(string template, HtmlBodyObject htmlObject)
        {
            foreach (PropertyInfo f in typeof(HtmlBodyObject).GetProperties())
            {
                // Every property must carry a StringFormat attribute, since Tags is read from it
                // without a null check. A null property value passed to Replace removes the token.
                foreach (string tag in f.GetCustomAttribute<StringFormat>().Tags)
                {
                    var value = f.GetValue(htmlObject) as string;
                    template = template.Replace(tag, value);
                }
            }
            Trace.WriteLine("Generated template");
            return template;
        }
    }

}
