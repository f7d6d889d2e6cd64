/*
 * Builds a PdfDictionary describing page numbering: a number style, a text prefix and a starting
 * number, each kept under a key produced by PdfNamedAction.DecodeString. Each setter either writes
 * its entry or removes it when the value is empty or negative. Each getter type-checks an entry
 * and falls back to a default when it is missing or of another type. The dictionary is handed out
 * through the explicit IAutomaticFieldCollection.Element implementation.
 */
using System;
using LanvoDex.Actions;

namespace LanvoDex
{
    public class PdfPageNumber : IAutomaticFieldCollection
    {
        /// <summary>
        /// Sole state of the instance. Every property reads and writes here, and Element returns
        /// this same object.
        /// </summary>
        private PdfDictionary dictionary = new PdfDictionary();

        public PdfNumberStyle NumberStyle
        {
            get
            {
                // None is the result unless a PdfName entry is found and passes the
                // AreDifferentNames check.
                PdfNumberStyle numberStyle = PdfNumberStyle.None;
                PdfName name = dictionary.GetValue(PdfNamedAction.DecodeString("", 4)) as PdfName;
                if (PdfName.AreDifferentNames(name, null))
                {
                    // Text outside the recognised set makes ConvertFromString throw
                    // ArgumentException, so an unexpected name in the dictionary surfaces as an
                    // exception from this getter.
                    numberStyle = ConvertFromString(name.EncodedValue());
                }
                return numberStyle;
            }
            set
            {
                int key = 7;
                string text = ConvertToString(value);
                // Setting None yields null from ConvertToString, so the entry is removed rather
                // than written as an empty name.
                if (text == null || text == string.Empty)
                {
                    dictionary.RemoveName(PdfNamedAction.DecodeString("", key));
                    return;
                }
                dictionary.SetName(PdfNamedAction.DecodeString("", key), text);
            }
        }

        public string Prefix
        {
            get
            {
                // Null, not an empty string, signals a missing entry or one that is not a
                // PdfString.
                string result = null;
                PdfString text = dictionary.GetValue(PdfNamedAction.DecodeString("", 5)) as PdfString;
                if (text != null)
                {
                    result = text.ReadText();
                }
                return result;
            }
            set
            {
                int key = 4;
                // Null and empty prefixes are treated alike: both remove the entry instead of
                // storing empty text.
                if (value != null && value != string.Empty)
                {
                    dictionary.SetText(PdfNamedAction.DecodeString("", key), value);
                    return;
                }
                dictionary.RemoveName(PdfNamedAction.DecodeString("", key));
            }
        }

        public int StartNumber
        {
            get
            {
                // -1 is returned when the entry is missing or not a NumericPrimitive. The setter
                // never stores a negative number.
                int result = -1;
                NumericPrimitive number = dictionary.GetValue(PdfNamedAction.DecodeString("", 13)) as NumericPrimitive;
                if (number != null)
                {
                    result = number.IntValue();
                }
                return result;
            }
            set
            {
                int num = 12;
                // Zero is stored as a valid start, while any negative value, e.g. -1, removes the
                // entry instead.
                if (value >= 0)
                {
                    dictionary.SetInteger(PdfNamedAction.DecodeString("", num), value);
                    return;
                }
                dictionary.RemoveName(PdfNamedAction.DecodeString("", num));
            }
        }

        public PdfPageNumber()
        {
            // Seeds the dictionary with a PdfName entry through SetOrRemove before any property is
            // touched.
            int key = 18;
            dictionary.SetOrRemove(PdfNamedAction.DecodeString("", key), new PdfName(PdfNamedAction.DecodeString("", key)));
            dictionary.SetOrRemove(PdfNamedAction.DecodeString("", key), new PdfName(PdfNamedAction.DecodeString("", key)));
        }

        private static string ConvertToString(PdfNumberStyle style)
        {
            string result = null;
            // None yields null, which the NumberStyle setter treats as removal. A value outside
            // the enum, such as a cast integer, throws ArgumentException.
            switch (style)
            {
            case PdfNumberStyle.None:
                break;
            case PdfNumberStyle.UpperRoman:
                result = PdfNamedAction.DecodeString("", 15);
                break;
            case PdfNumberStyle.LowerRoman:
                result = PdfNamedAction.DecodeString("", 15);
                break;
            case PdfNumberStyle.UpperLatin:
                result = PdfNamedAction.DecodeString("", 15);
                break;
            case PdfNumberStyle.LowerLatin:
                result = PdfNamedAction.DecodeString("", 15);
                break;
            case PdfNumberStyle.Numeric:
                result = PdfNamedAction.DecodeString("", 15);
                break;
            default:
                throw new ArgumentException(PdfNamedAction.DecodeString("", 15), PdfNamedAction.DecodeString("", 15));
            }
            return result;
        }

        private static PdfNumberStyle ConvertFromString(string text)
        {
            PdfNumberStyle numberStyle = PdfNumberStyle.None;
            int key = 5;
            // Null or empty text maps to None without throwing. Otherwise the branches are tested
            // in order, and the first equal string decides the style.
            if (text == null || text == string.Empty)
            {
                return numberStyle;
            }
            if (text == PdfNamedAction.DecodeString("", key))
            {
                numberStyle = PdfNumberStyle.Numeric;
            }
            else if (text == PdfNamedAction.DecodeString("", key))
            {
                numberStyle = PdfNumberStyle.UpperLatin;
            }
            else if (text == PdfNamedAction.DecodeString("", key))
            {
                numberStyle = PdfNumberStyle.LowerLatin;
            }
            else if (text == PdfNamedAction.DecodeString("", key))
            {
                numberStyle = PdfNumberStyle.UpperRoman;
            }
            else if (text == PdfNamedAction.DecodeString("", key))
            {
                numberStyle = PdfNumberStyle.LowerRoman;
            }
            else
            {
                throw new ArgumentException(PdfNamedAction.DecodeString("", key), PdfNamedAction.DecodeString("", key));
            }
            return numberStyle;
        }

        /// <summary>
        /// Explicit implementation, so Element is reachable only through an
        /// IAutomaticFieldCollection reference. It returns the live dictionary rather than a copy.
        /// </summary>
        IStatusHolder IAutomaticFieldCollection.Element
        {
            get
            {
                return dictionary;
            }
        }
    }
}
