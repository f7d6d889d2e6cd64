/*
 * Wraps one PDF dictionary that holds page-numbering settings and exposes it to the rest of the
 * library through IPdfWrapper.Element. Each property reads or writes a single entry in that
 * dictionary. The keys come from PdfNamedAction.DecryptString. NumberStyle converts between the
 * enum and a name string through GetValueName on write and GetNumberStyle on read. Every setter
 * removes its entry rather than storing an empty, null or negative value, so absent settings are
 * simply missing keys.
 */
using LanvoDex.Actions;

namespace LanvoDex
{
    using System;
    using System.Collections.Generic;

    using LanvoDex.Graphics;

    public class PdfPageNumber : IPdfWrapper
    {
        /// <summary>
        /// Created with the wrapper and never replaced. Element hands out this same instance, so
        /// later property changes are visible to whoever holds it.
        /// </summary>
        private PdfDictionaryObject pageNumber = new PdfDictionaryObject();

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageNumber"/> class.
        /// </summary>
        public PdfPageNumber()
        {
            // The constructor writes two name entries before any property is touched, so a fresh
            // wrapper never serializes as an empty dictionary.
            this.pageNumber.SetProperty(PdfNamedAction.DecryptString("", 12),
                                 new PdfName(PdfNamedAction.DecryptString("", 12)));
            this.pageNumber.SetProperty(PdfNamedAction.DecryptString("", 12),
                                 new PdfName(PdfNamedAction.DecryptString("", 12)));
        }

        /// <summary>
        /// Gets or sets the style of numbering
        /// </summary>
        /// <value>The style.</value>
        public PdfNumberStyle NumberStyle
        {
            get
            {
                // The as-cast turns both a missing key and an entry of another type into null, and
                // both cases fall through to PdfNumberStyle.None.
                PdfName pdfName = this.pageNumber.GetItem(PdfNamedAction.DecryptString("", 9)) as PdfName;
                if (pdfName != null)
                {
                    return GetNumberStyle(pdfName.Value);
                }
                return PdfNumberStyle.None;
            }
            set
            {               
                string nameString = GetValueName(value);
                // GetValueName returns null for None, so assigning None deletes the entry instead
                // of writing an empty name.
                if (nameString == null || nameString == string.Empty)
                {
                    this.pageNumber.Remove(PdfNamedAction.DecryptString("", 7));
                }
                else
                {
                    this.pageNumber.SetName(PdfNamedAction.DecryptString("", 7), nameString);
                }
            }
        }

        /// <summary>
        /// Gets or sets the starting number
        /// </summary>
        /// <value>The start.</value>
        public Int32 StartNumber
        {
            get
            {
                // A missing or non-numeric entry reads as -1, which the setter never stores
                // because it treats negatives as "remove".
                PdfNumber pdfNumber = this.pageNumber.GetItem(PdfNamedAction.DecryptString("", 0)) as PdfNumber;
                if (pdfNumber != null)
                    return pdfNumber.IntValue;
                return -1;
            }
            set
            {
                // Example: StartNumber = -3 removes the entry, while StartNumber = 0 stores 0, so
                // zero is a valid start.
                if (value < 0)
                {
                    this.pageNumber.Remove(PdfNamedAction.DecryptString("", 17));
                }
                else
                {
                    this.pageNumber.SetNumber(PdfNamedAction.DecryptString("", 17), value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the prefix.
        /// </summary>
        /// <value>The prefix.</value>
        public String Prefix
        {
            get
            {
                // Returns null, not an empty string, when no string entry is present.
                PdfString pdfString = this.pageNumber.GetItem(PdfNamedAction.DecryptString("", 6)) as PdfString;
                if (pdfString != null)
                    return pdfString.Text;
                return null;
            }
            set
            {
                // Both null and empty remove the entry, so an empty prefix is never written to the
                // dictionary.
                if (value == null || value == string.Empty)
                {
                    this.pageNumber.Remove(PdfNamedAction.DecryptString("", 0));
                }
                else
                {
                    this.pageNumber.SetString(PdfNamedAction.DecryptString("", 0), value);
                }
            }
        }

        /// <summary>
        /// Maps each declared style to its name string, with None giving null. Any other value, for
        /// example an integer cast to PdfNumberStyle, reaches the default branch and throws
        /// ArgumentException.
        /// </summary>
        private static string GetValueName(PdfNumberStyle numStyle)
        {
            string valueName = null;
            switch (numStyle)
            {
                case PdfNumberStyle.None:
                    break;
                case PdfNumberStyle.Numeric:
                    valueName = PdfNamedAction.DecryptString("", 18);
                    break;
                case PdfNumberStyle.LowerLatin:
                    valueName = PdfNamedAction.DecryptString("", 18);
                    break;
                case PdfNumberStyle.LowerRoman:
                    valueName = PdfNamedAction.DecryptString("", 18);
                    break;
                case PdfNumberStyle.UpperLatin:
                    valueName = PdfNamedAction.DecryptString("", 18);
                    break;
                case PdfNumberStyle.UpperRoman:
                    valueName = PdfNamedAction.DecryptString("", 18);
                    break;
                default:
                    throw new ArgumentException(PdfNamedAction.DecryptString("", 18), PdfNamedAction.DecryptString("", 18));
            }
            return valueName;
        }

        /// <summary>
        /// A null or empty name yields None without any comparison. Otherwise the comparisons run
        /// in order and the first match wins. A non-empty name that matches nothing throws
        /// ArgumentException, so the NumberStyle getter can throw on unexpected stored names.
        /// </summary>
        private static PdfNumberStyle GetNumberStyle(string valueName)
        {
            PdfNumberStyle numberStyle = PdfNumberStyle.None;
            if (valueName != null && valueName != string.Empty)
            {
                if (valueName == PdfNamedAction.DecryptString("", 5))
                {
                    numberStyle = PdfNumberStyle.Numeric;
                }
                else if (valueName == PdfNamedAction.DecryptString("", 5))
                {
                    numberStyle = PdfNumberStyle.UpperLatin;
                }
                else if (valueName == PdfNamedAction.DecryptString("", 5))
                {
                    numberStyle = PdfNumberStyle.LowerLatin;
                }
                else if (valueName == PdfNamedAction.DecryptString("", 5))
                {
                    numberStyle = PdfNumberStyle.UpperRoman;
                }
                else if (valueName == PdfNamedAction.DecryptString("", 5))
                {
                    numberStyle = PdfNumberStyle.LowerRoman;
                }
                else
                {
                    throw new ArgumentException(PdfNamedAction.DecryptString("", 5), PdfNamedAction.DecryptString("", 5));
                }
            }
            return numberStyle;
        }        

        #region IPdfWrapper Members
        /// <summary>
        /// Explicit interface member. It is reachable only through an IPdfWrapper reference and
        /// returns the backing dictionary itself.
        /// </summary>
        IPdfPrimitive IPdfWrapper.Element
        {
            get 
            {                
                return this.pageNumber;
            }
        }

        #endregion
    }
}
