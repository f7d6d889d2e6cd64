/*
 * Wraps a signature form field's dictionary. On construction it reads an optional referenced
 * signature dictionary into a PdfSignature, copying three text entries and a date that ParseDate
 * reads, with DateTime.TryParse as fallback. The Signature setter and ApplyTemplate change state
 * and set Changed, while BeginSave does no work of its own.
 */
using System;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Security;
using LanvoDex.Graphics;

namespace LanvoDex.Widget
{
    public class PdfSignatureFieldWidget : PdfStyledFieldWidget
    {
        /// <summary>
        /// Stays null unless LoadSignature follows an indirect entry or a caller assigns Signature.
        /// </summary>
        private PdfSignature signature;
        internal PdfSignatureFieldWidget(PdfObjectDictionary dict, PdfCrossTable crossTable) : base(dict, crossTable)
        {
            if (dict.ContainsName(PdfNamedAction.DecryptString("", 18)))
            {
                LoadSignature(dict.GetItem(PdfNamedAction.DecryptString("", 18)));
            }
        }
        public PdfSignature Signature
        {
            get { return signature; }
            set
            {
                signature = value;
                // Only marks the field modified; the new signature is not written into the
                // dictionary here.
                Changed = true;
            }
        }
        /// <summary>
        /// Only an indirect reference is followed; any other value returns with signature left
        /// null. The PdfSignature is created before the null check, so an empty referenced object
        /// still yields one with no fields set.
        /// </summary>
        private void LoadSignature(IEnabledState value)
        {
            PdfObjectDictionary dic;
            string dateString;
            DateTime date;
            IndirectObjectEntry entry = value as IndirectObjectEntry;
            if (entry == null)
            {
                return;
            }
            dic = (PdfObjectDictionary)entry.GetOrCreateObject();
            signature = new PdfSignature();
            if (dic == null)
            {
                return;
            }
            if (dic.ContainsName(PdfNamedAction.DecryptString("", 18)))
            {
                signature.Reason = (dic.GetItem(PdfNamedAction.DecryptString("", 18)) as PdfString).GetText();
            }
            if (dic.ContainsName(PdfNamedAction.DecryptString("", 18)))
            {
                signature.LocationInfo = (dic.GetItem(PdfNamedAction.DecryptString("", 18)) as PdfString).GetText();
            }
            if (dic.ContainsName(PdfNamedAction.DecryptString("", 18)))
            {
                signature.ContactInfo = (dic.GetItem(PdfNamedAction.DecryptString("", 18)) as PdfString).GetText();
            }
            if (dic.ContainsName(PdfNamedAction.DecryptString("", 18)))
            {
                dateString = (dic.GetItem(PdfNamedAction.DecryptString("", 18)) as PdfString).GetText();
                if (!string.IsNullOrEmpty(dateString))
                {
                    try
                    {
                        signature.Date = ParseDate(dateString);
                    }
                    catch
                    {
                        // Reached when ParseDate throws, for instance on fewer than four
                        // characters after the D: prefix; if TryParse also fails, date holds
                        // DateTime.MinValue and that is stored.
                        DateTime.TryParse(dateString, out date);
                        signature.Date = date;
                    }
                }
            }
        }
        /// <summary>
        /// Sets the entry of a sub-dictionary to an indirect reference to the template, reusing the
        /// field's sub-dictionary when present and otherwise creating and attaching one.
        /// </summary>
        internal void ApplyTemplate(PdfTemplate template)
        {
            PdfObjectDictionary dic;
            if (Dictionary.ContainsName(PdfNamedAction.DecryptString("", 13)))
            {
                (Dictionary.GetItem(PdfNamedAction.DecryptString("", 13)) as PdfObjectDictionary).PutEntry(PdfNamedAction.DecryptString("", 13), new IndirectObjectEntry(template));
            }
            else
            {
                dic = new PdfObjectDictionary();
                dic.PutEntry(PdfNamedAction.DecryptString("", 13), new IndirectObjectEntry(template));
                Dictionary.PutEntry(PdfNamedAction.DecryptString("", 13), dic);
            }
            Changed = true;
        }
        /// <summary>
        /// Does nothing, so the base class's BeginSave steps do not run for signature fields.
        /// </summary>
        internal override void BeginSave()
        {
            return;
        }
        /// <summary>
        /// Reads a PDF date: optional D: prefix, a four-digit year, then two-digit month, day,
        /// hour, minute and second, each read only if the string is long enough; missing parts
        /// default to month 1, day 1 and zero time.
        /// </summary>
        private DateTime ParseDate(string value)
        {
            int year, month = 1, day = 1, hour = 0, minute = 0, second = 0, offsetHours = 0, offsetMinutes = 0;
            char operationChar = '\0';
            DateTime timeResult;
            TimeSpan timeSpan;
            if (value.StartsWith("D:"))
            {
                value = value.Substring(2);
            }
            year = int.Parse(value.Substring(0, 4));
            if (value.Length >= 6)
            {
                month = int.Parse(value.Substring(4, 2));
                if (value.Length >= 8)
                {
                    day = int.Parse(value.Substring(6, 2));
                    if (value.Length >= 10)
                    {
                        hour = int.Parse(value.Substring(8, 2));
                        if (value.Length >= 12)
                        {
                            minute = int.Parse(value.Substring(10, 2));
                            if (value.Length >= 14)
                            {
                                second = int.Parse(value.Substring(12, 2));
                            }
                        }
                    }
                }
            }
            timeResult = new DateTime(year, month, day, hour, minute, second);
            // With no zone suffix the value is returned as read, with Kind Unspecified and no
            // local conversion.
            if (value.Length <= 14)
            {
                return timeResult;
            }
            operationChar = value[14];
            if (operationChar == 'Z')
            {
                return timeResult.ToLocalTime();
            }
            if (value.Length >= 17)
            {
                offsetHours = int.Parse(value.Substring(15, 2));
                if (value.Length >= 20)
                {
                    offsetMinutes = int.Parse(value.Substring(18, 2));
                }
            }
            // Hours come from characters 15–16 and minutes from 18–19, skipping the apostrophe; a
            // suffix of +05'30' gives 5 h 30 min, subtracted to reach UTC, while '-' adds it. Any
            // sign other than '-' counts as '+'.
            timeSpan = new TimeSpan(offsetHours, offsetMinutes, 0);
            if (operationChar == '-')
            {
                timeResult += timeSpan;
            }
            else
            {
                timeResult -= timeSpan;
            }
            return timeResult.ToLocalTime();
        }
    }
}
