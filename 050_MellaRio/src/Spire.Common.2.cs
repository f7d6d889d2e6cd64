/// <summary>
/// Copies values between objects by reflection and parses header and footer format strings into
/// styled text runs and field placeholders. PropertyMapper fills each property of a target that
/// carries a MemberBindingAttribute, using a same-named or attribute-named property of the source,
/// optionally passed through a converter method on the target. PageHeaderFooter.CreateHeaderFooter
/// builds one shared table of date, time, sheet and file values for a worksheet. It then hands each
/// of the six page-setup strings to HeaderFooterSection.Create, whose nested parser turns '&amp;'
/// codes into a list of FormattedText elements. The result is a two-entry array holding the header
/// and then the footer.
/// </summary>
internal static class PropertyMapper
{
    /// <summary>
    /// Overwriting variant: every bound property whose source value resolves to non-null is
    /// assigned, even if the target already holds a value.
    /// </summary>
    internal static void TransferProperties<T0, T1>(T0 target, T1 source)
    {
        PropertyMapper.CopyProperties<T0, T1>(target, source, true);
    }

    /// <summary>
    /// Fill-only variant: a property is assigned only while its current value is null, so existing
    /// target values survive.
    /// </summary>
    internal static void CopyProperties<T0, T1>(T0 target, T1 source)
    {
        PropertyMapper.CopyProperties<T0, T1>(target, source, false);
    }

    /// <summary>
    /// Does nothing when either object is null. Property lists come from the generic type
    /// arguments, not the runtime types, so properties that exist only on a derived runtime type
    /// are never seen.
    /// </summary>
    private static void CopyProperties<T0, T1>(T0 target, T1 source, bool overwrite)
    {
        if (target == null || source == null)
        {
            return;
        }

        System.Type targetType = typeof(T0);
        System.Type sourceType = typeof(T1);
        System.Type attributeType = typeof(MemberBindingAttribute);
        // Public and non-public instance properties of the target are all candidates, but only
        // those with the binding attribute are filled.
        System.Reflection.PropertyInfo[] properties = targetType.GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
        foreach (System.Reflection.PropertyInfo property in properties)
        {
            object currentValue = property.GetValue(target, null);
            // A boxed value-type property is never null, so in fill-only mode such properties are
            // always skipped.
            if (!overwrite && currentValue != null)
            {
                continue;
            }

            // Inherited attributes count; a property without one is left untouched.
            MemberBindingAttribute[] bindings = property.GetCustomAttributes(attributeType, true) as MemberBindingAttribute[];
            if (bindings.Length <= 0)
            {
                continue;
            }

            // Only the first binding is used if several are present.
            MemberBindingAttribute binding = bindings[0];
            // A null name on the attribute means the source property with the target property's
            // own name, e.g. target Title reads source Title.
            string sourceName = binding.PropertyName() == null ? property.Name : binding.PropertyName();
            object value = null;
            // The helper takes the name by reference; when it reports a self reference, the whole
            // source object becomes the value instead of one of its properties.
            if (MemberNameHelper.IsSelfReference(ref sourceName))
            {
                value = source;
            }
            else
            {
                // The lookup first tries properties declared on the source type itself, which
                // settles names a base class also declares, then falls back to the full hierarchy.
                System.Reflection.PropertyInfo sourceProperty = sourceType.GetProperty(sourceName, System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (sourceProperty == null)
                {
                    sourceProperty = sourceType.GetProperty(sourceName, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                }

                if (sourceProperty != null)
                {
                    value = sourceProperty.GetValue(source, null);
                }
            }

            // A missing source property and a null source value are treated alike: the target
            // property keeps what it had.
            if (value == null)
            {
                continue;
            }

            // When a method name is given, it is looked up on the target type, instance or static,
            // and called with the source value as its single argument; its return value is what
            // gets stored.
            if (!string.IsNullOrEmpty(binding.MethodName()))
            {
                System.Reflection.MethodInfo converter = targetType.GetMethod(binding.MethodName(), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                value = converter.Invoke(target, new object[] { value });
            }

            // The assignment goes through the property's setter, which may be non-public.
            property.SetValue(target, value, null);
        }
    }
}

/// <summary>
/// Marks a target property for PropertyMapper: PropertyName selects the source property and
/// MethodName names an optional converter on the target type; both default to null.
/// </summary>
internal class MemberBindingAttribute : System.Attribute
{
    private string propertyName;
    private string methodName;

    public string PropertyName()
    {
        return this.propertyName;
    }

    public void PropertyName(string value)
    {
        this.propertyName = value;
    }

    public string MethodName()
    {
        return this.methodName;
    }

    public void MethodName(string value)
    {
        this.methodName = value;
    }

    public MemberBindingAttribute()
    {
    }
}

/// <summary>
/// One left, center or right part of a page header or footer, held as an ordered list of text runs
/// and fields plus an optional image.
/// </summary>
internal class HeaderFooterSection : HeaderFooterBase
{
    /// <summary>
    /// Filled once by the parser; the order of entries is the order they appear in the format
    /// string.
    /// </summary>
    private System.Collections.Generic.List<SheetElement> elements;
    private System.Drawing.Image image;
    private HeaderFooterSection()
    {
    }

    internal System.Collections.Generic.List<SheetElement> Elements()
    {
        return this.elements;
    }

    private void Elements(System.Collections.Generic.List<SheetElement> value)
    {
        this.elements = value;
    }

    internal System.Drawing.Image Image()
    {
        return this.image;
    }

    private void Image(System.Drawing.Image value)
    {
        this.image = value;
    }

    /// <summary>
    /// Returns null for null, empty or all-whitespace content, so an image given with such content
    /// is dropped along with it. Otherwise the trimmed content is parsed and the image attached.
    /// </summary>
    internal static HeaderFooterSection Create(string content, System.Drawing.Image image, System.Collections.Generic.Dictionary<MellaRio.Conversion.Element.HeaderFooter.HFFieldType, string> fieldValues)
    {
        if (string.IsNullOrEmpty(content))
        {
            return null;
        }

        content = content.Trim();
        if (content.Length == 0)
        {
            return null;
        }

        HeaderFooterSection section = HeaderFooterSection.HeaderFooterParser.Create(content, fieldValues);
        section.Image(image);
        return section;
    }

    /// <summary>
    /// Single-use parser over one format string; the style, buffer and element list are working
    /// state reset at the start of each Parse.
    /// </summary>
    private class HeaderFooterParser
    {
        /// <summary>
        /// Four font-style suffixes checked against a quoted font name to split a trailing style
        /// off the family name.
        /// </summary>
        private static System.Collections.Generic.Dictionary<System.Drawing.FontStyle, string> fontStyleSuffixes;
        private string content;
        private System.Collections.Generic.Dictionary<MellaRio.Conversion.Element.HeaderFooter.HFFieldType, string> fieldValues;
        private System.Text.StringBuilder buffer;
        private NamedStyle style;
        private System.Collections.Generic.List<SheetElement> elements;
        private HeaderFooterParser(string content, System.Collections.Generic.Dictionary<MellaRio.Conversion.Element.HeaderFooter.HFFieldType, string> fieldValues)
        {
            this.content = content;
            this.fieldValues = fieldValues;
        }

        /// <summary>
        /// Walks the string keeping a running style. Plain text builds up in the buffer and is
        /// flushed as a run whenever a code changes the style or inserts a field, so each run keeps
        /// the style that was active while it was read.
        /// </summary>
        private System.Collections.Generic.List<SheetElement> Parse()
        {
            this.elements = new System.Collections.Generic.List<SheetElement>();
            this.style = new NamedStyle();
            this.buffer = new System.Text.StringBuilder();
            int index = 0;
            int lastIndex = this.content.Length - 1;
            // Each pass reads one character plus a lookahead, so the loop stops one short of the
            // end and the last character is handled after the loop.
            while (index < lastIndex)
            {
                char current = this.content[index++];
                char code = this.content[index];
                // Two plain characters in a row are taken together: "abc" appends 'a' and 'b' in
                // one pass, leaving 'c' for the final step.
                if (current != '&')
                {
                    this.AppendChar(current);
                    if (code != '&')
                    {
                        this.AppendChar(code);
                        index++;
                    }

                    continue;
                }

                // Steps past the code character so index points at any argument that follows it.
                index++;
                switch (code)
                {
                    // A quoted font name, e.g. &"Arial,Bold", runs to the next quote; without a
                    // closing quote the rest of the string is discarded.
                    case '"':
                        {
                            this.FlushText(true);
                            int closing = this.content.IndexOf('"', index);
                            if (closing == -1)
                            {
                                index = this.content.Length;
                                break;
                            }

                            string font = this.content.Substring(index, closing - index);
                            this.style.FontName(font);
                            // Only a name with a comma is checked for a style suffix; the first
                            // matching entry sets the font style and the suffix is cut from the
                            // name.
                            if (font.LastIndexOf(',') != -1)
                            {
                                foreach (System.Collections.Generic.KeyValuePair<System.Drawing.FontStyle, string> suffix in HeaderFooterParser.fontStyleSuffixes)
                                {
                                    if (font.EndsWith(suffix.Value))
                                    {
                                        this.style.FontStyle(suffix.Key);
                                        this.style.FontName(font.Substring(0, font.Length - suffix.Value.Length));
                                        break;
                                    }
                                }
                            }

                            index = closing + 1;
                            break;
                        }
                    case 'A':
                        this.FlushText(true);
                        this.AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.SheetName);
                        break;
                    case 'B':
                        this.FlushText(true);
                        // Bold, italic and strikeout codes toggle their flag with XOR, so a second
                        // use of the same code turns it off again.
                        this.style.FontStyle(this.style.FontStyle() ^ System.Drawing.FontStyle.Bold);
                        break;
                    case 'D':
                        this.FlushText(true);
                        this.AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.Date);
                        break;
                    case 'E':
                        this.FlushText(true);
                        // Double underline and single underline (the 'U' case) each toggle between
                        // their own kind and none, so switching from one kind to the other takes a
                        // single code.
                        this.style.Underline(this.style.Underline() == MellaRio.FontUnderlineType.Double ? MellaRio.FontUnderlineType.None : MellaRio.FontUnderlineType.Double);
                        break;
                    case 'F':
                        this.FlushText(true);
                        this.AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.FileName);
                        break;
                    case 'G':
                        this.FlushText(true);
                        this.AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.NumberOfPages);
                        break;
                    case 'I':
                        this.FlushText(true);
                        this.style.FontStyle(this.style.FontStyle() ^ System.Drawing.FontStyle.Italic);
                        break;
                    // A color code takes exactly the next six characters as its value; if fewer
                    // than six remain, they are dropped and parsing ends.
                    case 'K':
                        this.FlushText(true);
                        if (index + 6 <= this.content.Length)
                        {
                            this.style.Color(this.content.Substring(index, 6));
                            index += 6;
                        }
                        else
                        {
                            index = this.content.Length;
                        }

                        break;
                    // Both 'G' and 'N' produce a NumberOfPages field.
                    case 'N':
                        this.FlushText(true);
                        this.AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.NumberOfPages);
                        break;
                    case 'P':
                        this.FlushText(true);
                        this.AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.PageNumber);
                        break;
                    case 'S':
                        this.FlushText(true);
                        this.style.FontStyle(this.style.FontStyle() ^ System.Drawing.FontStyle.Strikeout);
                        break;
                    case 'T':
                        this.FlushText(true);
                        this.AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.Time);
                        break;
                    case 'U':
                        this.FlushText(true);
                        this.style.Underline(this.style.Underline() == MellaRio.FontUnderlineType.Single ? MellaRio.FontUnderlineType.None : MellaRio.FontUnderlineType.Single);
                        break;
                    // Superscript and subscript exclude each other: turning one on always clears
                    // the other.
                    case 'X':
                        this.FlushText(true);
                        this.style.Subscript(false);
                        this.style.Superscript(!this.style.Superscript());
                        break;
                    case 'Y':
                        this.FlushText(true);
                        this.style.Superscript(false);
                        this.style.Subscript(!this.style.Subscript());
                        break;
                    case 'Z':
                        this.FlushText(true);
                        this.AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.FilePath);
                        break;
                    // An '&' followed by a non-digit that matches no code adds that character
                    // literally, so "&&" yields a single '&'.
                    default:
                        {
                            if (code < '0' || code > '9')
                            {
                                this.AppendChar(code);
                                break;
                            }

                            // One or two digits give a font size: "&12" sets 12 and "&8x" sets 8,
                            // leaving 'x' as text.
                            int size = code - '0';
                            if (index < this.content.Length)
                            {
                                char digit = this.content[index];
                                if (digit >= '0' && digit <= '9')
                                {
                                    size = size * 10 + digit - '0';
                                    index++;
                                }
                            }

                            this.FlushText(true);
                            this.style.FontSize(size);
                            break;
                        }
                }
            }

            // Reached when one character is left unread after the loop, as with "abc" or a
            // trailing lone '&', which is added as plain text.
            if (index == lastIndex)
            {
                this.AppendChar(this.content[index]);
            }

            // The final flush has no later style change to guard against, so the run takes the
            // live style object instead of a copy.
            this.FlushText(false);
            return this.elements;
        }

        /// <summary>
        /// Copying the style matters when parsing continues, because later codes change this.style
        /// in place and would otherwise restyle runs already emitted. The buffer is cleared even
        /// when nothing was flushed.
        /// </summary>
        private void FlushText(bool copyStyle)
        {
            if (this.buffer.Length > 0)
            {
                FormattedText element = new FormattedText();
                element.Style(copyStyle ? this.style.Duplicate() : this.style);
                element.FieldType(MellaRio.Conversion.Element.HeaderFooter.HFFieldType.Text);
                element.Text(this.buffer.ToString());
                this.elements.Add(element);
            }

            this.buffer.Length = 0;
        }

        private void AppendChar(char value)
        {
            this.buffer.Append(value);
        }

        /// <summary>
        /// Fields get a style snapshot and text from the value table when it has the field type;
        /// otherwise only the field type is set, which is how page number and page count fields
        /// arrive from CreateHeaderFooter.
        /// </summary>
        private void AddField(MellaRio.Conversion.Element.HeaderFooter.HFFieldType fieldType)
        {
            FormattedText field = new FormattedText();
            field.Style(this.style.Duplicate());
            field.FieldType(fieldType);
            if (this.fieldValues != null && this.fieldValues.ContainsKey(fieldType))
            {
                field.Text(this.fieldValues[fieldType]);
            }

            this.elements.Add(field);
        }

        private void AddLineBreak()
        {
            this.elements.Add(new LineBreak());
        }

        /// <summary>
        /// Builds the section from the list returned by Parse; each Parse call starts from fresh
        /// state, so the list comes from one complete pass.
        /// </summary>
        internal static HeaderFooterSection Create(string content, System.Collections.Generic.Dictionary<MellaRio.Conversion.Element.HeaderFooter.HFFieldType, string> fieldValues)
        {
            HeaderFooterSection.HeaderFooterParser parser = new HeaderFooterSection.HeaderFooterParser(content, fieldValues);
            parser.Parse();
            HeaderFooterSection section = new HeaderFooterSection();
            section.Elements(parser.Parse());
            return section;
        }

        /// <summary>
        /// Builds the suffix table once per process before the parser is first used.
        /// </summary>
        static HeaderFooterParser()
        {
            int key = 0;
            HeaderFooterSection.HeaderFooterParser.fontStyleSuffixes = new System.Collections.Generic.Dictionary<System.Drawing.FontStyle, string>(4)
            {
                {System.Drawing.FontStyle.Regular, MellaRio.Converter.SheetFinishedEventHandler.b("", key)},
                {System.Drawing.FontStyle.Italic, MellaRio.Converter.SheetFinishedEventHandler.b("", key)},
                {System.Drawing.FontStyle.Bold, MellaRio.Converter.SheetFinishedEventHandler.b("", key)},
                {System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic, MellaRio.Converter.SheetFinishedEventHandler.b("", key)}
            };
        }
    }
}

/// <summary>
/// Element marking a line break between runs.
/// </summary>
internal class LineBreak : SheetElement
{
    public LineBreak()
    {
    }
}

/// <summary>
/// One page header or footer with three optional sections, each null when its format string is
/// empty.
/// </summary>
internal class PageHeaderFooter
{
    private HeaderFooterSection left;
    private HeaderFooterSection center;
    private HeaderFooterSection right;
    private bool isHeader;

    internal HeaderFooterSection LeftSection()
    {
        return this.left;
    }

    private void LeftSection(HeaderFooterSection value)
    {
        this.left = value;
    }

    internal HeaderFooterSection CenterSection()
    {
        return this.center;
    }

    private void CenterSection(HeaderFooterSection value)
    {
        this.center = value;
    }

    internal HeaderFooterSection RightSection()
    {
        return this.right;
    }

    private void RightSection(HeaderFooterSection value)
    {
        this.right = value;
    }

    internal bool IsHeader()
    {
        return this.isHeader;
    }

    private void IsHeader(bool value)
    {
        this.isHeader = value;
    }

    private PageHeaderFooter()
    {
    }

    /// <summary>
    /// Returns a two-entry array: index 0 is the header and index 1 the footer, built from the
    /// sheet's page setup strings and images.
    /// </summary>
    internal static PageHeaderFooter[] CreateHeaderFooter(MellaRio.Worksheet sheet)
    {
        MellaRio.Workbook workbook = sheet.Workbook;
        MellaRio.PageSetup pageSetup = sheet.PageSetup;
        System.Collections.Generic.Dictionary<MellaRio.Conversion.Element.HeaderFooter.HFFieldType, string> fieldValues = new System.Collections.Generic.Dictionary<MellaRio.Conversion.Element.HeaderFooter.HFFieldType, string>();
        // Date and time are taken once, so all six sections show the same moment in the current
        // culture's short formats.
        System.DateTime now = System.DateTime.Now;
        fieldValues[MellaRio.Conversion.Element.HeaderFooter.HFFieldType.Date] = now.ToShortDateString();
        fieldValues[MellaRio.Conversion.Element.HeaderFooter.HFFieldType.Time] = now.ToShortTimeString();
        fieldValues[MellaRio.Conversion.Element.HeaderFooter.HFFieldType.SheetName] = sheet.Name;
        // File fields are added only when the workbook has a file name; without one, FileName and
        // FilePath fields carry no text.
        if (workbook != null && !string.IsNullOrEmpty(workbook.FileName))
        {
            System.IO.FileInfo file = new System.IO.FileInfo(workbook.FileName);
            string path = file.FullName;
            string name = file.Name;
            // Cutting the name off the full path leaves the directory with its trailing separator,
            // e.g. "C:\data\report.xlsx" gives "C:\data\" and "report.xlsx".
            path = path.Substring(0, path.Length - name.Length);
            fieldValues[MellaRio.Conversion.Element.HeaderFooter.HFFieldType.FilePath] = path;
            fieldValues[MellaRio.Conversion.Element.HeaderFooter.HFFieldType.FileName] = name;
        }

        // The same field table is shared by every section, so each sees identical values.
        PageHeaderFooter[] result = new PageHeaderFooter[2];
        PageHeaderFooter header = new PageHeaderFooter();
        header.IsHeader(true);
        header.LeftSection(HeaderFooterSection.Create(pageSetup.LeftHeader, pageSetup.LeftHeaderImage, fieldValues));
        header.CenterSection(HeaderFooterSection.Create(pageSetup.CenterHeader, pageSetup.CenterHeaderImage, fieldValues));
        header.RightSection(HeaderFooterSection.Create(pageSetup.RightHeader, pageSetup.RightHeaderImage, fieldValues));
        result[0] = header;
        PageHeaderFooter footer = new PageHeaderFooter();
        footer.IsHeader(false);
        footer.LeftSection(HeaderFooterSection.Create(pageSetup.LeftFooter, pageSetup.LeftFooterImage, fieldValues));
        footer.CenterSection(HeaderFooterSection.Create(pageSetup.CenterFooter, pageSetup.CenterFooterImage, fieldValues));
        footer.RightSection(HeaderFooterSection.Create(pageSetup.RightFooter, pageSetup.RightFooterImage, fieldValues));
        result[1] = footer;
        return result;
    }
}
