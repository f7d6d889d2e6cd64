/*
 * Reads raw bytes of package parts, loads images through id-to-target maps, and turns attribute
 * text into lengths, integers and colors. ResolvePartContent makes the folder end with a fixed
 * one-character suffix and cuts the part name out of the path. It then asks FindPart for that
 * part, first under a prefixed folder path and then under the bare folder, and ReadPartBytes
 * copies the part's stream. LoadRelationships parses a relationship map once per part name and
 * keeps it in NestedAttributes. The XML helpers read the reader's current element, and some of
 * them move the reader past it.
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

internal partial class CharacterFormatReader : IDisposable
{
    /// <summary>
    /// Part name whose relationship map LoadImage uses when fromPendingPart is true.
    /// </summary>
    private string pendingText;
    /// <summary>
    /// Id-to-entry map LoadImage uses when neither flag is set; each entry's Value is the image
    /// target.
    /// </summary>
    private Dictionary<string, DictionaryEntry> ResourceEntries;

    internal byte[] ResolvePartContent(string path, string folder)
    {
        byte[] content = null;
        string folderName;
        // The suffix is appended only when missing, so a folder that already ends with it is not
        // doubled.
        if (folder.EndsWith($"{(char)((int)0x17ed>>5)}"))
        {
            folderName = folder;
        }
        else
        {
            folderName = folder + $"{(char)((int)0x17ed>>5)}";
        }

        folder = folderName;
        int index = path.LastIndexOf(folder);
        string relativePath;
        // Only a match after position 0 trims the path; a match at position 0 keeps the whole
        // path.
        if (index > 0)
        {
            relativePath = path.Substring(path.LastIndexOf(folder));
        }
        else
        {
            relativePath = path;
        }

        // Replace removes every occurrence of the folder, not just the leading one. Example: with
        // folder F and path "a"+F+"b", relativePath is F+"b" and partName is "b".
        string partName = relativePath.Replace(folder, string.Empty);
        // First try is the folder with the same one-character string in front of it.
        string folderPath = $"{(char)((int)0x17ed>>5)}" + folder;
        ContentPart part = FindPart(folderPath, partName);
        if (part != null)
        {
            content = ReadPartBytes(part);
            return content;
        }

        // Fallback when the prefixed lookup finds nothing; content stays null if this also fails.
        folderPath = folder;
        part = FindPart(folderPath, partName);
        if (part != null)
        {
            content = ReadPartBytes(part);
        }

        return content;
    }

    internal byte[] LoadPartContent(string path)
    {
        // This argument already ends with the suffix ResolvePartContent checks for, so the folder
        // is used unchanged.
        return ResolvePartContent(path, $"{(char)((int)0x17ed>>5)}");
    }

    /// <summary>
    /// fromPendingPart wins over fromRootPart. An id missing from the chosen dictionary makes the
    /// indexer throw KeyNotFoundException.
    /// </summary>
    private Image LoadImage(string id, bool fromPendingPart, bool fromRootPart)
    {
        string target = null;
        if (fromPendingPart)
        {
            Dictionary<string, DictionaryEntry> relationships = LoadRelationships(pendingText);
            DictionaryEntry entry = relationships[id];
            target = (string)entry.Value;
        }
        else if (fromRootPart)
        {
            Dictionary<string, DictionaryEntry> relationships = LoadRelationships($"{(char)((int)0x1419>>5)}");
            DictionaryEntry entry = relationships[id];
            target = entry.Value.ToString();
        }
        else
        {
            DictionaryEntry entry = ResourceEntries[id];
            target = entry.Value.ToString();
        }

        Image image = LoadImage(target);
        if (image == null)
        {
            return null;
        }

        return image;
    }

    /// <summary>
    /// Rewinds the part's stream to 0 and copies it into a buffer the size of its Length, cast to
    /// int, with a single Read call. Returns null for a null part.
    /// </summary>
    private byte[] ReadPartBytes(ContentPart part)
    {
        if (part != null)
        {
            int length = (int)part.fch().Length;
            byte[] buffer = new byte[length];
            part.fch().Position = 0L;
            part.fch().Read(buffer, 0, length);

            return buffer;
        }

        return null;
    }

    /// <summary>
    /// Removes folderPath from partName, then looks the name up in the Files dictionary of the
    /// folder node. Returns null when the key is absent.
    /// </summary>
    private ContentPart FindPart(string folderPath, string partName)
    {
        partName = partName.Replace(folderPath, string.Empty);
        FolderNode folder = document.DocxPackage.ahbu(folderPath);
        if (folder.Files().ContainsKey(partName))
        {
            return folder.Files()[partName];
        }

        return null;
    }

    /// <summary>
    /// Cached maps are returned first. Otherwise the link is keyed by the constant prefix plus
    /// partName in the root folder node. A missing link or a null stream returns null, and that
    /// result is not cached, so later calls look again.
    /// </summary>
    private Dictionary<string, DictionaryEntry> LoadRelationships(string partName)
    {
        if (NestedAttributes().ContainsKey(partName))
        {
            return NestedAttributes()[partName];
        }

        FolderNode folder = document.DocxPackage.ahbu($"{(char)((int)0x1419>>5)}");
        if (!folder.Links().ContainsKey($"{(char)((int)0x1419>>5)}" + partName))
        {
            return null;
        }

        if (folder.Links()[$"{(char)((int)0x1419>>5)}" + partName].fch() == null)
        {
            return null;
        }

        EntryLink link = folder.Links()[$"{(char)((int)0x1419>>5)}" + partName];
        // Rewinding matters because the link's stream may already have been read.
        link.fch().Position = 0L;
        XmlReader reader = XmlReaderFactory.cnm(link.fch());
        Dictionary<string, DictionaryEntry> relationships = new Dictionary<string, DictionaryEntry>();
        ReadPropertyMap(reader, relationships);

        // Add cannot hit a duplicate key here, because the cache check above returned early for
        // any existing key.
        NestedAttributes().Add(partName, relationships);
        return NestedAttributes()[partName];
    }

    /// <summary>
    /// Suffixes are tested in order and the first match wins. Replace strips every occurrence of
    /// the suffix character before parsing. Point, centimeter, pica and pixel values are converted
    /// to millimeters. Any other text goes to StripNonLetters and a plain invariant-culture parse.
    /// </summary>
    private float ParseLength(string value)
    {
        if (value.StartsWith($"{(char)((int)0x1089>>6)}"))
        {
            value = $"{(char)((int)0x1089>>6)}" + value;
        }

        if (value.EndsWith($"{(char)((int)0x1049>>6)}"))
        {
            float points = float.Parse(value.Replace($"{(char)((int)0x1049>>6)}", string.Empty), CultureInfo.InvariantCulture);
            return (float)UnitConverter.adww().adwx((double)points, MeasureUnit2.Point, MeasureUnit2.Millimeter);
        }
        else if (value.EndsWith($"{(char)((int)0x12fd>>6)}"))
        {
            float fixedValue = float.Parse(value.Replace($"{(char)((int)0x12fd>>6)}", string.Empty), CultureInfo.InvariantCulture);
            // Division by 65536, for example 131072 gives 2; this branch does no millimeter
            // conversion.
            return (float)(fixedValue / 65536d);
        }
        else if (value.EndsWith($"{(char)((int)0x10c6>>6)}"))
        {
            float centimeters = float.Parse(value.Replace($"{(char)((int)0x10c6>>6)}", string.Empty), CultureInfo.InvariantCulture);
            return (float)UnitConverter.adww().adwx((double)centimeters, MeasureUnit2.Centimeter, MeasureUnit2.Millimeter);
        }
        else if (value.EndsWith($"{(char)((int)0x12b6>>6)}"))
        {
            float picas = float.Parse(value.Replace($"{(char)((int)0x12b6>>6)}", string.Empty), CultureInfo.InvariantCulture);
            return (float)UnitConverter.adww().adwx((double)picas, MeasureUnit2.Pica, MeasureUnit2.Millimeter);
        }
        else if (value.EndsWith($"{(char)((int)0x17a2>>5)}"))
        {
            float pixels = float.Parse(value.Replace($"{(char)((int)0x17a2>>5)}", string.Empty), CultureInfo.InvariantCulture);
            return (float)UnitConverter.adww().adwx((double)pixels, MeasureUnit2.Pixel, MeasureUnit2.Millimeter);
        }

        value = StripNonLetters(value);
        float result;
        // If Convert.ToSingle throws, float.Parse runs on the same text, and its exception
        // propagates.
        try
        {
            result = Convert.ToSingle(value, CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return float.Parse(value, CultureInfo.InvariantCulture);
        }

        return result;
    }

    /// <summary>
    /// Removes every letter, but only when the last character is a letter. For example "12.5xy"
    /// becomes "12.5", while "x12" is returned unchanged because it ends in a digit.
    /// </summary>
    private string StripNonLetters(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }

        if (!char.IsLetter(value, value.Length - 1))
        {
            return value;
        }

        StringBuilder builder = new StringBuilder();
        string text = value;
        int index = 0;
        while (index < text.Length)
        {
            char current = text[index];

            if (char.IsLetter(current))
            {
                index++;

                continue;
            }

            builder.Append(current);
            index++;
        }

        return builder.ToString();
    }

    /// <summary>
    /// Defaults to true and returns false only when the compared value matches. Without attributes,
    /// ReadString consumes the element's text and moves the reader forward.
    /// </summary>
    private bool ShouldSkipElement(XmlReader reader)
    {
        bool result = true;
        if (reader.AttributeCount > 0)
        {
            string attribute = reader.GetAttribute($"{(char)((int)0x148c>>5)}", namespaceUris[$"{(char)((int)0x148c>>5)}"]);
            if (attribute == $"{(char)((int)0x1419>>5)}"
                || attribute == $"{(char)((int)0x1419>>5)}"
                || attribute == $"{(char)((int)0x1419>>5)}")
            {
                result = false;
            }
        }
        else
        {
            string text = reader.ReadString();
            if (text == $"{(char)((int)0x1419>>5)}"
                || text == $"{(char)((int)0x1419>>5)}"
                || text == $"{(char)((int)0x1419>>5)}")
            {
                result = false;
            }
        }

        return result;
    }

    /// <summary>
    /// defaultValue is kept when there are no attributes or the attribute is empty. A failed
    /// TryParse sets result to 0, not to defaultValue.
    /// </summary>
    private int ReadIntAttribute(XmlReader reader, int defaultValue)
    {
        int result = defaultValue;
        if (reader.AttributeCount > 0)
        {
            string attribute = reader.GetAttribute($"{(char)((int)0x108b>>5)}", namespaceUris[$"{(char)((int)0x108b>>5)}"]);
            if (!string.IsNullOrEmpty(attribute))
            {
                int.TryParse(attribute, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
            }
        }

        return result;
    }

    private bool HasAttribute(XmlReader reader, string namespaceUri)
    {
        return HasAttributeValue(reader, namespaceUri, $"{(char)((int)0x1419>>5)}");
    }

    /// <summary>
    /// Returns true when there are no attributes or the attribute differs, including when
    /// GetAttribute returns null. It returns false only on a match.
    /// </summary>
    private bool HasAttributeValue(XmlReader reader, string namespaceUri, string localName)
    {
        bool result = true;
        if (reader.AttributeCount > 0)
        {
            string attribute = reader.GetAttribute(localName, namespaceUri);
            if (attribute == $"{(char)((int)0x1419>>5)}"
                || attribute == $"{(char)((int)0x1419>>5)}"
                || attribute == $"{(char)((int)0x1419>>5)}")
            {
                result = false;
            }
        }

        return result;
    }

    /// <summary>
    /// Leaves the reader after the element's end tag. Only the Value of the first child node is
    /// returned. An empty element takes one Read and gives an empty string.
    /// </summary>
    private string ReadElementText(XmlReader reader)
    {
        string text;
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return string.Empty;
        }

        reader.Read();
        if (reader.NodeType == XmlNodeType.EndElement)
        {
            text = string.Empty;
        }
        else
        {
            text = reader.Value;
            // The first Skip passes the child node, and the Skip below then passes the end
            // element.
            reader.Skip();
        }

        reader.Skip();

        return text;
    }

    private int ParseInt(string value)
    {
        // Every occurrence of the one character is removed before parsing. Non-numeric or
        // out-of-range text throws.
        return int.Parse(value.Replace($"{(char)((int)0x145b>>5)}", string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Null, empty or the single constant value give Color.Empty. A matching prefix routes to
    /// ParseHexColor2. Otherwise ParseHtmlColor is tried only when ParseHexColor yields
    /// Color.Empty.
    /// </summary>
    private Color ParseColor(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return Color.Empty;
        }

        if (value == $"{(char)((int)0x17ad>>5)}")
        {
            return Color.Empty;
        }

        if (value.StartsWith($"{(char)((int)0x1500>>5)}") || value.StartsWith($"{(char)((int)0x1500>>5)}"))
        {
            return ParseHexColor2(value);
        }

        Color color = ParseHexColor(value);
        if (color == Color.Empty)
        {
            color = ParseHtmlColor(value);
        }

        return color;
    }

    /// <summary>
    /// Formats R, G and B with the same format string and joins them; alpha is not written. An
    /// empty color gives an empty string.
    /// </summary>
    private string FormatColorHex(Color color)
    {
        if (color.IsEmpty)
        {
            return string.Empty;
        }

        byte red = color.R;
        string @do = red.ToString($"{(char)((int)0x15af>>5)}");
        byte green = color.G;
        string id = green.ToString($"{(char)((int)0x15af>>5)}");
        byte blue = color.B;

        return @do + id + blue.ToString($"{(char)((int)0x15af>>5)}");
    }

    private Color ParseHexColor2(string value)
    {
        int start = value.IndexOf($"{(char)((int)0x1512>>5)}") + 1;
        int end = value.IndexOf($"{(char)((int)0x14ef>>5)}");
        if (start == -1 || end == -1)
        {
            return Color.White;
        }

        // The integer between the two delimiter characters; int.Parse throws if that text is not a
        // number.
        int component = int.Parse(value.Substring(start, end - start));
        string suffix;
        if (value.StartsWith($"{(char)((int)0x1432>>5)}"))
        {
            suffix = $"{(char)((int)0x1432>>5)}";
        }
        else
        {
            suffix = $"{(char)((int)0x1432>>5)}";
        }

        int alpha = int.Parse($"{(char)((int)0x1432>>5)}", NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        int red = int.Parse($"{(char)((int)0x1432>>5)}", NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        int green = int.Parse($"{(char)((int)0x1432>>5)}" + suffix, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        int blue = int.Parse(component.ToString($"{(char)((int)0x1432>>5)}"), NumberStyles.HexNumber, CultureInfo.InvariantCulture);

        // FromArgb throws ArgumentException if any component falls outside 0 to 255.
        return Color.FromArgb(alpha, red, green, blue);
    }

    /// <summary>
    /// After removing one character, every remaining character must match at least one pattern.
    /// Because result is set only inside the loop, text that becomes empty returns false.
    /// </summary>
    private bool IsNumericString(string value)
    {
        bool result = false;
        value = value.Replace($"{(char)((int)0x142c>>5)}", string.Empty);
        int index = 0;
        int length = value.Length;
        while (index < length)
        {
            char current = value[index];

            if (!Regex.IsMatch(current.ToString(), $"{(char)((int)0x170b>>5)}")
                && !Regex.IsMatch(current.ToString(), $"{(char)((int)0x170b>>5)}")
                && !Regex.IsMatch(current.ToString(), $"{(char)((int)0x170b>>5)}"))
            {
                return false;
            }

            result = true;
            index++;
        }

        return result;
    }
}
