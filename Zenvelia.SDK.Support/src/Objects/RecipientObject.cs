/*
 * Holds the data for one recipient in mutable properties, filled by a single constructor.
 */
using System;


namespace Zenvelia.SDK.Support.Objects
{
    public class RecipientObject
    {
        /// <summary>
        /// Every argument is copied straight into its property with no checks, so null values are
        /// stored as given.
        /// </summary>
        public RecipientObject(string name, string to, Reason reasoning, Area area, string exception, bool intercept, RecipientType type)
        {
            Name = name;
            To = to;
            Exception = exception;
            Reasoning = reasoning;
            Intercept = intercept;
            this.Area = area;
            this.RecipientType = type;
        }
        public string Name { get; set; }
        public string To { get; set; }
        public string Exception { get; set; }
        public bool Intercept { get; set; }
        public Reason Reasoning { get; set; }
        public Area Area { get; set; }
        public RecipientType RecipientType { get; set; }
    }
}
