/*
 * Reads raw bytes and images out of the document's package parts and property maps, and turns
 * attribute text into lengths, booleans, integers and colors. LoadBytes and LoadEmbeddedBytes cut
 * a part id out of field text, FindPart resolves it inside the package part named by the keyword,
 * and ReadPartBytes copies that part's stream. LoadRelationships parses a docProps item into a
 * dictionary once and then serves it from a per-URI cache; LoadImage reads a value from that cache
 * or from the entries field and passes it to another LoadImage overload. The remaining helpers
 * parse single values or test characters against patterns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using Spire.Layouting;

internal partial class DocxReader : IDisposable
{
    #region Methods
    /// <summary>
    /// Appends a closing quote to the keyword if it lacks one, keeps the text from the keyword's
    /// last occurrence, and strips every occurrence of the keyword to get the part id. For content
    /// `x DOCVARIABLE"img1` the keyword becomes `DOCVARIABLE"`, the tail is `DOCVARIABLE"img1` and
    /// the id is `img1`. Returns null when no part matches.
    /// </summary>
    internal byte[] LoadEmbeddedBytes(string content, string keyword)
    {
        string tempContent;
        if (!keyword.EndsWith("\""))
            keyword = keyword + "\"";
        int lastIndex = content.LastIndexOf(keyword);
        // Only a positive index cuts the text, so a keyword at index 0, or one that is not found,
        // leaves the whole content in use.
        if (lastIndex > 0)
            tempContent = content.Substring(content.LastIndexOf(keyword));
        else
            tempContent = content;
        string text = tempContent.Replace(keyword, string.Empty);
        PackagePart imagePart = FindPart("" + keyword, text);
        if (imagePart == null)
        {
            imagePart = FindPart(keyword, text);
        }
        if (imagePart != null)
            return ReadPartBytes(imagePart);
        return null;
    }

    internal byte[] LoadBytes(string content)
    {
        return LoadEmbeddedBytes(content, "DOCVARIABLE");
    }

    /// <summary>
    /// The flags choose the source map, and ignoreError wins when both are set: the docProps item
    /// under ValuePrefix, the one under /word/_rels, or else the entries field. Each branch indexes
    /// its dictionary directly, so a name that is not present throws KeyNotFoundException.
    /// </summary>
    private Image LoadImage(string variableName, bool ignoreError, bool findVariableInEntire)
    {
        string variableValue = null;
        if (ignoreError)
        {
            Dictionary<string, DictionaryEntry> dictionary = LoadRelationships(ValuePrefix);
            DictionaryEntry entry = dictionary[variableName];
            variableValue = (string)entry.Value;
        }
        else if (findVariableInEntire)
        {
            Dictionary<string, DictionaryEntry> relationships = LoadRelationships("/word/_rels");
            variableValue = relationships[variableName].Value.ToString();
        }
        else
        {
            variableValue = entries[variableName].Value.ToString();
        }
        Image image = LoadImage(variableValue);
        return image;
    }

    /// <summary>
    /// Rewinds to position 0 before reading, so an earlier read of the same stream does not shorten
    /// the copy. The array is sized from the stream length and filled by one Read call. A null part
    /// gives null.
    /// </summary>
    private byte[] ReadPartBytes(PackagePart part)
    {
        if (part != null)
        {
            int imageLength = (int)part.GetStream().Length;
            byte[] imageEntire = new byte[imageLength];
            part.GetStream().Position = 0;
            part.GetStream().Read(imageEntire, 0, imageLength);
            return imageEntire;
        }
        return null;
    }

    /// <summary>
    /// Removes the key text from the id, fetches the package part registered under the key, and
    /// returns its child part with the remaining id, or null when it has none.
    /// </summary>
    private PackagePart FindPart(string key, string id)
    {
        string imageId = id.Replace(key, string.Empty);
        DocxPart packagePart = document.DocxPackage.GetPart(key);
        if (packagePart.GetParts().ContainsKey(imageId))
        {
            return packagePart.GetParts()[imageId];
        }
        return null;
    }

    /// <summary>
    /// Results are cached by uri, so each item is parsed once per reader and later calls return the
    /// same dictionary instance. The item is looked up as "/docProps" + uri inside the /docProps
    /// part. A missing item or a null stream returns null and is not cached, so the lookup repeats
    /// on the next call.
    /// </summary>
    private Dictionary<string, DictionaryEntry> LoadRelationships(string uri)
    {
        if (GetRelationshipCache().ContainsKey(uri))
        {
            return GetRelationshipCache()[uri];
        }
        DocxPart packagePart = document.DocxPackage.GetPart("/docProps");
        if (!packagePart.GetItems().ContainsKey("/docProps" + uri))
            return null;
        if (packagePart.GetItems()["/docProps" + uri].GetStream() == null)
            return null;
        BookmarkItem part = packagePart.GetItems()["/docProps" + uri];
        // Rewinds the item's stream before parsing, since it may already have been read.
        part.GetStream().Position = 0;
        XmlReader xmlReader = XmlReaderFactory.Create(part.GetStream());
        Dictionary<string, DictionaryEntry> dictionary = new Dictionary<string, DictionaryEntry>();
        ReadCustomProperties(xmlReader, dictionary);
        GetRelationshipCache().Add(uri, dictionary);
        return GetRelationshipCache()[uri];
    }

    /// <summary>
    /// The suffix picks a conversion to points, and the number before it is parsed with the
    /// invariant culture. A value ending in "pi" is divided by 65536, so "131072pi" gives 2. A
    /// value with none of the checked suffixes loses its letters and is parsed as a plain number,
    /// so "12px" gives 12.
    /// </summary>
    float ParseLength2(string value)
    {
        float indexEquals;
        if (value.StartsWith("in"))
        {
            value = "pt" + value;
        }
        // Each unit branch removes every occurrence of its suffix text, not only the trailing one,
        // before parsing.
        if (value.EndsWith("in"))
        {
            indexEquals = float.Parse(value.Replace("in", string.Empty), CultureInfo.InvariantCulture);
            return (float)UnitConverter.GetInstance().ConvertUnits(indexEquals, PrintUnits.Inch, PrintUnits.Point);
        }
        else if (value.EndsWith("pi"))
        {
            indexEquals = float.Parse(value.Replace("pi", string.Empty), CultureInfo.InvariantCulture);
            return (float)(indexEquals / 65536d);
        }
        else if (value.EndsWith("cm"))
        {
            indexEquals = float.Parse(value.Replace("cm", string.Empty), CultureInfo.InvariantCulture);
            return (float)UnitConverter.GetInstance().ConvertUnits(indexEquals, PrintUnits.Millimeter, PrintUnits.Point);
        }
        else if (value.EndsWith("mm"))
        {
            indexEquals = float.Parse(value.Replace("mm", string.Empty), CultureInfo.InvariantCulture);
            return (float)UnitConverter.GetInstance().ConvertUnits(indexEquals, PrintUnits.Centimeter, PrintUnits.Point);
        }
        else if (value.EndsWith("pt"))
        {
            indexEquals = float.Parse(value.Replace("pt", string.Empty), CultureInfo.InvariantCulture);
            return (float)UnitConverter.GetInstance().ConvertUnits(indexEquals, PrintUnits.Pixel, PrintUnits.Point);
        }
        else
        {
            value = TrimTrailingLetters(value);
        }
        // Convert.ToSingle is tried first. On an exception the code falls back to float.Parse with
        // the same culture, which throws on text that is still not numeric.
        try
        {
            return Convert.ToSingle(value, CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return float.Parse(value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Only when the last character is a letter does this rebuild the string without any letters at
    /// all, so "2.5em" gives "2.5" and "a1b" gives "1". "1a2" is returned unchanged, and so are
    /// null and empty strings.
    /// </summary>
    private string TrimTrailingLetters(string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            if (char.IsLetter(value, value.Length - 1))
            {
                StringBuilder newString = new StringBuilder();
                string tempValue = value;
                int index = 0;
                while (index < tempValue.Length)
                {
                    char currentChar = tempValue[index];
                    if (!char.IsLetter(currentChar))
                    {
                        newString.Append(currentChar);
                    }
                    index++;
                }
                return newString.ToString();
            }
        }
        return value;
    }

    /// <summary>
    /// The result defaults to true. If the element has attributes, the attribute named through
    /// attributeNames is read. Otherwise ReadString consumes the element's text and advances the
    /// reader. The result is false only when that text equals one of the compared literals.
    /// </summary>
    bool ReadBoolValue(XmlReader reader)
    {
        bool result = true;
        if (reader.AttributeCount > 0)
        {
            string name = reader.GetAttribute("WelriTec.Bookmark.Name.Method.NameTag", attributeNames["WelriTec.Bookmark.Name.Method.NameAttr"]);
            if (name == "" || name == "" || name == "")
            {
                result = false;
            }
        }
        else
        {
            string text = reader.ReadString();
            if (text == "" || text == "" || text == "")
            {
                result = false;
            }
        }
        return result;
    }

    /// <summary>
    /// Returns defaultValue when the element has no attributes or the attribute is null or empty. A
    /// failed TryParse sets result to 0, so text that does not parse gives 0, not defaultValue.
    /// </summary>
    int ReadIntAttribute(XmlReader reader, int defaultValue)
    {
        int result = defaultValue;
        if (reader.AttributeCount > 0)
        {
            string pageName = reader.GetAttribute("WelriTec.AutoPageNumber.Name.Method.NameTag", attributeNames["WelriTec.AutoPageNumber.Name.Method.NameAttr"]);
            if (!string.IsNullOrEmpty(pageName))
            {
                int.TryParse(pageName, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
            }
        }
        return result;
    }

    /// <summary>
    /// Calls TryGetAttribute with a fixed local name.
    /// </summary>
    bool HasAttributeValue(XmlReader reader, string namespaceUri)
    {
        return TryGetAttribute(reader, namespaceUri, "WelriTec.Attributes.Name");
    }

    /// <summary>
    /// Returns true unless the element has attributes and the named one equals one of the compared
    /// literals. An element without attributes, or a missing attribute for which GetAttribute
    /// returns null, gives true.
    /// </summary>
    bool TryGetAttribute(XmlReader reader, string namespaceUri, string localName)
    {
        bool flag = true;
        if (reader.AttributeCount > 0)
        {
            string nameAttribute = reader.GetAttribute(localName, namespaceUri);
            if (nameAttribute == "WelriTec.Attributes.Method" || nameAttribute == "" || nameAttribute == "")
            {
                flag = false;
            }
        }
        return flag;
    }

    /// <summary>
    /// Every path leaves the reader past the element. For an empty element, one Read moves past it
    /// and an empty string is returned. Otherwise the reader steps to the first child: an immediate
    /// end tag gives an empty string, or else that child's Value is kept and Skip moves off it. The
    /// final Skip moves past the end tag, and only the first child's value is returned.
    /// </summary>
    private string ReadElementText(XmlReader reader)
    {
        string value;
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return string.Empty;
        }
        reader.Read();
        if (reader.NodeType == XmlNodeType.EndElement)
        {
            value = string.Empty;
        }
        else
        {
            value = reader.Value;
            reader.Skip();
        }
        reader.Skip();
        return value;
    }

    /// <summary>
    /// Removes every occurrence of WordAttribute.WidthAttribute's text and parses the rest as an
    /// invariant integer. Any non-digits that remain throw FormatException.
    /// </summary>
    int ParseInt(string value)
    {
        return int.Parse(value.Replace(WordAttribute.WidthAttribute, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Null, empty and "auto" give Color.Empty. Values starting with a space or "f" go to
    /// ParseHexColor2. Other values try ParseHexColor first and fall back to FromHtmlColor only
    /// when that returns Color.Empty.
    /// </summary>
    Color ParseColor(string value)
    {
        Color color = Color.Empty;
        if (string.IsNullOrEmpty(value))
        {
            return Color.Empty;
        }
        if (value == "auto")
        {
            return Color.Empty;
        }
        if (value.StartsWith(" "))
        {
            return ParseHexColor2(value);
        }
        if (value.StartsWith("f"))
        {
            return ParseHexColor2(value);
        }
        color = ParseHexColor(value);
        if (color == Color.Empty)
        {
            color = FromHtmlColor(value);
        }
        return color;
    }

    /// <summary>
    /// Joins R, G and B, each formatted with the same format string, and leaves out alpha. An empty
    /// color gives an empty string.
    /// </summary>
    string ColorToHex(Color color)
    {
        if (color.IsEmpty)
            return string.Empty;

        return color.R.ToString(PathStringConst.constPathString_1) +
                color.G.ToString(PathStringConst.constPathString_1) + color.B.ToString(PathStringConst.constPathString_1);
    }

    /// <summary>
    /// Returns Color.White when the value contains no "#". Otherwise it builds the color with
    /// Color.FromArgb from four hex-parsed components, each of which must lie between 0 and 255.
    /// </summary>
    Color ParseHexColor2(string value)
    {
        int startIndex = value.IndexOf("#") + 1;
        int size = value.IndexOf("#");

        if (size == -1)
            return Color.White;

        int level = int.Parse(value.Substring(startIndex, size - startIndex));
        string hex;
        if (value.StartsWith(""))
            hex = "";
        else
            hex = "";

        int alpha = int.Parse("", NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        int red = int.Parse("", NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        int green = int.Parse("" + hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        int blue = int.Parse(level.ToString(""), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        return Color.FromArgb(alpha, red, green, blue);
    }

    /// <summary>
    /// Removes the fixed text, then tests each character against three patterns in turn, and the
    /// first character that matches none returns false at once. A true result needs at least one
    /// character, with every character matching some pattern, so a value that is empty after the
    /// removal gives false.
    /// </summary>
    bool IsValidNumber(string value)
    {
        bool result = false;
        string reduceName = value.Replace("WelriTec.Attributes.TitleAttr", string.Empty);
        for (int i = 0; i < reduceName.Length; i++)
        {
            char charBeginingA = reduceName[i];
            if (Regex.IsMatch(charBeginingA.ToString(), PathStringConst.constPathString_5))
                result = true;
            else
            {
                if (Regex.IsMatch(reduceName[i].ToString(), PathStringConst.constPathString_4))
                    result = true;
                else
                {
                    char charBeginingZ = reduceName[i];
                    if (Regex.IsMatch(charBeginingZ.ToString(), PathStringConst.constPathString_3))
                    {
                        result = true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }
        return result;
    }
    #endregion
}
