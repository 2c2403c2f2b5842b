/*
 * Plain data holders for one activity-feed entry and its rich subject and message parts. The
 * Activity constructor creates empty SubjectRich and MessageRich objects, so those two are never
 * null on a new instance, while Objects stays null. SubjectRich starts with an empty Elements
 * list, but MessageRich.Element and Objects.Element start null.
 */
using System;
using System.Collections.Generic;

namespace Zenvelia.SDK.Networking.Objects
{
    public class Activity
    {
        public Activity()
        {
            this.MessageRich = new MessageRich();
            this.SubjectRich = new SubjectRich();
        }
        public string ActivityId { get; set; }

        public string App { get; set; }

        public string Type { get; set; }

        public string User { get; set; }

        public string Subject { get; set; }
        public SubjectRich SubjectRich { get; set; }
        
        public string Message { get; set; }
        public MessageRich MessageRich { get; set; }

        public string ObjectType { get; set; }

        public string ObjectId { get; set; }

        public string ObjectName { get; set; }

        public Objects Objects { get; set; }

        public string Link { get; set; }

        public string Icon { get; set; }

        public DateTime Datetime { get; set; }
    }

    public class SubjectRich
    {
        public SubjectRich()
        {
            Elements = new List<SubjectRichElement>();
        }
        public List<SubjectRichElement> Elements { get; set; }
    }

    public class SubjectRichElement
    {
        /// <summary>
        /// Element is typed object and can hold any payload; Type is the value to check before
        /// casting it.
        /// </summary>
        public object Element { get; set; }
        public SubjectRichType Type { get; set; }
    }

    public class MessageRich
    {
        public List<string> Element { get; set; }
    }

    public class Objects
    {
        public List<string> Element { get; set; }
    }
}
