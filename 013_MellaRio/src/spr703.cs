/*
 * Copies attribute-selected property values between objects through reflection, and turns
 * worksheet header and footer code strings into lists of styled text and field elements. For the
 * header and footer work, HeaderFooter2.Create builds one map of field values and passes it to
 * HeaderFooterSection.Create for each of the six header and footer slots. That call trims the
 * string and hands it to HeaderFooterParser, which walks the characters with a running style and a
 * text buffer. The parser turns the buffer into an element before every style change or field, so
 * each element keeps the style that was in force when its text was read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using MellaRio;
using System.Reflection;
using System.Drawing;
using System.IO;
using HFFieldType = MellaRio.Conversion.Element.HeaderFooter.HFFieldType;

/// <summary>
/// Reflection helper that fills properties marked with PropertyMapAttribute on a target from a
/// source object.
/// </summary>
internal static class PropertyMapper
{
    /// <summary>
    /// Passes overwrite = true, so every mapped property is assigned whenever a non-null source
    /// value is found, even if it already holds a value.
    /// </summary>
    internal static void CopyMapped<T0, T1>(T0 target, T1 source)
    {
        Copy<T0, T1>(target, source, true);
    }

    /// <summary>
    /// Passes overwrite = false, so only mapped properties whose current value is null are filled.
    /// </summary>
    internal static void CopyAll<T0, T1>(T0 target, T1 source)
    {
        Copy<T0, T1>(target, source, false);
    }

    /// <summary>
    /// Properties come from the static type arguments rather than the runtime types, so members
    /// added only by a subclass of T0 or T1 are not seen. A null source value never clears the
    /// target, because such properties are skipped.
    /// </summary>
    private static void Copy<T0, T1>(T0 target, T1 source, bool overwrite)
    {
        if (target == null || source == null)
            return;

        Type targetType = typeof(T0);
        Type sourceType = typeof(T1);
        Type attributeType = typeof(PropertyMapAttribute);

        // Includes non-public instance properties, so private members marked with the attribute
        // are mapped too.
        PropertyInfo[] properties = targetType.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

        for (int i = 0; i < properties.Length; i++)
        {
            PropertyInfo property = properties[i];
            // Value-type properties always read as a non-null boxed value, so in the no-overwrite
            // mode they are never filled.
            object currentValue = property.GetValue(target, null);

            // without overwriting only properties that are still empty are filled
            if (!overwrite && currentValue != null)
                continue;

            PropertyMapAttribute[] attributes = property.GetCustomAttributes(attributeType, true) as PropertyMapAttribute[];
            if (attributes.Length <= 0)
                continue;

            // Only the first attribute counts; a null PropertyName means the source property with
            // the same name as the target property.
            PropertyMapAttribute mapping = attributes[0];
            string sourceName = mapping.PropertyName == null ? property.Name : mapping.PropertyName;
            object value = null;

            if (ComponentUtilities.IsBlankAfterTrim(ref sourceName))
            {
                // a blank name maps the source object itself
                value = source;
            }
            else
            {
                // The declared-only lookup runs first so that a property hidden with the same name
                // in a derived source type resolves to the derived one, since a plain GetProperty
                // can throw an ambiguous-match exception in that case. The second lookup then
                // reaches inherited properties.
                PropertyInfo sourceProperty = sourceType.GetProperty(sourceName,
                    BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                if (sourceProperty == null)
                    sourceProperty = sourceType.GetProperty(sourceName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

                if (sourceProperty != null)
                    value = sourceProperty.GetValue(source, null);
            }

            if (value == null)
                continue;

            // The converter is looked up on the target type, may be static or instance, and must
            // take the source value as its single argument; its return value replaces the value
            // before assignment.
            if (!String.IsNullOrEmpty(mapping.MethodName))
            {
                MethodInfo converter = targetType.GetMethod(mapping.MethodName,
                    BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
                // The target is passed as the instance; reflection ignores it when the converter
                // is static.
                value = converter.Invoke(target, new object[] { value });
            }

            property.SetValue(target, value, null);
        }
    }
}

/// <summary>
/// Marks a target property for PropertyMapper: PropertyName selects the source property, and
/// MethodName names an optional converter on the target type.
/// </summary>
internal class PropertyMapAttribute : Attribute
{
    private string propertyName;
    public string PropertyName
    {
        get { return propertyName; }
        set { propertyName = value; }
    }
    private string methodName;
    public string MethodName
    {
        get { return methodName; }
        set { methodName = value; }
    }
}

/// <summary>
/// One parsed header or footer slot, holding its ordered elements and an optional image.
/// </summary>
internal class HeaderFooterSection : ConversionHelperBase
{
    private List<HeaderFooterElement> parts;
    private Image image;

    private HeaderFooterSection() { } // can be constructed only from program code

    /// <summary>
    /// Elements are in source order; text elements carry a style snapshot taken when they were
    /// flushed.
    /// </summary>
    internal List<HeaderFooterElement> Elements
    {
        get { return parts; }
        private set { parts = value; }
    }

    internal Image Image
    {
        get { return image; }
        private set
        {
            image = value;
        }
    }

    /// <param name="hfFieldValueMap">predefined values of fields such as HFFieldType.Date, HFFieldType.Time, etc</param>
    internal static HeaderFooterSection Create(String sourceString, Image leftImage,
        Dictionary<HFFieldType, string> hfFieldValueMap)
    {
        // Null, empty and whitespace-only strings give no section at all. The rest is trimmed
        // before parsing, so leading and trailing spaces never become text.
        if (String.IsNullOrEmpty(sourceString) || (sourceString = sourceString.Trim()).Length == 0)
            return null;

        var hf = HeaderFooterSection.HeaderFooterParser.ParseSection(sourceString, hfFieldValueMap);
        hf.Image = leftImage;
        return hf;
    }

    /// <summary>
    /// Single-use parser: each instance holds one source string and mutable state (buffer, current
    /// style, element list), and Parse rebuilds that state on entry.
    /// </summary>
    private class HeaderFooterParser
    {
        /// <summary>
        /// Font-spec suffixes checked against the quoted font text to split off a FontStyle.
        /// </summary>
        private static Dictionary<FontStyle, string> fontBottomStyles;

        private string source;
        private Dictionary<HFFieldType, string> fieldValues;

        private StringBuilder currentText;
        private CloneableStyle currentFontInfo;

        private List<HeaderFooterElement> parts;

        private HeaderFooterParser(String sourceString, Dictionary<HFFieldType, string> hfFieldValueMap)
        {
            source = sourceString;
            fieldValues = hfFieldValueMap;
        }

        static HeaderFooterParser()
        {
            fontBottomStyles = new Dictionary<FontStyle, string>
                                           {
                                               {  FontStyle.Regular, "&\"-,Regular\"" },
                                               {  FontStyle.Italic,"&\"-,Italic\"" },
                                               {  FontStyle.Bold,"&\"-,Bold\"" },
                                               {  FontStyle.Italic|FontStyle.Bold, "&\"-,Bold Italic\"" }
                                           };
        }

        /// <summary>
        /// Reads two characters per step: the current one and the one after it. An '&amp;' makes
        /// the following character a format or field code, and any other character is literal text.
        /// Because reading stops one short of the end, the last character is handled after the
        /// loop.
        /// </summary>
        private List<HeaderFooterElement> Parse()
        {
            parts = new List<HeaderFooterElement>();

            currentFontInfo = new CloneableStyle();
            currentText = new StringBuilder();

            const char fieldSeparationSymbol = '&';

            int position = 0;

            int maxPosition = source.Length - 1;

            // The loop needs position < maxPosition so that source[position] on the next line
            // stays in range after the increment.
            while ( position < maxPosition)
            {
                char currentSymbol = source[position++];
                char nextSymbol = source[position]; // next char is the symbol the actual logic will be done on

                if (currentSymbol != fieldSeparationSymbol)
                {
                    AddAsText(currentSymbol);
                    // When the next character is '&', it is not consumed here, so it becomes the
                    // current character of the next step and starts a code.
                    if (nextSymbol != fieldSeparationSymbol)
                    {
                        AddAsText(nextSymbol);
                        position++;
                    }
                }
                else {

                    // Steps past the code character, so position now points just after "&x".
                    position++;

                    switch (nextSymbol)
                    {
                        case '"':
                            {
                                // Text read so far is flushed with a copy of the old style before
                                // the font changes; this is why every case below calls
                                // AddAsParts(true) first.
                                AddAsParts(true);

                                // The font spec runs up to the next double quote. Without one,
                                // position jumps to maxPosition, so only the final character is
                                // added afterwards and the rest is dropped.
                                int position2 = source.IndexOf('"', position);

                                if (position2 >= 0)
                                {
                                    string fontStyles = source.Substring(position, position2 - position);

                                    // If no known suffix matches, the whole quoted text stays as
                                    // the font name and the style is left as it was.
                                    currentFontInfo.FontName = fontStyles;

                                    int index = fontStyles.LastIndexOf(',');
                                    if (index >= 0)
                                    {
                                        foreach (KeyValuePair<FontStyle, string> fontStyle in fontBottomStyles)
                                        {

                                            if (fontStyles.EndsWith(fontStyle.Value))
                                            {
                                                currentFontInfo.Style = fontStyle.Key;
                                                currentFontInfo.FontName = fontStyles.Substring(0, fontStyles.Length - fontStyle.Value.Length);
                                                break;
                                            }
                                        }
                                    }

                                    position = position2 + 1;
                                }
                                else
                                    position = maxPosition;
                            }
                            break;

                        case 'B':
                            AddAsParts(true);
                            // XOR toggles only the bold bit: "&B...&B" switches bold on and off
                            // again and leaves italic and strikeout alone.
                            currentFontInfo.Style = currentFontInfo.Style ^ FontStyle.Bold;
                            break;

                        case 'I':
                            AddAsParts(true);
                            currentFontInfo.Style = currentFontInfo.Style ^ FontStyle.Italic;
                            break;

                        case 'S':
                            AddAsParts(true);
                            currentFontInfo.Style = currentFontInfo.Style ^ FontStyle.Strikeout;
                            break;

                        case 'E':
                            AddAsParts(true);
                            // A second "&E" turns double underline off, while "&E" after "&U"
                            // replaces single underline with double rather than removing it.
                            currentFontInfo.Underline = currentFontInfo.Underline == FontUnderlineType.Double ? FontUnderlineType.None
                                : FontUnderlineType.Double;
                            break;

                        case 'U':
                            AddAsParts(true);
                            currentFontInfo.Underline = currentFontInfo.Underline == FontUnderlineType.Single ? FontUnderlineType.None
                                : FontUnderlineType.Single;
                            break;

                        // X and Y toggle IsStrikethrough and IsLocked respectively, and each
                        // clears the other flag, so at most one of the two is ever set.
                        case 'X':
                            AddAsParts(true);
                            currentFontInfo.IsLocked = false;
                            currentFontInfo.IsStrikethrough = !currentFontInfo.IsStrikethrough;
                            break;

                        case 'Y':
                            AddAsParts(true);
                            currentFontInfo.IsStrikethrough = false;
                            currentFontInfo.IsLocked = !currentFontInfo.IsLocked;
                            break;

                        // Field codes add a separate field element right after the flushed text;
                        // the field carries its own copy of the current style.
                        case 'D':
                            AddAsParts(true);
                            AddFieldValue(HFFieldType.Date);
                            break;
                        case 'T':
                            AddAsParts(true);
                            AddFieldValue(HFFieldType.Time);
                            break;

                        case 'F':
                            AddAsParts(true);
                            AddFieldValue(HFFieldType.FileName);
                            break;
                        case 'A':
                            AddAsParts(true);
                            AddFieldValue(HFFieldType.SheetName);
                            break;
                        case 'P':
                            AddAsParts(true);
                            AddFieldValue(HFFieldType.PageNumber);
                            break;
                        case 'N':
                            AddAsParts(true);
                            AddFieldValue(HFFieldType.NumberOfPages);
                            break;
                        // G produces the same NumberOfPages field as N.
                        case 'G':
                            AddAsParts(true);
                            AddFieldValue(HFFieldType.NumberOfPages);
                            break;
                        case 'Z':
                            AddAsParts(true);
                            AddFieldValue(HFFieldType.FilePath);
                            break;
                        case 'K':
                            AddAsParts(true);
                            // K takes the next six characters as-is into Name. With fewer than six
                            // left, position moves to source.Length, which ends the loop and also
                            // stops the final character from being added.
                            if ((position + 6) <= source.Length)
                            {
                                currentFontInfo.Name = source.Substring(position, 6);
                                position += 6;
                            }
                            else
                                position = source.Length;
                            break;

                        default:

                            // A run of digits sets the font size. For "&12x" (maxPosition 3), the
                            // first digit gives 1, and the inner loop reads '2' to make 12 and
                            // stops at position 3. The 'x' is then added after the loop. The inner
                            // loop never reads the last character of the string.
                            if (  nextSymbol >= '0' && nextSymbol <= '9')
                            {
                                var fontSize = nextSymbol - '0';

                                while(position < maxPosition)
                                {
                                    nextSymbol = source[position];

                                    if (nextSymbol >= '0' && nextSymbol <= '9')
                                    {
                                        fontSize = fontSize * 10 + nextSymbol - '0';
                                        position++;
                                    }
                                    else
                                        break;
                                }
                                    
                                AddAsParts(true);
                                currentFontInfo.Size = fontSize;
                                break;
                            }

                            // Any other character after '&' is kept literally, so "&&" yields a
                            // single '&' in the text.
                            AddAsText(nextSymbol);
                            break;
                    }
                }
            }

            // Here position is either maxPosition, meaning the last character is still unread, or
            // source.Length, meaning it was already consumed or skipped. For "abc", the loop adds
            // 'a' and 'b' and stops at 2, so 'c' is added here; for "ab", position ends at 2 and
            // nothing more is added.
            if (position == maxPosition)
                AddAsText(source[position]);

            // The final flush passes the live style object rather than a copy, since no further
            // style change follows.
            AddAsParts(false);

            return parts;
        }

        /// <summary>
        /// An empty buffer adds no element but is still reset. With includeFontInfo false, the
        /// element shares the current style object, so later style changes would show through it.
        /// </summary>
        private void AddAsParts(bool includeFontInfo)
        {
            if (currentText.Length > 0)
            {
                var hfPart = new HeaderFooterField();

                hfPart.Options = includeFontInfo ? currentFontInfo.CloneStyle() : currentFontInfo;

                hfPart.FieldType = HFFieldType.Text;
                hfPart.Text = currentText.ToString();

                parts.Add(hfPart);
            }

            currentText.Length = 0;
        }

        private void AddAsText(char fieldSignature)
        {
            currentText.Append(fieldSignature); // append the symbol for some field (see above) or text itself
        }

        /// <summary>
        /// A field element is added even when no value is known; its Text is then left unset. In
        /// the shown caller, PageNumber and NumberOfPages have no entry, so those fields always
        /// arrive without text.
        /// </summary>
        private void AddFieldValue(HFFieldType fieldType)
        {
            var hfPart = new HeaderFooterField();
            hfPart.Options = currentFontInfo.CloneStyle();
            hfPart.FieldType = fieldType;

            if ((fieldValues != null) && fieldValues.ContainsKey(fieldType))
                hfPart.Text = fieldValues[fieldType];

            parts.Add(hfPart);
        }

        private void AddBreak()
        {
            parts.Add(new HeaderFooterBreak());
        }

        /// <summary>
        /// The only path that creates a HeaderFooterSection, since its constructor is private; the
        /// image is set afterwards by Create.
        /// </summary>
        internal static HeaderFooterSection ParseSection(String sourceString, Dictionary<HFFieldType, string> hfFieldValueMap)
        {
            HeaderFooterParser sourceParser = new HeaderFooterParser(sourceString, hfFieldValueMap);

            sourceParser.Parse();

            var hfFomula = new HeaderFooterSection();
            hfFomula.Elements = sourceParser.parts;

            return hfFomula;
        }
    }
}

internal class HeaderFooterBreak : HeaderFooterElement
{
    public HeaderFooterBreak()
    {
    }
}

internal class HeaderFooter2
{
    private HeaderFooterSection left;
    private HeaderFooterSection center;
    private HeaderFooterSection right;
    private bool isHeaderType;

    internal HeaderFooterSection Left
    {
        get { return left; }
        private set { left = value; }
    }

    internal HeaderFooterSection Center
    {
        get { return center; }
        private set { center = value; }
    }

    internal HeaderFooterSection Right
    {
        get { return right; }
        private set { right = value; }
    }

    internal bool IsHeader
    {
        get { return isHeaderType; }
        private set { isHeaderType = value; }
    }

    private HeaderFooter2() { }

    /// <summary>
    /// Returns exactly two objects: index 0 is the header and index 1 is the footer. Each has left,
    /// center and right sections, and a section is null where its string is blank. All six sections
    /// share one field-value map, so they see the same date and time.
    /// </summary>
    internal static HeaderFooter2[] Create(Worksheet worksheet)
    {
        var excelPageSettings = worksheet.ParentWorkbook;
        var pageSetup = worksheet.PageSetup;

        var hfFieldValues = new Dictionary<HFFieldType, string>();
        var now = DateTime.Now;

        // Date and time are formatted once, with the current culture's short formats, when this
        // method runs.
        hfFieldValues[HFFieldType.Date] = now.ToShortDateString();
        hfFieldValues[HFFieldType.Time] = now.ToShortTimeString();
        hfFieldValues[HFFieldType.SheetName] = worksheet.Name;

        // the file path field holds the folder without the file name
        if (excelPageSettings != null && !String.IsNullOrEmpty(excelPageSettings.FullFileName))
        {
            FileInfo fileInfo = new FileInfo(excelPageSettings.FullFileName);
            string pathValue = fileInfo.FullName;
            string nameValue = fileInfo.Name;

            // Removing the file name from the full path leaves the folder with its trailing
            // separator. For example, C:\data\book.xlsx gives a path of C:\data\ and a name of
            // book.xlsx. A relative file name is resolved by FileInfo against the current
            // directory.
            pathValue = pathValue.Substring(0, pathValue.Length - nameValue.Length);

            hfFieldValues[HFFieldType.FilePath] = pathValue;
            hfFieldValues[HFFieldType.FileName] = nameValue;
        }

        HeaderFooter2[] hFs = new HeaderFooter2[2];
        hFs[0] = new HeaderFooter2()
        {
            IsHeader = true,
            Left = HeaderFooterSection.Create(pageSetup.LeftHeader, pageSetup.LeftHeaderImage, hfFieldValues),
            Center = HeaderFooterSection.Create(pageSetup.CenterHeader, pageSetup.CenterHeaderImage, hfFieldValues),
            Right = HeaderFooterSection.Create(pageSetup.RightHeader, pageSetup.RightHeaderImage, hfFieldValues)
        };

        hFs[1] = new HeaderFooter2()
        {
            IsHeader = false,
            Left = HeaderFooterSection.Create(pageSetup.LeftFooter, pageSetup.LeftFooterImage, hfFieldValues),
            Center = HeaderFooterSection.Create(pageSetup.CenterFooter, pageSetup.CenterFooterImage, hfFieldValues),
            Right = HeaderFooterSection.Create(pageSetup.RightFooter, pageSetup.RightFooterImage, hfFieldValues)
        };

        return hFs;
    }
}
