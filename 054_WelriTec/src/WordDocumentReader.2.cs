/*
 * Helpers for a reader that pulls data out of a docx package: images looked up by key, raw part
 * bytes, and attribute text converted into lengths, flags, integers, colours and twips.
 * LoadEntries parses a keyed XML entry once and keeps the dictionary in NestedEntries, so
 * LoadImage and later calls with the same name reuse it instead of parsing again. The flag and
 * integer readers look up attribute namespaces in namespaceUris and fall back to defaults when an
 * attribute is absent. The colour parsers try several formats in turn and mostly return
 * Color.Empty when the text doesn't match. Some paths call Parse directly and still throw on
 * malformed text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using Spire.Layouting;

partial class WordDocumentReader : IDisposable
   {
        /// <summary>
        /// Picks the source dictionary by flag. The bookmarkPrefix dictionary wins if both flags
        /// are true, a fixed-name dictionary is used when only fromDefaultPart is set, and
        /// bookmarkEntries is used otherwise. The stored string then goes to the LoadImage(string)
        /// overload. The indexers throw KeyNotFoundException for an absent key.
        /// </summary>
        private Image LoadImage(string key, bool fromBookmarkPrefix, bool fromDefaultPart)
        {
            string xmlStr = null;
            if (fromBookmarkPrefix)
            {
                Dictionary<string, DictionaryEntry> value = this.LoadEntries(this.bookmarkPrefix);
                DictionaryEntry dictionaryEntry2 = value[key];
                // This branch casts, so the stored value must be a string; the other branches call
                // ToString instead.
                xmlStr = (string)dictionaryEntry2.Value;
            }
            else if (fromDefaultPart)
            {
                Dictionary<string, DictionaryEntry> value2 = this.LoadEntries(BookmarkStart.b("؀ंअइ", 13));
                DictionaryEntry dictionaryEntry3 = value2[key];
                xmlStr = dictionaryEntry3.Value.ToString();
            }
            else
            {
                DictionaryEntry dictionaryEntry = this.bookmarkEntries[key];
                xmlStr = dictionaryEntry.Value.ToString();
            }
            Image image = this.LoadImage(xmlStr);
            if (image == null)
            {
                return null;
            }
            return image;
        }
        /// <summary>
        /// Returns the part's entire stream as a byte array, or null for a null part. The length is
        /// cast to int, so the stream must fit in an int.
        /// </summary>
        private byte[] ReadStreamBytes(PackagePart part)
        {
            if (part == null)
            {
                return null;
            }
            int num = (int)part.GetStream().Length;
            byte[] array = new byte[num];
            // Rewinding first means an earlier read of the same stream doesn't leave the array
            // partly unfilled.
            part.GetStream().Position = 0L;
            part.GetStream().Read(array, 0, num);
            return array;
        }
        /// <summary>
        /// Replace removes every occurrence of folderName, not just a leading one, to turn a full
        /// path into a key relative to the folder. The method returns null when the folder's file
        /// map has no such key.
        /// </summary>
        private PackagePart FindPart(string folderName, string fileName)
        {
            fileName = fileName.Replace(folderName, string.Empty);
            VirtualFolder partByRelationName = this.document.DocxPackage.GetPartByRelationName(folderName);
            if (partByRelationName.Files().ContainsKey(fileName))
            {
                return partByRelationName.Files()[fileName];
            }
            return null;
        }
        /// <summary>
        /// Memoised by name. On a miss it finds the entry (fixed prefix plus name) in a fixed
        /// folder, parses it with ReadKeyedElements into a new dictionary, caches it and returns
        /// it. A missing entry or null stream returns null without caching, so a later call looks
        /// again.
        /// </summary>
        private Dictionary<string, DictionaryEntry> LoadEntries(string name)
        {
            if (this.NestedEntries().ContainsKey(name))
            {
                return this.NestedEntries()[name];
            }
            VirtualFolder partByRelationName = this.document.DocxPackage.GetPartByRelationName(BookmarkStart.b("ᬀᬂᬄᬅᬆᬇᬈ", 0));
            if (!partByRelationName.Entries().ContainsKey(BookmarkStart.b("ᬀᬂᬄᬅᬆᬇᬈ", 0) + name))
            {
                return null;
            }
            if (partByRelationName.Entries()[BookmarkStart.b("ᬀᬂᬄᬅᬆᬇᬈ", 0) + name].GetStream() == null)
            {
                return null;
            }
            PackagePart2 entry = partByRelationName.Entries()[BookmarkStart.b("ᬀᬂᬄᬅᬆᬇᬈ", 0) + name];
            // Rewinds so parsing starts at the beginning even if the stream was read before.
            entry.GetStream().Position = 0L;
            XmlReader reader = XmlReaderFactory.Create(entry.GetStream());
            Dictionary<string, DictionaryEntry> dictionary = new Dictionary<string, DictionaryEntry>();
            this.ReadKeyedElements(reader, dictionary);
            // Add would throw on a duplicate name, but the ContainsKey test at the top means the
            // name is absent here.
            this.NestedEntries().Add(name, dictionary);
            return this.NestedEntries()[name];
        }
        /// <summary>
        /// Converts length text to points by testing suffixes in order; the first match wins.
        /// Matching suffixes are stripped and the number is converted through the shared
        /// UnitConverter from inch, millimetre, centimetre or pixel. One suffix instead divides by
        /// 65536, so 131072 gives 2.
        /// </summary>
        private float ParseMeasure(string value)
        {
            if (value.StartsWith(BookmarkStart.b("ᬀᬂᬄᬅᬆᬇᬈᬉᬀᬉᬁᬉᬊᬉᬋᬉᬌᬉᬋᬉᬍᬉᬋᬉᬎᬉᬋᬉᬏᬉᬐᬉᬑᬉᬒᬉᬓᬉᬔᬉᬋᬉᬔᬉᬂᬉᬕᬉᬋ", 18)))
            {
                value = BookmarkStart.b("ᬀᬂᬄᬅᬆᬇᬈᬉᬀᬉᬁᬉᬊᬉᬋᬉᬌᬉᬋᬉᬍᬉᬋᬉᬎᬉᬋᬉᬏᬉᬐᬉᬑᬉᬒᬉᬓᬉᬔᬉᬋᬉᬔᬉᬂᬉᬕᬉᬋ", 18) + value;
            }
            if (value.EndsWith(BookmarkStart.b("ᬀᬂᬄᬅᬆᬇᬈᬉᬀᬉᬁᬉᬊᬉᬋᬉᬌᬉᬋᬉᬍᬉᬋᬉᬎᬉᬋᬉᬏᬉᬐᬉᬑᬉᬒᬉᬓᬉᬔᬉᬋᬉᬔᬉᬂᬉᬕᬉᬋ", 18)))
            {
                float num3 = float.Parse(value.Replace(BookmarkStart.b("ᬀᬂᬄᬅᬆᬇᬈᬉᬀᬉᬁᬉᬊᬉᬋᬉᬌᬉᬋᬉᬍᬉᬋᬉᬎᬉᬋᬉᬏᬉᬐᬉᬑᬉᬒᬉᬓᬉᬔᬉᬋᬉᬔᬉᬂᬉᬕᬉᬋ", 18), string.Empty), CultureInfo.InvariantCulture);
                return (float)UnitConverter.GetSharedInstance().ConvertUnits((double)num3, PrintUnits.Inch, PrintUnits.Point);
            }
            if (value.EndsWith(BookmarkStart.b("ᬀᬂᬄᬅᬆᬇᬈᬉᬀᬉᬁᬉᬊᬉᬋᬉᬌᬉᬋᬉᬍᬉᬋᬉᬎᬉᬋᬉᬏᬉᬐᬉᬑᬉᬒᬉᬓᬉᬔᬉᬋᬉᬔᬉᬂᬉᬕᬉᬋ", 18)))
            {
                float num6 = float.Parse(value.Replace(BookmarkStart.b("ᬀᬂᬄᬅᬆᬇᬈᬉᬀᬉᬁᬉᬊᬉᬋᬉᬌᬉᬋᬉᬍᬉᬋᬉᬎᬉᬋᬉᬏᬉᬐᬉᬑᬉᬒᬉᬓᬉᬔᬉᬋᬉᬔᬉᬂᬉᬕᬉᬋ", 18), string.Empty), CultureInfo.InvariantCulture);
                return (float)(num6 / 65536.0);
            }
            if (value.EndsWith(BookmarkStart.b("ᬀᬂᬄᬅᬆᬇᬈᬉᬀᬉᬁᬉᬊᬉᬋᬉᬌᬉᬋᬉᬍᬉᬋᬉᬎᬉᬋᬉᬏᬉᬐᬉᬑᬉᬒᬉᬓᬉᬔᬉᬋᬉᬔᬉᬂᬉᬕᬉᬋ", 18)))
            {
                float num4 = float.Parse(value.Replace(BookmarkStart.b("ᬀᬂᬄᬅᬆᬇᬈᬉᬀᬉᬁᬉᬊᬉᬋᬉᬌᬉᬋᬉᬍᬉᬋᬉᬎᬉᬋᬉᬏᬉᬐᬉᬑᬉᬒᬉᬓᬉᬔᬉᬋᬉᬔᬉᬂᬉᬕᬉᬋ", 18), string.Empty), CultureInfo.InvariantCulture);
                return (float)UnitConverter.GetSharedInstance().ConvertUnits((double)num4, PrintUnits.Millimeter, PrintUnits.Point);
            }
            if (value.EndsWith(BookmarkStart.b("ᬀᬂᬄᬅᬆᬇᬈᬉᬀᬉᬁᬉᬊᬉᬋᬉᬌᬉᬋᬉᬍᬉᬋᬉᬎᬉᬋᬉᬏᬉᬐᬉᬑᬉᬒᬉᬓᬉᬔᬉᬋᬉᬔᬉᬂᬉᬕᬉᬋ", 18)))
            {
                float num2 = float.Parse(value.Replace(BookmarkStart.b("ᬀᬂᬄᬅᬆᬇᬈᬉᬀᬉᬁᬉᬊᬉᬋᬉᬌᬉᬋᬉᬍᬉᬋᬉᬎᬉᬋᬉᬏᬉᬐᬉᬑᬉᬒᬉᬓᬉᬔᬉᬋᬉᬔᬉᬂᬉᬕᬉᬋ", 18), string.Empty), CultureInfo.InvariantCulture);
                return (float)UnitConverter.GetSharedInstance().ConvertUnits((double)num2, PrintUnits.Centimeter, PrintUnits.Point);
            }
            if (value.EndsWith(BookmarkStart.b("ᬀᬂᬄᬅᬆᬇᬈᬉᬀᬉᬁᬉᬊᬉᬋᬉᬌᬉᬋᬉᬍᬉᬋᬉᬎᬉᬋᬉᬏᬉᬐᬉᬑᬉᬒᬉᬓᬉᬔᬉᬋᬉᬔᬉᬂᬉᬕᬉᬋ", 18)))
            {
                float num8 = float.Parse(value.Replace(BookmarkStart.b("ᬀᬂᬄᬅᬆᬇᬈᬉᬀᬉᬁᬉᬊᬉᬋᬉᬌᬉᬋᬉᬍᬉᬋᬉᬎᬉᬋᬉᬏᬉᬐᬉᬑᬉᬒᬉᬓᬉᬔᬉᬋᬉᬔᬉᬂᬉᬕᬉᬋ", 18), string.Empty), CultureInfo.InvariantCulture);
                return (float)UnitConverter.GetSharedInstance().ConvertUnits((double)num8, PrintUnits.Pixel, PrintUnits.Point);
            }
            // Fallback for any other text: letters are dropped (so "12pt" becomes "12") and the
            // rest parsed as a plain invariant-culture number. If the float.Parse retry also
            // fails, its exception propagates to the caller.
            value = this.StripLetters(value);
            try
            {
                float num5 = Convert.ToSingle(value, CultureInfo.InvariantCulture);
                return num5;
            }
            catch (Exception)
            {
                return float.Parse(value, CultureInfo.InvariantCulture);
            }
        }
        /// <summary>
        /// Acts only when the last character is a letter; it then removes every letter anywhere in
        /// the string. "1.5em" becomes "1.5", but "em5" comes back unchanged because it ends in a
        /// digit. Null and empty strings are returned as they are.
        /// </summary>
        private string StripLetters(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            if (char.IsLetter(value, value.Length - 1))
            {
                StringBuilder stringBuilder = new StringBuilder();
                string text = value;
                int i = 0;
                while (i < text.Length)
                {
                    char c = text[i];
                    if (!char.IsLetter(c))
                    {
                        stringBuilder.Append(c);
                    }
                    i++;
                }
                return stringBuilder.ToString();
            }
            return value;
        }
        /// <summary>
        /// Defaults to true. With attributes present, it reads a fixed-named attribute in its
        /// namespace; a missing attribute gives null and keeps true. Without attributes, it reads
        /// the element text via ReadString, which advances the reader. Only a match against the off
        /// literal yields false.
        /// </summary>
        private bool ReadToggleValue(XmlReader reader)
        {
            bool result = true;
            if (reader.AttributeCount > 0)
            {
                string attribute = reader.GetAttribute(BookmarkStart.b("ᬀᬊᬂᬏᬃᬋᬐᬄᬗᬅ", 7), this.namespaceUris[BookmarkStart.b("ᬀᬊᬂᬏᬃᬋᬐᬄᬗᬅ", 7)]);
                if (attribute == BookmarkStart.b("᥾", 7) || attribute == BookmarkStart.b("᥾", 7) || attribute == BookmarkStart.b("᥾", 7))
                {
                    result = false;
                }
            }
            else
            {
                string strA = reader.ReadString();
                if (strA == BookmarkStart.b("᥾", 7) || strA == BookmarkStart.b("᥾", 7) || strA == BookmarkStart.b("᥾", 7))
                {
                    result = false;
                }
            }
            return result;
        }
        /// <summary>
        /// Returns defaultValue when there are no attributes or the attribute is null or empty. If
        /// TryParse fails, it sets result to 0, so unparsable text such as "abc" yields 0, not
        /// defaultValue.
        /// </summary>
        private int ReadIntAttribute(XmlReader reader, int defaultValue)
        {
            int result = defaultValue;
            if (reader.AttributeCount > 0)
            {
                string text = reader.GetAttribute(BookmarkStart.b("ᬀᬊᬂᬏᬃᬋ", 12), this.namespaceUris[BookmarkStart.b("ᬀᬊᬂᬏᬃᬋ", 12)]);
                if (!string.IsNullOrEmpty(text))
                {
                    int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
                }
            }
            return result;
        }
        /// <summary>
        /// Shortcut for ReadFlagAttribute with a fixed attribute name.
        /// </summary>
        private bool ReadNamedFlag(XmlReader reader, string namespaceUri)
        {
            return this.ReadFlagAttribute(reader, namespaceUri, BookmarkStart.b("ᬀᬊᬂᬏᬃᬋᬐᬄᬗᬅᬑ", 14));
        }
        /// <summary>
        /// True unless the attribute exists and equals the off literal. Unlike ReadToggleValue it
        /// never reads element text, so an element without attributes yields true and the reader is
        /// not moved.
        /// </summary>
        private bool ReadFlagAttribute(XmlReader reader, string namespaceUri, string attributeName)
        {
            bool result = true;
            if (reader.AttributeCount > 0)
            {
                string attribute = reader.GetAttribute(attributeName, namespaceUri);
                if (attribute == BookmarkStart.b("᥾", 15) || attribute == BookmarkStart.b("᥾", 15) || attribute == BookmarkStart.b("᥾", 15))
                {
                    result = false;
                }
            }
            return result;
        }
        /// <summary>
        /// Leaves the reader after the element in both branches. For &lt;a&gt;hi&lt;/a&gt;: Read
        /// lands on the text "hi", Skip moves to &lt;/a&gt;, and the final Skip moves past it. An
        /// empty element is passed over with one Read and gives "". If the first child is an
        /// element, its Value is "", and the two Skips pass that child and then the next node.
        /// </summary>
        private string ReadElementText3(XmlReader reader)
        {
            string result;
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return string.Empty;
            }
            reader.Read();
            if (reader.NodeType != XmlNodeType.EndElement)
            {
                result = reader.Value;
                reader.Skip();
            }
            else
            {
                result = string.Empty;
            }
            reader.Skip();
            return result;
        }
        /// <summary>
        /// Removes a fixed character before parsing. Text that still isn't a plain integer throws
        /// FormatException, and values beyond the int range throw OverflowException.
        /// </summary>
        private int ParseCount(string value)
        {
            return int.Parse(value.Replace(BookmarkStart.b("᥾", 3), string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Null, empty or a fixed keyword give Color.Empty. Two prefixes route to ParseHexColor.
        /// Anything else is tried as a hex code, then as an HTML colour, because ParseColorCode
        /// returns Color.Empty for non-matching text.
        /// </summary>
        private Color ParseColor(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return Color.Empty;
            }
            if (value == BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬆᬇᬈᬉ", 11))
            {
                return Color.Empty;
            }
            if (value.StartsWith(BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬄᬆᬑᬉᬐᬋᬅ", 11)))
            {
                return this.ParseHexColor(value);
            }
            if (value.StartsWith(BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬆ", 11)))
            {
                return this.ParseHexColor(value);
            }
            Color result = this.ParseColorCode(value);
            if (result == Color.Empty)
            {
                result = this.ParseHtmlColor(value);
            }
            return result;
        }
        /// <summary>
        /// Formats R, G and B each with the same format string and concatenates them; alpha is not
        /// written. An empty colour gives an empty string.
        /// </summary>
        private string ColorToString(Color color)
        {
            if (color.IsEmpty)
            {
                return string.Empty;
            }
            byte b = color.R;
            string text = b.ToString(BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬆᬇᬈᬉ", 11));
            b = color.G;
            string text2 = b.ToString(BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬆᬇᬈᬉ", 11));
            b = color.B;
            return text + text2 + b.ToString(BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬆᬇᬈᬉ", 11));
        }
        /// <summary>
        /// Builds an ARGB colour from four hex-parsed parts: alpha and red from fixed text, green
        /// from fixed text plus a chosen suffix, and blue from the number found between markers.
        /// Color.FromArgb throws ArgumentException if any part falls outside 0–255.
        /// </summary>
        private Color ParseHexColor(string value)
        {
            int num = value.IndexOf(BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬆᬇᬈᬉᬈ", 12)) + 1;
            int num2 = value.IndexOf(BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬆᬇᬈᬉᬈ", 12));
            // The first index has 1 added, so only a missing second marker reaches the Color.White
            // result.
            if (num == -1 || num2 == -1)
            {
                return Color.White;
            }
            // int.Parse here uses the current culture, unlike the invariant-culture parses below.
            int number = int.Parse(value.Substring(num, num2 - num));
            string text;
            if (value.StartsWith(BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬆᬇᬈᬉᬈ", 12)))
            {
                text = BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬆᬇᬈᬉᬈ", 12);
            }
            else
            {
                text = BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬆᬇᬈᬉᬈ", 12);
            }
            int num3 = int.Parse(BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬆᬇᬈᬉᬈ", 12), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            int num4 = int.Parse(BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬆᬇᬈᬉᬈ", 12), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            int value2 = int.Parse(BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬆᬇᬈᬉᬈ", 12) + text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            int num5 = int.Parse(number.ToString(BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬆᬇᬈᬉᬈ", 12)), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return Color.FromArgb(num3, num4, value2, num5);
        }
        /// <summary>
        /// Removes a fixed substring, then requires every remaining character to match one of three
        /// patterns. An empty string never enters the loop, so it returns false.
        /// </summary>
        private bool IsNumericText(string value)
        {
            bool result = false;
            string text = value.Replace(BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬆᬇᬈᬉᬈᬊᬆᬋ", 16), string.Empty);
            int num = 0;
            int length = text.Length;
            while (num < length)
            {
                char c = text[num];
                if (!Regex.IsMatch(c.ToString(), BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬆᬇᬈᬉᬈᬊᬆᬋᬈᬊᬇᬊᬈᬊ", 16))
                    && !Regex.IsMatch(c.ToString(), BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬆᬇᬈᬉᬈᬊᬆᬋᬈᬊᬇᬊᬈᬊ", 16))
                    && !Regex.IsMatch(c.ToString(), BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬆᬇᬈᬉᬈᬊᬆᬋᬈᬊᬇᬊᬈᬊ", 16)))
                {
                    result = false;
                    break;
                }
                result = true;
                num++;
            }
            return result;
        }
        /// <summary>
        /// Normalises to exactly six hex digits before splitting into red, green and blue. Longer
        /// codes keep their first six characters, three-digit shorthand is doubled, and shorter
        /// codes are left-padded. Any parse failure returns Color.Empty.
        /// </summary>
        private Color ParseColorCode(string value)
        {
            Color result;
            value = value.Replace(BookmarkStart.b("ᬃ", 2), string.Empty);
            if (!this.IsNumericText(value))
            {
                return Color.Empty;
            }
            try
            {
                if (value.Length > 6)
                {
                    value = value.Substring(0, 6);
                }
                else if (value.Length == 3)
                {
                    // Each insert copies the character now at that index. "abc": insert 'a' at 0
                    // gives "aabc", value[2] is 'b' giving "aabbc", and value[4] is 'c' giving
                    // "aabbcc".
                    string text4 = value;
                    char c;
                    c = value[0];
                    value = text4.Insert(0, c.ToString());
                    string text5 = value;
                    c = value[2];
                    value = text5.Insert(2, c.ToString());
                    string text6 = value;
                    c = value[4];
                    value = text6.Insert(4, c.ToString());
                }
                else if (value.Length < 6)
                {
                    // One pad string is inserted for each missing character; a four-character code
                    // gets two inserts.
                    int num = 6 - value.Length;
                    int i = 0;
                    while (i < num)
                    {
                        value = value.Insert(0, BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬆᬇᬈᬉᬈ", 2));
                        i++;
                    }
                }
                string text = value.Substring(0, 2);
                string text2 = value.Substring(2, 2);
                string text3 = value.Substring(4, 2);
                int red = int.Parse(text, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                int green = int.Parse(text2, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                int blue = int.Parse(text3, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                result = Color.FromArgb(red, green, blue);
            }
            catch (Exception)
            {
                result = Color.Empty;
            }
            return result;
        }
        /// <summary>
        /// Cuts everything from a marker onward and trims, then lets ColorTranslator.FromHtml
        /// handle the rest. Any exception it throws yields Color.Empty.
        /// </summary>
        private Color ParseHtmlColor(string value)
        {
            int num = value.IndexOf(BookmarkStart.b("ᬇᬈᬀᬉᬄᬅᬆᬇᬈᬉᬈᬊᬆᬋᬈ", 8));
            if (num != -1)
            {
                value = value.Remove(num, value.Length - num);
                value = value.Trim();
            }
            try
            {
                return ColorTranslator.FromHtml(value);
            }
            catch
            {
            }
            return Color.Empty;
        }
        /// <summary>
        /// Null or empty gives int.MinValue, a marker callers can test for. Suffixed text is
        /// multiplied by 20 and rounded with Math.Round, which rounds halves to even; 12.5 gives
        /// 250. Unsuffixed text must be a plain integer, or int.Parse throws.
        /// </summary>
        private int ParseTwips2(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return int.MinValue;
            }
            if (value.EndsWith(BookmarkStart.b("ᬇᬈᬀᬉᬄᬅ", 6)))
            {
                return (int)Math.Round((double)(float.Parse(value.Replace(BookmarkStart.b("ᬇᬈᬀᬉᬄᬅ", 6), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture) * 20f), 0);
            }
            return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }
    }
