/*
 * Helpers for a document XML reader that turn package parts and attribute text into values. They
 * copy part streams to byte arrays, find parts by relationship id, and load and cache key/value
 * tables parsed from XML parts. They also parse lengths, integers, flags and colors from attribute
 * strings. Lengths end up in points, through UnitConverter or by dividing by 20. Colors go through
 * ParseColor, which tries the RGB form, then hex, then HTML. LoadImage picks one of the cached
 * tables or entryMap, resolves a key to a string and hands it to the one-argument LoadImage
 * overload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Spire.Layouting;
using Spire.CompoundFile.Doc;

internal partial class DocumentXmlReader : IDisposable {

        /// <summary>
        /// Copies the whole BaseStream into a new array and returns null for a null buffer. The
        /// length is cast to int, and the stream is left positioned after the data read.
        /// </summary>
        private byte[] ToBytes(StreamBuffer sh)
        {
            if (sh != null)
            {
                int length = (int)sh.BaseStream.Length;
                byte[] inBuf = new byte[length];
                // The stream is rewound first because earlier readers may have moved it; otherwise
                // the copy would start mid-stream.
                sh.BaseStream.Position = 0;
                sh.BaseStream.Read(inBuf, 0, length);
                return inBuf;
            }
            return null;
        }

        /// <summary>
        /// 根据xml中的关系id从指定的路径下取得它对应的文件
        /// </summary>
        /// <param name="docpath">主文件夹路径</param>
        /// <param name="id">关系id</param>
        private StreamBuffer FindPart(string docpath, string id)
        {
            // Every occurrence of docpath is removed, not only a prefix, so an id such as
            // "word/media/a.png" with docpath "word/" becomes the key "media/a.png".
            id = id.Replace(docpath, string.Empty);
            OpcPackage package = this.document.DocxPackage.ijy(docpath);
            // The ContainsKey check makes an unknown id return null instead of throwing
            // KeyNotFoundException.
            if (package.ijs().ContainsKey(id))
            {
                return package.ijs()[id];
            }
            return null;
        }

        /// <summary>
        /// Returns the cached table for path when there is one. Otherwise it reads the part stored
        /// under a fixed folder prefix plus path and parses it with ReadDictionary. Only successful
        /// loads are cached, so a missing part or a null stream gives null and is looked up again
        /// on the next call.
        /// </summary>
        private Dictionary<string, DictionaryEntry> LoadXmlEntries(string path)
        {
            int mydefvalue = 7;
            if (this.GetNestedEntries().ContainsKey(path))
            {
                return GetNestedEntries()[path];
            }
            OpcPackage dir = document.DocxPackage.ijy(ClipboardData.b("", mydefvalue));
            NamedStreamBuffer themePart = null;
            string key = ClipboardData.b("", mydefvalue) + path;
            if (!dir.iju().ContainsKey(key))
            {
                return null;
            }
            if (dir.iju()[key].BaseStream == null)
            {
                return null;
            }
            themePart = dir.iju()[key];
            // Rewinding before the reader is created makes parsing start at the top of the part
            // even if the stream was read before.
            themePart.BaseStream.Position = 0;
            XmlReader myxtr = XmlReaderFactory.pdc(themePart.BaseStream);
            Dictionary<string, DictionaryEntry> table = new Dictionary<string, DictionaryEntry>();
            ReadDictionary(myxtr, table);

            // The early return above ensures that path is absent, so Add does not hit a duplicate
            // key.
            GetNestedEntries().Add(path, table);
            return GetNestedEntries()[path];
        }

        /// <summary>
        /// Each suffix branch removes the suffix text wherever it occurs, parses the rest with the
        /// invariant culture and converts it to points. The first branch converts from inches, the
        /// next divides by 65536, and the rest convert from millimeters, centimeters and pixels.
        /// Text that matches no suffix is taken as points.
        /// </summary>
        private float ParseLength2(string value)
        {
            int index = 6;
            float width, units, point, h, millimeter, w;

            if (value.StartsWith(ClipboardData.b("", index)))
            {
                value = ClipboardData.b("", index) + value;
            }
            if (value.EndsWith(ClipboardData.b("", index)))
            {
                width = Single.Parse(value.Replace(ClipboardData.b("", index), string.Empty),
                  System.Globalization.CultureInfo.InvariantCulture);
                return (float)UnitConverter.iqj().iqk(width, PrintUnits.Inch, PrintUnits.Point);
            }
            else if (value.EndsWith(ClipboardData.b("", index)))
            {
                units = Single.Parse(value.Replace(ClipboardData.b("", index), string.Empty),
                    CultureInfo.InvariantCulture);
                // Fixed-point value with 65536 units per point, so "131072" gives 2.
                return (float)(units / 65536d);
            }
            else if (value.EndsWith(ClipboardData.b("", index)))
            {
                millimeter = Single.Parse(value.Replace(ClipboardData.b("", index), string.Empty),
                    System.Globalization.CultureInfo.InvariantCulture);
                return (float)UnitConverter.iqj().iqk(millimeter,
                    PrintUnits.Millimeter, PrintUnits.Point);
            }
            else if (value.EndsWith(ClipboardData.b("", index)))
            {
                w = Single.Parse(value.Replace(ClipboardData.b("", index), string.Empty), CultureInfo.InvariantCulture);
                return (float)UnitConverter.iqj().iqk(w, PrintUnits.Centimeter,
                    PrintUnits.Point);
            }
            else if (value.EndsWith(ClipboardData.b("", index)))
            {
                h = Single.Parse(value.Replace(ClipboardData.b("", index), string.Empty),
                CultureInfo.InvariantCulture);
                return (float)UnitConverter.iqj().iqk(h, PrintUnits.Pixel,
                    PrintUnits.Point);
            }
            // No suffix matched, so letters are stripped and the number is used as points; for
            // example "12.5pt" becomes 12.5. If both conversions fail, Single.Parse throws
            // FormatException.
            value = TrimUnitSuffix(value);
            try
            {
                point = Convert.ToSingle(value, CultureInfo.InvariantCulture);
                return point;
            }
            catch (Exception)
            {
                return Single.Parse(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Acts only when the last character is a letter, and then removes every letter anywhere in
        /// the text, not only the trailing ones. For example, "1e3px" becomes "13". Null or empty
        /// text is returned unchanged.
        /// </summary>
        private string TrimUnitSuffix(string txt)
        {
            StringBuilder str;
            char c;
            string temp;
            int i = 0;
            if (!string.IsNullOrEmpty(txt) && char.IsLetter(txt, txt.Length - 1))
            {
                str = new StringBuilder();
                temp = txt;
                while (i < temp.Length)
                {
                    c = temp[i];
                    if (!char.IsLetter(c))
                    {
                        str.Append(c);
                    }
                    i++;
                }
                txt = str.ToString();
            }
            return txt;
        }

        /// <summary>
        /// Defaults to true. It returns false only when the element has attributes and one named
        /// attribute equals one of three fixed strings; a missing attribute keeps true.
        /// </summary>
        private bool HasChildAttributes(XmlReader reader)
        {
            string atts;
            bool mystatus;
            int index = 3;
            mystatus = true;
            if (reader.AttributeCount > 0)
            {
                atts = reader.GetAttribute(ClipboardData.b("", index), ClipboardData.b("", index));
                if (atts == ClipboardData.b("", index)
                    || atts == ClipboardData.b("", index)
                    || atts == ClipboardData.b("", index))
                {
                    mystatus = false;
                }
            }
            return mystatus;
        }

        /// <summary>
        /// Returns defaultValue when there are no attributes or the attribute is empty. When the
        /// text is present but not an integer, TryParse sets val to 0, so "abc" gives 0 rather than
        /// defaultValue.
        /// </summary>
        private int ReadIntAttribute(XmlReader reader, int defaultValue)
        {
            string h;
            int val;
            int index = 10;
            val = defaultValue;
            if (reader.AttributeCount > 0)
            {
                h = reader.GetAttribute(ClipboardData.b("", index), ClipboardData.b("", index));
                if (!string.IsNullOrEmpty(h))
                {
                    int.TryParse(h, NumberStyles.Integer, CultureInfo.InvariantCulture, out val);
                }
            }
            return val;
        }

        /// <summary>
        /// Same rule as HasChildAttributes, but the attribute's namespace comes from the caller.
        /// </summary>
        private bool ReadBoolAttribute(XmlReader reader, string namespaceUri)
        {
            string imagevalue;
            bool result;
            int index = 18;
            result = true;
            if (reader.AttributeCount > 0)
            {
                imagevalue = reader.GetAttribute(ClipboardData.b("", index), namespaceUri);
                if (imagevalue == ClipboardData.b("", index)
                    || imagevalue == ClipboardData.b("", index)
                    || imagevalue == ClipboardData.b("", index))
                {
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        ///    读取节点的Value值，到末尾应在该节点的末端。
        /// </summary>
        private string ReadElementText2(XmlReader reader)
        {
            // Expects the reader on a start element and leaves it past that element. For
            // <a>text</a>, Read moves to the text and its Value is kept, the first Skip moves to
            // </a> and the second moves past it. For <a></a>, Read lands on the end element and
            // only the final Skip runs. For <a/>, a single Read moves past.
            string content;
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return string.Empty;
            }
            reader.Read();
            if (reader.NodeType == XmlNodeType.EndElement)
            {
                content = string.Empty;
            }
            else
            {
                content = reader.Value;
                reader.Skip();
            }
            reader.Skip();
            return content;
        }

        /// <summary>
        /// Removes every occurrence of a fixed string and parses the rest as an invariant integer.
        /// Bad text throws FormatException and out-of-range text throws OverflowException.
        /// </summary>
        int ParseIntValue(string result)
        {
            int index = 19;
            return System.Int32.Parse(result.Replace(ClipboardData.b("", index), string.Empty),
                            System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Color.Empty is the failure result: it is returned for null input and for text that
        /// neither the hex nor the HTML parser accepts. One exact string maps to Black, and two
        /// prefixes route to ParseRgbColor.
        /// </summary>
        private System.Drawing.Color ParseColor(string value)
        {
            Color color = Color.Empty;
            int index = 10;
            if (value == null)
            {
                return Color.Empty;
            }
            if (value == ClipboardData.b("", index))
            {
                return Color.Black;
            }
            if (value.StartsWith(ClipboardData.b("", index)))
            {
                return ParseRgbColor(value);
            }
            if (value.StartsWith(ClipboardData.b("", index)))
            {
                return ParseRgbColor(value);
            }
            color = ParseHexColor(value);
            // A color built by FromArgb never equals Color.Empty, so the HTML parser runs only
            // when the hex parse failed.
            if (color == Color.Empty)
            {
                color = ParseHtmlColor(value);
            }
            return color;
        }

        /// <summary>
        /// Reads the integer between two markers in value. Alpha and red come from fixed hex
        /// strings, and green comes from a fixed string plus a suffix chosen by the value's prefix.
        /// Blue is the number formatted with a fixed format and reparsed as hex. A missing end
        /// marker gives White.
        /// </summary>
        private System.Drawing.Color ParseRgbColor(string value)
        {
            int index = 8;
            int start = value.IndexOf(ClipboardData.b("", index)) + 1;
            int end = value.IndexOf(ClipboardData.b("", index));
            if (start == -1)
            {
                return Color.White;
            }
            if (end == -1)
            {
                return Color.White;
            }
            // An end marker before the start, or non-numeric text between the markers, makes
            // Substring or int.Parse throw.
            int number = int.Parse(value.Substring(start, end - start));
            string suffix;
            if (value.StartsWith(ClipboardData.b("", index)))
            {
                suffix = ClipboardData.b("", index);
            }
            else
            {
                suffix = ClipboardData.b("", index);
            }
            int alpha = int.Parse(ClipboardData.b("", index), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            int red = int.Parse(ClipboardData.b("", index), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            int green = int.Parse(ClipboardData.b("", index) + suffix, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            int blue = int.Parse(number.ToString(ClipboardData.b("", index)), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return Color.FromArgb(alpha, red, green, blue);
        }

        private System.Drawing.Color ParseHtmlColor(string value)
        {
            int key = 12;
            // Everything from the first occurrence of a marker onward is cut off and the rest is
            // trimmed before FromHtml sees it.
            int index = value.IndexOf(ClipboardData.b("", key));
            Color color;
            if (index != -1)
            {
                value = value.Remove(index, value.Length - index);
                value = value.Trim();
            }
            try
            {
                // FromHtml accepts "#RRGGBB" forms and known color names, such as "Red". Any
                // exception it throws becomes Color.Empty.
                color = ColorTranslator.FromHtml(value);
            }
            catch
            {
                return Color.Empty;
            }
            return color;
        }

        /// <summary>
        /// 得到十六进制颜色值
        /// </summary>
        private Color ParseHexColor(string value)
        {
            // Removes a marker string and rejects text that IsHexString refuses, including empty
            // text. Longer text is cut to 6 digits and shorter text is left-padded with zeros,
            // except 3-digit text. For example, "ff" becomes "0000ff", which gives (0,0,255).
            // Alpha is always 255.
            int index = 7;
            value = value.Replace(ClipboardData.b("", index), string.Empty);
            if (!IsHexString(value)) { return Color.Empty; }
            if (value.Length > 6) { value = value.Substring(0, 6); }
            if (value.Length < 6 && value.Length != 3)
            {
                int ditCount = 6 - value.Length;
                for (int i = 0; i < ditCount; i++) { value = value.Insert(0, "0"); }
            }
            if (value.Length == 3)
            {
                // Expands 3 digits by doubling each one: "abc" becomes "aabc", then "aabbc", then
                // "aabbcc".
                value = value.Insert(0, value[0].ToString());
                value = value.Insert(2, value[2].ToString());
                value = value.Insert(4, value[4].ToString());
            }
            try
            {
                string a = value.Substring(0, 2);
                string b = value.Substring(2, 2);
                string g = value.Substring(4, 2);
                int ra = System.Int32.Parse(a, System.Globalization.NumberStyles.HexNumber,
                    System.Globalization.CultureInfo.InvariantCulture);
                int rg = System.Int32.Parse(b, System.Globalization.NumberStyles.HexNumber,
                    System.Globalization.CultureInfo.InvariantCulture);
                int rb = System.Int32.Parse(g, System.Globalization.NumberStyles.HexNumber,
                    System.Globalization.CultureInfo.InvariantCulture);
                return System.Drawing.Color.FromArgb(ra, rg, rb);
            }
            catch (Exception) { return Color.Empty; }
        }

		/// <summary>
		/// After removing a fixed string, every character must be a digit, a letter a-f or A-F, or
		/// match one extra pattern. The loop stops at the first mismatch, and empty text returns
		/// false because flag starts false.
		/// </summary>
		private bool IsHexString(string str)
        {
            int index = 18;
            str = str.Replace(ClipboardData.b("", index), string.Empty);
            int len = str.Length;
            bool flag = false;
            for (int i = 0; i < len; i++)
            {
                string temp = str[i].ToString();
                if (Regex.IsMatch(temp, "[1234567890]"))
                {
                    flag = true;
                }
                else if (Regex.IsMatch(temp, "[abcdefABCDEF]"))
                {
                    flag = true;
                }
                else if (Regex.IsMatch(temp, ClipboardData.b("", index)))
                {
                    flag = true;
                }
                else
                {
                    flag = false;
                    break;
                }
            }
            return flag;
        }

/// <summary>
/// fromHeader takes precedence over fromPart. Otherwise the table is either the part loaded from a
/// fixed path or entryMap. The key must exist in the chosen table, because the indexer throws
/// KeyNotFoundException when it is absent.
/// </summary>
private Image LoadImage(string key, bool fromHeader, bool fromPart)
        {
            Image result = null;
            string value = null;
            int mydefvalue = 18;
            if (fromHeader)
            {
                Dictionary<string, DictionaryEntry> typePath = this.LoadXmlEntries(this.header);
                DictionaryEntry entry = typePath[key];
                value = (string)entry.Value;
            }
            else
            {
                if (fromPart)
                {
                    Dictionary<string, DictionaryEntry> typePath = this.LoadXmlEntries(ClipboardData.b("", mydefvalue));
                    DictionaryEntry entry = typePath[key];
                    value = entry.Value.ToString();
                }
                else
                {
                    DictionaryEntry themeColor = entryMap[key];
                    value = themeColor.Value.ToString();
                }
            }

            result = LoadImage(value);
            return result;
        }

        /// <summary>
        /// A null or empty localName throws ArgumentException, and a null namespaceUri means an
        /// unqualified lookup. A missing or empty attribute returns float.MaxValue as a "not set"
        /// marker. Otherwise the value is divided by 20, so "1440" gives 72.
        /// </summary>
        private float ReadLengthAttribute(XmlReader reader, string localName, string namespaceUri)
        {
            int index = 2;
            string value;
            if (localName == null)
            {
                throw new ArgumentException(ClipboardData.b("", index));
            }
            if (localName.Length == 0)
            {
                throw new ArgumentException(ClipboardData.b("", index));
            }
            if (namespaceUri != null)
            {
                value = reader.GetAttribute(localName, namespaceUri);
            }
            else
            {
                value = reader.GetAttribute(localName);
            }
            if (string.IsNullOrEmpty(value))
            {
                return float.MaxValue;
            }
            return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture) / 20f;
        }
    }
