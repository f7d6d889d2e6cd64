/*
 * Maps page-numbering settings onto a resource dictionary typed and subtyped Pagenumber, which is
 * exposed as the content of a PdfCollectionBase. Each property reads its entry back out of that
 * dictionary and turns a missing entry into a default. Writing an empty or out-of-range value
 * removes the entry instead of storing it. The two private helpers convert between the style enum
 * and stored name strings, and both throw on input they do not recognize.
 */
using System;
using LanvoDex.Widget;

namespace LanvoDex
{
    public class PdfPageNumber : PdfCollectionBase
    {
        /// <summary>
        /// Single backing store for every property; nothing is cached in fields, so a read always
        /// reflects the latest write.
        /// </summary>
        private PdfResourceMap dictionary = new PdfResourceMap();

        public PdfPageNumber()
        {
            dictionary.PutEntry(PdfName.Type, new PdfNameObject(PdfName.Pagenumber));
            dictionary.PutEntry(PdfName.Subtype, new PdfNameObject(PdfName.Pagenumber));
        }
        
        public PdfNumberStyle NumberStyle
        {
            get 
            {
                // None is returned when no numberStyle entry exists or it is not a name object.
                PdfNumberStyle style = PdfNumberStyle.None;

                PdfNameObject name = dictionary.GetValue(PdfName.numberStyle) as PdfNameObject;
                if (name != null)
                {
                    // GetPdfNumStyle throws ArgumentException for names it does not recognize, so
                    // this getter can throw on an unexpected stored value.
                    style = GetPdfNumStyle(name.Encoded());
                }

                return style; 
            }
            set 
            {
                string style;
                // None converts to null, which falls through to removing the entry rather than
                // storing an empty name.
                style = ToString(value);

                if (style != null && style != string.Empty)
                {
                    dictionary.SetNameValue( PdfName.numberStyle, style);
                }
                else
                {
                    dictionary.RemoveName(PdfName.numberStyle);
                }
            }
        }

        public string Prefix
        {
            get 
            {
                // Null, not an empty string, signals that no prefix is stored.
                string prefix = null;
                PdfString str = dictionary.GetValue(PdfName.prefix) as PdfString;
                if (str != null)
                {
                    prefix = str.GetText();
                }

                return prefix; 
            }
            set 
            {
                // Assigning null or an empty string clears the entry, so reading it back
                // afterwards gives null.
                if (value == null || value == string.Empty)
                    dictionary.RemoveName(PdfName.prefix);
                else
                    dictionary.SetText(PdfName.prefix, value);
            }
        }

        public int StartNumber
        {
            get 
            {
                // -1 means that no start number is stored; the setter treats any negative value
                // the same way.
                int num = -1;
                PdfNumber pdfNum = dictionary.GetValue(PdfName.startNumber) as PdfNumber;
                if (pdfNum != null)
                {
                    num = pdfNum.IntValue();
                }

                return num; 
            }
            set 
            {
                // For example, setting -5 removes the entry and a later read returns -1, while
                // setting 0 stores 0.
                if (value < 0)
                {
                    dictionary.RemoveName(PdfName.startNumber);
                }
                else
                {
                    dictionary.SetInteger(PdfName.startNumber, value);
                }
            }
        }
        
        /// <summary>
        /// Turns an enum value into the name string stored under numberStyle; None yields null, and
        /// enum values outside the listed cases throw.
        /// </summary>
        private static string ToString(PdfNumberStyle style)
        {
            string nline = null;
            switch(style)
            {
                case PdfNumberStyle.None:
                    break;
                case PdfNumberStyle.Numeric:
                    nline = PdfName.n;
                    break;
                case PdfNumberStyle.LowerLatin:
                    nline = PdfName.n;
                    break;
                case PdfNumberStyle.LowerRoman:
                    nline = PdfName.r;
                    break;
                case PdfNumberStyle.UpperRoman:
                    nline = PdfName.R;
                    break;
                case PdfNumberStyle.UpperLatin:
                    nline = PdfName.n;
                    break;
                default:
                    throw new ArgumentException("style", "style");
            }

            return nline;
        }

        /// <summary>
        /// Null or empty input gives None without throwing; otherwise the name is tested against
        /// each branch in turn and the first match wins, so R gives UpperRoman and r gives
        /// LowerRoman.
        /// </summary>
        private static PdfNumberStyle GetPdfNumStyle(string name)
        {
            PdfNumberStyle stlye = PdfNumberStyle.None;

            if (name == null || name == string.Empty)
            {
                return stlye;
            }

            if (name == PdfName.n)
            {
                stlye = PdfNumberStyle.Numeric;
            }
            else if (name == PdfName.n)
            {
                stlye = PdfNumberStyle.UpperLatin;
            }
            else if (name == PdfName.n)
            {
                stlye = PdfNumberStyle.LowerLatin;
            }
            else if (name == PdfName.R)
            {
                stlye = PdfNumberStyle.UpperRoman;
            }
            else if (name == PdfName.r)
            {
                stlye = PdfNumberStyle.LowerRoman;
            }
            else
            {
                throw new ArgumentException("name", "name");
            }

            return stlye;
        }

        /// <summary>
        /// Explicit interface member handing the backing dictionary to code that works through
        /// PdfCollectionBase.
        /// </summary>
        ContentStreamBase PdfCollectionBase.Content
        {
            get
            {
                return dictionary;
            }
        }
    }
}
