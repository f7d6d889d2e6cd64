using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec.Collections;
using Spire.Layouting;

internal partial class DocxThemeReader : IDisposable
{
    /// <summary>
    /// Finds the bytes of a package part inside the given folder.
    /// </summary>
    /// <param name="path">The part path.</param>
    /// <param name="folder">The folder of the part.</param>
    /// <returns>the part bytes, or null if the part is missing</returns>
    internal byte[] FindPartBytes(string path, string folder)
    {
        #region MyRegion

        if (!folder.EndsWith(ColumnCollection.b("", 4)))
        {
            folder = folder + ColumnCollection.b("", 4);
        }

        int idx = path.LastIndexOf(folder);
        string id;
        if (idx > 0)
        {
            id = path.Substring(path.LastIndexOf(folder));
        }
        else
        {
            id = path;
        }

        string name = id.Replace(folder, string.Empty);

        #endregion

        DotDocument entry = GetPackageStream(ColumnCollection.b("", 4) + folder, name);
        if (entry == null)
        {
            entry = GetPackageStream(folder, name);
        }

        if (entry == null)
            return null;

        return ReadStreamBytes(entry);
    }

    /// <summary>
    /// Loads the bytes of a part from the default folder.
    /// </summary>
    /// <param name="path">The part path.</param>
    /// <returns></returns>
    internal byte[] LoadPartBytes(string path)
    {
        return FindPartBytes(path, ColumnCollection.b("", 11));
    }

    #region Helpers

    /// <summary>
    /// Loads an image from the cached entries.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <param name="fromMarkupPart">if set to <c>true</c> the entries of the markup part are used.</param>
    /// <param name="fromDefaultPart">if set to <c>true</c> the entries of the default part are used.</param>
    /// <returns></returns>
    private System.Drawing.Image LoadImage(string id, bool fromMarkupPart, bool fromDefaultPart)
    {
        string img = null;
        if (fromMarkupPart)
        {
            var entries = LoadPartEntries(MarkupPrefix);
            var entry = entries[id];
            img = (string)entry.Value;
        }
        else if (fromDefaultPart)
        {
            var entries = LoadPartEntries(ColumnCollection.b("", 8));
            var entry = entries[id];
            img = entry.Value.ToString();
        }
        else
        {
            var entry = entryCache[id];
            img = entry.Value.ToString();
        }

        return LoadImage(img);
    }

    /// <summary>
    /// Reads all bytes of the entry stream.
    /// </summary>
    /// <param name="imgStream">The entry.</param>
    /// <returns></returns>
    private byte[] ReadStreamBytes(DotDocument imgStream)
    {
        if (imgStream != null)
        {
            var byts = new byte[(int)imgStream.DocumentStream().Length];
            imgStream.DocumentStream().Position = 0;
            imgStream.DocumentStream().Read(byts, 0, byts.Length);
            return byts;
        }
        return null;
    }

    /// <summary>
    /// Gets the entry of a package folder.
    /// </summary>
    /// <param name="key">The folder key.</param>
    /// <param name="target">The target.</param>
    /// <returns></returns>
    private DotDocument GetPackageStream(string key, string target)
    {
        #region MyRegion

        target = target.Replace(key, string.Empty);
        PackageFolder baseDocument = document.DocxPackage
                                             .packagebytesList(key);

        if (baseDocument.bytesArrayList().ContainsKey(target))
        {
            return baseDocument.bytesArrayList()[target];
        }

        #endregion

        return null;
    }

    /// <summary>
    /// Reads and caches the entries of the named part.
    /// </summary>
    /// <param name="name">name of the part</param>
    /// <returns>the cached entries, or null if the part is missing</returns>
    private Dictionary<string, DictionaryEntry> LoadPartEntries(string name)
    {
        if (NestedEntries().ContainsKey(name))
            return NestedEntries()[name];

        PackageFolder package = document.DocxPackage.packagebytesList(ColumnCollection.b("", 17));
        if (!package.partsList().ContainsKey(ColumnCollection.b("", 17) + name))
            return null;

        if (package.partsList()[ColumnCollection.b("", 17) + name].DocumentStream() == null)
            return null;

        PackagePart part = package.partsList()[ColumnCollection.b("", 17) + name];
        part.DocumentStream().Position = 0;
        XmlReader reader = XmlReaderFactory.Create(part.DocumentStream());

        Dictionary<string, DictionaryEntry> entries = new Dictionary<string, DictionaryEntry>();
        ReadCustomXmlEntries(reader, entries);
        NestedEntries().Add(name, entries);
        return NestedEntries()[name];
    }

    #endregion

    /// <summary>
    /// Parses a length into points.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns>the length in points</returns>
    private float ParseLength2(string value)
    {
        if (value.StartsWith(ColumnCollection.b("", 5)))
        {
            value = ColumnCollection.b("", 5) + value;
        }

        if (value.EndsWith(ColumnCollection.b("", 5)))
        {
            float p = float.Parse(value.Replace(ColumnCollection.b("", 5), string.Empty), CultureInfo.InvariantCulture);
            return (float)UnitConverter.GetInstance().ConvertUnits((double)p, PrintUnits.Inch, PrintUnits.Point);
        }
        else if (value.EndsWith(ColumnCollection.b("", 5)))
        {
            float p = float.Parse(value.Replace(ColumnCollection.b("", 5), string.Empty), CultureInfo.InvariantCulture);
            return (float)(p / 65536.0);
        }
        else if (value.EndsWith(ColumnCollection.b("", 5)))
        {
            float p = float.Parse(value.Replace(ColumnCollection.b("", 5), string.Empty), CultureInfo.InvariantCulture);
            return (float)UnitConverter.GetInstance().ConvertUnits((double)p, PrintUnits.Millimeter, PrintUnits.Point);
        }
        else if (value.EndsWith(ColumnCollection.b("", 5)))
        {
            float p = float.Parse(value.Replace(ColumnCollection.b("", 5), string.Empty), CultureInfo.InvariantCulture);
            return (float)UnitConverter.GetInstance().ConvertUnits((double)p, PrintUnits.Centimeter, PrintUnits.Point);
        }
        else if (value.EndsWith(ColumnCollection.b("", 5)))
        {
            float p = float.Parse(value.Replace(ColumnCollection.b("", 5), string.Empty), CultureInfo.InvariantCulture);
            return (float)UnitConverter.GetInstance().ConvertUnits((double)p, PrintUnits.Pixel, PrintUnits.Point);
        }
        else
        {
            value = NormalizeNumeric(value);
            try
            {
                float p = Convert.ToSingle(value, CultureInfo.InvariantCulture);
                return p;
            }
            catch (Exception)
            {
                return float.Parse(value, CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>
    /// Removes the letters from a value that ends with a letter.
    /// </summary>
    /// <param name="value">The value.</param>
    private string NormalizeNumeric(string value)
    {
        if (string.IsNullOrEmpty(value) || !char.IsLetter(value, value.Length - 1))
        {
            return value;
        }

        StringBuilder resultString = new StringBuilder();
        string stringNumber = value;
        for (int i = 0; i < stringNumber.Length; i++)
        {
            char ch = stringNumber[i];
            if (!char.IsLetter(ch))
            {
                resultString.Append(ch);
            }
        }

        return resultString.ToString();
    }

    /// <summary>
    /// Reads an on/off flag from the attribute or the text of the element.
    /// </summary>
    /// <param name="xmlReader">The XML reader.</param>
    /// <returns></returns>
    private bool ReadFlagElement(XmlReader xmlReader)
    {
        bool itValueEquals = true;
        if (xmlReader.AttributeCount > 0)
        {
            string attributeVal = xmlReader.GetAttribute(ColumnCollection.b("", 10),
                attributeDefaults[ColumnCollection.b("", 10)]);
            if (attributeVal == ColumnCollection.b("", 10) || attributeVal == ColumnCollection.b("", 10) ||
                attributeVal == ColumnCollection.b("", 10))
                itValueEquals = false;
        }
        else
        {
            string text = xmlReader.ReadString();
            if (text == ColumnCollection.b("", 10) || text == ColumnCollection.b("", 10) ||
                text == ColumnCollection.b("", 10))
                itValueEquals = false;
        }

        return itValueEquals;
    }

    /// <summary>
    /// Reads an integer attribute.
    /// </summary>
    /// <param name="xml">The XML.</param>
    /// <param name="defaultValue">The value used when the attribute is missing.</param>
    /// <returns></returns>
    private int ReadIntAttribute(XmlReader xml, int defaultValue)
    {
        int width = defaultValue;
        if (xml.AttributeCount > 0)
        {
            string val = xml.GetAttribute(ColumnCollection.b("", 4), attributeDefaults[ColumnCollection.b("", 4)]);
            if (!string.IsNullOrEmpty(val))
                int.TryParse(val, NumberStyles.Integer, CultureInfo.InvariantCulture, out width);
        }

        return width;
    }

    /// <summary>
    /// Reads an on/off attribute of the given namespace.
    /// </summary>
    /// <param name="xmlReader">The XML reader.</param>
    /// <param name="namespaceUri">The namespace of the attribute.</param>
    /// <returns></returns>
    private bool TryReadAttribute(XmlReader xmlReader, string namespaceUri)
    {
        bool result = true;
        if (xmlReader.AttributeCount > 0)
        {
            string attributeVal = xmlReader.GetAttribute(ColumnCollection.b("", 16), namespaceUri);
            if (attributeVal == ColumnCollection.b("", 16) || attributeVal == ColumnCollection.b("", 16) ||
                attributeVal == ColumnCollection.b("", 16))
                result = false;
        }

        return result;
    }

    /// <summary>
    /// Gets the direct text of the element.
    /// </summary>
    /// <param name="xml">The XML.</param>
    /// <returns></returns>
    private string ReadElementText3(XmlReader xml)
    {
        string resultValue = string.Empty;
        if (xml.IsEmptyElement)
        {
            xml.Read();
            return string.Empty;
        }

        xml.Read();
        if (xml.NodeType == XmlNodeType.EndElement)
        {
            resultValue = string.Empty;
        }
        else
        {
            resultValue = xml.Value;
            xml.Skip();
        }

        xml.Skip();
        return resultValue;
    }

    /// <summary>
    /// Parses an integer value.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns></returns>
    private int ParseInt(string value)
    {
        return int.Parse(value.Replace(ColumnCollection.b("", 18), string.Empty), NumberStyles.Integer,
                           CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Parses a color.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <returns></returns>
    private Color ParseColor2(string color)
    {
        if (string.IsNullOrEmpty(color))
            return Color.Empty;

        if (color == ColumnCollection.b("", 5))
            return Color.Black;

        if (color.StartsWith(ColumnCollection.b("", 5)) || color.StartsWith(ColumnCollection.b("", 5)))
            return ParseHexColor(color);

        Color value = ParseColor(color);
        if (value == Color.Empty)
        {
            value = TryParseHtmlColor(color);
        }

        return value;
    }

    /// <summary>
    /// Colors to hex.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <returns></returns>
    private string FormatColor(Color color)
    {
        if (!color.IsEmpty)
        {
            return
                color.R.ToString(ColumnCollection.b("", 8)) + color.G.ToString(ColumnCollection.b("", 8)) +
                color.B.ToString(ColumnCollection.b("", 8));
        }

        return string.Empty;
    }

    /// <summary>
    /// Gets the hex color.
    /// </summary>
    /// <param name="argbColor">Color of the argb.</param>
    /// <returns></returns>
    private Color ParseHexColor(string argbColor)
    {
        int start = argbColor.IndexOf(ColumnCollection.b("", 10)) + 1;
        int end = argbColor.IndexOf(ColumnCollection.b("", 10));
        if (start == -1 || end == -1)
            return Color.White;

        int number = int.Parse(argbColor.Substring(start, end - start));

        string suffix;
        if (argbColor.StartsWith(ColumnCollection.b("", 10)))
            suffix = ColumnCollection.b("", 10);
        else
            suffix = ColumnCollection.b("", 10);

        int alpha = int.Parse(ColumnCollection.b("", 10), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        int red = int.Parse(ColumnCollection.b("", 10), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        int green = int.Parse(ColumnCollection.b("", 10) + suffix, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        int blue = int.Parse(number.ToString(ColumnCollection.b("", 10)), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        return Color.FromArgb(alpha, red, green, blue);
    }

    /// <summary>
    /// Checks whether every character of the value matches one of the patterns.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <returns></returns>
    private bool MatchesNumericPattern(string value)
    {
        bool matches = false;
        value = value.Replace(ColumnCollection.b("", 8), string.Empty);
        for (int i = 0; i < value.Length; i++)
        {
            if (Regex.IsMatch(value[i].ToString(), ColumnCollection.b("", 8)) ||
                Regex.IsMatch(value[i].ToString(), ColumnCollection.b("", 8)) ||
                Regex.IsMatch(value[i].ToString(), ColumnCollection.b("", 8)))
            {
                matches = true;
            }
            else
            {
                return false;
            }
        }

        return matches;
    }
}
