/*
 * Holds a contact name, fax and date as one mutable record whose properties read and write their
 * backing fields directly, with no validation.
 */
using System;

namespace DocX_WordDemo
{
    class CustomRecord
    {
        private String contactName;
        private String fax;
        private DateTime date;

        public String ContactName
        {
            get { return this.contactName; }
            set { this.contactName = value; }
        }

        public String Fax
        {
            get { return this.fax; }
            set { this.fax = value; }
        }

        /// <summary>
        /// Until set, this returns DateTime.MinValue, while the two strings stay null.
        /// </summary>
        public DateTime Date
        {
            get { return this.date; }
            set { this.date = value; }
        }
    }
}
