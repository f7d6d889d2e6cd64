/*
 * Reads style-related XML from an XmlTextReader into the lookup tables of a WorkbookContext2 and
 * into the workbook's cell-format collection. Three entry points take a reader positioned on a
 * container element, store it in the reader field and walk its children. Number-style children go
 * to ReadNumberStyle, style children to ReadStyle and property children to ReadPartProperties, and
 * any other child is skipped. ReadStyle first copies the style's name, family, parent, display and
 * linked names into fields, then hands off to a family-specific reader that registers a record
 * under that name. ReadCellFormat resolves its parent through context.IndexTable and its linked
 * number format through context.GetEntry, so a parent or number style read later than the style
 * that refers to it has no effect on that style.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

/// <summary>
/// Holds a single XmlTextReader at a time and passes it implicitly through fields, so its methods
/// are not meant to be used on two readers at once. Every child-loop branch ends in code that calls
/// Skip or reads through the element's children; a new branch that does neither would leave the
/// loop on the same node.
/// </summary>
internal class WorkbookPartReader
{
    /// <summary>
    /// Current reader, assigned by whichever entry point was called last and used by every private
    /// reader method.
    /// </summary>
    private XmlTextReader reader;
    /// <summary>
    /// Destination for everything parsed: number-format entries, name tables, index tables and
    /// per-family style tables.
    /// </summary>
    private WorkbookContext2 context;
    /// <summary>
    /// The object returned by context.Owner.adbc(), cached here; its rhv() collection receives the
    /// parsed cell formats and supplies parent formats by index.
    /// </summary>
    private WorkbookContext workbook;
    private ColorPalette2 palette;
    /// <summary>
    /// Set by ReadStyle from the style element's attributes and read by the family-specific readers
    /// it calls; ReadStyle nulls all five first so one style's values never carry into the next.
    /// </summary>
    private string styleFamily;
    private string styleName;
    private string displayName;
    private string parentName;
    private string linkedName;
    /// <summary>
    /// When true, ReadCellFormat names each format after its style, clears its flags and merge
    /// state, and registers it with yra or yrd instead of yqz with a parent index.
    /// </summary>
    private bool namedStylesOnly;
    /// <summary>
    /// Matches any digit from 1 to 9, so literal text containing such a digit is quoted in the
    /// format string, while text whose only digits are zeros is appended as it is.
    /// </summary>
    private Regex digitPattern = new Regex("[1-9]+");
    /// <summary>
    /// Reset by ReadNumberStyle before each style and set by AppendNumberPattern whenever a
    /// decimal-places attribute is present, even one whose value is zero; it keeps a plain "0"
    /// format from being discarded when decimals were stated.
    /// </summary>
    private bool hasDecimals;
    /// <summary>
    /// Set from a cell-format attribute in ReadCellFormatAttributes and read by ReadReaderSettings,
    /// where it switches one mode value from Distributed to Top; ReadCellFormat clears it before
    /// and after each cell style so it applies only inside that style.
    /// </summary>
    private bool alternateMode;

    /// <summary>
    /// Takes the palette and workbook from context.Owner.adbc(), so the context's owner must
    /// already be set up when the reader is built.
    /// </summary>
    internal WorkbookPartReader(WorkbookContext2 context, bool namedStylesOnly)
    {
        this.context = context;
        this.palette = context.Owner.adbc().rgk();
        this.namedStylesOnly = namedStylesOnly;
        this.workbook = context.Owner.adbc();
    }

    /// <summary>
    /// Handles a container whose children are all number styles: each child named in LookupTable232
    /// goes to ReadNumberStyle, and any other child is skipped.
    /// </summary>
    internal void ReadHeaderElement(XmlTextReader reader)
    {
        this.reader = reader;
        // An empty container has no children to walk, so it is skipped in one step and the method
        // returns.
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Moves from the container's start tag onto its first child before the loop starts testing
        // positions.
        reader.Read();
        // The loop runs while XmlElementSerializer.ValidateXmlReader accepts the current position;
        // each iteration must advance the reader, or the loop would test the same node again.
        while (XmlElementSerializer.ValidateXmlReader(reader))
        {
            string name = reader.LocalName.ToLower();
            int index;
            if (name != null)
            {
                // The shared static table is built on first use and then reused by every later
                // call and every instance.
                if (LookupTables.LookupTable232 == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                    dictionary.Add("key0", 0);
                    dictionary.Add("key1", 1);
                    dictionary.Add("key2", 2);
                    dictionary.Add("key3", 3);
                    dictionary.Add("key4", 4);
                    dictionary.Add("key5", 5);
                    LookupTables.LookupTable232 = dictionary;
                }
                // The index itself is not used here; finding the name in the table is enough to
                // treat the child as a number style.
                if (LookupTables.LookupTable232.TryGetValue(name, out index))
                {
                    this.ReadNumberStyle();
                    continue;
                }
            }
            // Reached for names that are not in the table, which also covers nodes that are not
            // elements.
            reader.Skip();
        }
    }

    /// <summary>
    /// Routes each child of a record container by comparing its lowercased local name with fixed
    /// literals: one name is skipped through SkipElement, others go to ReadStyle or
    /// ReadPartProperties, and anything else is skipped.
    /// </summary>
    internal void ReadRecordElement(XmlTextReader reader)
    {
        this.reader = reader;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        // Steps into the first child so the loop below sees children, not the container itself.
        reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(reader))
        {
            string name = reader.LocalName.ToLower();
            if (name == null)
            {
                reader.Skip();
            }
            else if (name == "")
            {
                this.SkipElement();
            }
            else if (name == "")
            {
                this.ReadStyle();
            }
            else if (name == "")
            {
                this.ReadPartProperties();
            }
            else
            {
                reader.Skip();
            }
        }
    }

    /// <summary>
    /// A combined dispatcher over the nine names in LookupTable233: index 0 is skipped, indexes 1
    /// to 6 are number styles, 7 is a style element and 8 is a property element.
    /// </summary>
    internal void ReadTypedElement(XmlTextReader reader)
    {
        this.reader = reader;
        if (reader.IsEmptyElement)
        {
            reader.Skip();
            return;
        }
        reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(reader))
        {
            string name = reader.LocalName.ToLower();
            int index;
            if (name != null)
            {
                if (LookupTables.LookupTable233 == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
                    dictionary.Add("key0", 0);
                    dictionary.Add("key1", 1);
                    dictionary.Add("key2", 2);
                    dictionary.Add("key3", 3);
                    dictionary.Add("key4", 4);
                    dictionary.Add("key5", 5);
                    dictionary.Add("key6", 6);
                    dictionary.Add("key7", 7);
                    dictionary.Add("key8", 8);
                    LookupTables.LookupTable233 = dictionary;
                }
                if (LookupTables.LookupTable233.TryGetValue(name, out index))
                {
                    // Indexes 1 to 6 share one handler, so each of those element names produces a
                    // number-format entry the same way.
                    switch (index)
                    {
                        case 0:
                            this.SkipElement();
                            continue;
                        case 1:
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                            this.ReadNumberStyle();
                            continue;
                        case 7:
                            this.ReadStyle();
                            continue;
                        case 8:
                            this.ReadPartProperties();
                            continue;
                    }
                }
            }
            reader.Skip();
        }
    }

    /// <summary>
    /// Builds one number-format string from a number-style element and stores it with
    /// context.AddEntry under the element's key attribute. Each known child appends its piece in
    /// document order, and condition-map children collect LabelTriple items into a list stored
    /// alongside the format.
    /// </summary>
    private void ReadNumberStyle()
    {
        string styleKey = null;
        bool useText = true;
        // Two attributes are read: the entry key, and a flag compared with "true"
        // case-insensitively that later decides how case 6 is rendered; the flag stays true when
        // its attribute is absent.
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                if (name == null)
                {
                    continue;
                }
                if (name == "")
                {
                    styleKey = this.reader.Value;
                }
                else if (name == "")
                {
                    useText = this.reader.Value.ToLower() == "true";
                }
            }
            // Returns from the last attribute to the element node, so the IsEmptyElement test and
            // Read below act on the element.
            this.reader.MoveToElement();
        }
        // A style with no children is still registered, with an empty format and null conditions,
        // so that later lookups of its key still find an entry.
        if (this.reader.IsEmptyElement)
        {
            this.context.AddEntry(styleKey, "", null);
            this.reader.Skip();
            return;
        }
        // The builder and condition list are local to this call, while hasDecimals is a field
        // reset here because AppendNumberPattern sets it during the loop.
        StringBuilder format = new StringBuilder();
        this.hasDecimals = false;
        ArrayList conditions = new ArrayList();
        this.reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            int index;
            if (name != null)
            {
                if (LookupTables.LookupTable234 == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(16);
                    dictionary.Add("key0", 0);
                    dictionary.Add("key1", 1);
                    dictionary.Add("key2", 2);
                    dictionary.Add("key3", 3);
                    dictionary.Add("key4", 4);
                    dictionary.Add("key5", 5);
                    dictionary.Add("key6", 6);
                    dictionary.Add("key7", 7);
                    dictionary.Add("key8", 8);
                    dictionary.Add("key9", 9);
                    dictionary.Add("key10", 10);
                    dictionary.Add("key11", 11);
                    dictionary.Add("key12", 12);
                    dictionary.Add("key13", 13);
                    dictionary.Add("key14", 14);
                    dictionary.Add("key15", 15);
                    LookupTables.LookupTable234 = dictionary;
                }
                if (LookupTables.LookupTable234.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        case 0:
                            {
                                // ReadElementString consumes the whole element, so this branch
                                // needs no Skip. For example, text "10" contains a 1 and is
                                // appended as "10" in quotes, while "00" has no digit from 1 to 9
                                // and is appended unquoted.
                                string text = this.reader.ReadElementString();
                                if (text != null)
                                {
                                    if (this.digitPattern.IsMatch(text))
                                    {
                                        format.Append('"');
                                        format.Append(text);
                                        format.Append('"');
                                    }
                                    else
                                    {
                                        format.Append(text);
                                    }
                                }
                                continue;
                            }
                        // A colour child adds a bracketed tag ahead of the number part.
                        case 1:
                            this.AppendColorTag(format);
                            continue;
                        // Indexes 2, 3 and 4 all call AppendNumberPattern; each number child adds
                        // its own placeholder run to the same builder.
                        case 2:
                        case 3:
                            this.AppendNumberPattern(format);
                            continue;
                        case 4:
                            this.AppendNumberPattern(format);
                            continue;
                        // A text placeholder adds '@'; the element carries nothing else, so it is
                        // skipped.
                        case 5:
                            format.Append('@');
                            this.reader.Skip();
                            continue;
                        // The key-attribute flag chooses between an AppendFormatPart call, which
                        // can repeat its part based on the child's attributes, and a fixed append
                        // followed by a skip.
                        case 6:
                            if (useText)
                            {
                                this.AppendFormatPart("", format);
                            }
                            else
                            {
                                format.Append("");
                                this.reader.Skip();
                            }
                            continue;
                        case 7:
                            this.AppendFormatPart("", format);
                            continue;
                        case 8:
                            this.AppendFormatPart("", format);
                            continue;
                        case 9:
                            this.AppendFormatPart("", format);
                            continue;
                        case 10:
                            this.AppendFormatPart("", format);
                            continue;
                        case 11:
                            this.AppendFormatPart("", format);
                            continue;
                        case 12:
                            format.Append("");
                            this.reader.Skip();
                            continue;
                        case 13:
                            format.Append("");
                            this.reader.Skip();
                            continue;
                        // A non-empty currency-like child contributes its text in double quotes;
                        // an empty one contributes '$'.
                        case 14:
                            if (!this.reader.IsEmptyElement)
                            {
                                format.Append('"');
                                format.Append(this.reader.ReadElementString());
                                format.Append('"');
                            }
                            else
                            {
                                format.Append('$');
                                this.reader.Skip();
                            }
                            continue;
                        // Condition-map children add items to the list passed to AddEntry instead
                        // of writing to the format string.
                        case 15:
                            this.ReadConditionMap(conditions);
                            continue;
                    }
                }
            }
            this.reader.Skip();
        }
        // A format that is exactly "0" with no decimal-places attribute is dropped and nothing is
        // stored, not even an empty entry; a style that stated decimals, even zero, still produces
        // "0" and is stored.
        if (format.Length == 1 && format[0] == '0' && !this.hasDecimals)
        {
            return;
        }
        // The key may be null when the key attribute was missing; the call passes it through as
        // is.
        this.context.AddEntry(styleKey, format.ToString(), conditions);
    }

    /// <summary>
    /// Reads one condition-map element into a LabelTriple and adds it to the list only when the
    /// first label was set; the element is then skipped.
    /// </summary>
    private void ReadConditionMap(ArrayList conditions)
    {
        LabelTriple item = new LabelTriple();
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                if (name == null)
                {
                    continue;
                }
                if (name == "valueXml")
                {
                    item.FirstLabel = this.reader.Value;
                }
                else if (name == "valueTag")
                {
                    item.SecondLabel = this.reader.Value;
                }
            }
            this.reader.MoveToElement();
        }
        if (item.FirstLabel != null)
        {
            conditions.Add(item);
        }
        this.reader.Skip();
    }

    /// <summary>
    /// Appends part once, then once more for one attribute whose value matches, and twice more for
    /// another attribute, so one child can yield one, two, three or four copies of the same part.
    /// </summary>
    private void AppendFormatPart(string part, StringBuilder format)
    {
        format.Append(part);
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                if (name == null)
                {
                    continue;
                }
                if (name == "")
                {
                    if (this.reader.Value.ToLower() == "")
                    {
                        format.Append(part);
                    }
                }
                else if (name == "")
                {
                    format.Append(part);
                    format.Append(part);
                }
            }
            this.reader.MoveToElement();
        }
        this.reader.Skip();
    }

    /// <summary>
    /// Adds a bracketed colour literal for the matching attribute. When
    /// SpreadsheetHelpers.ResolveKeywordLiteral returns a literal L, "[L]" is appended; when it
    /// returns null, nothing is written.
    /// </summary>
    private void AppendColorTag(StringBuilder format)
    {
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                if (name == null || name != "")
                {
                    continue;
                }
                // The raw attribute value is not written out; only the resolved literal reaches
                // the format.
                string literal = SpreadsheetHelpers.ResolveKeywordLiteral(this.reader.Value);
                if (literal != null)
                {
                    format.Append('[');
                    format.Append(literal);
                    format.Append(']');
                }
            }
            this.reader.MoveToElement();
        }
        this.reader.Skip();
    }

    /// <summary>
    /// Turns the digit-count attributes of a number child into format placeholders. For example, 1
    /// integer digit and 2 decimals give "0.00", 0 integer digits and 2 decimals give "#.00", and
    /// fraction digits of 1 and 2 give "?/??".
    /// </summary>
    private void AppendNumberPattern(StringBuilder format)
    {
        // Sentinels: -1 means the attribute was absent, while decimalPlaces defaults to 0, which
        // adds no decimal part.
        bool useGrouping = false;
        int integerDigits = -1;
        int decimalPlaces = 0;
        int exponentDigits = -1;
        int numeratorDigits = -1;
        int denominatorDigits = -1;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                if (name == null)
                {
                    continue;
                }
                if (name == "")
                {
                    integerDigits = (int)SpreadsheetHelpers.ParseDouble(this.reader.Value);
                }
                else if (name == "")
                {
                    this.hasDecimals = true;
                    decimalPlaces = (int)SpreadsheetHelpers.ParseDouble(this.reader.Value);
                }
                else if (name == "")
                {
                    exponentDigits = (int)SpreadsheetHelpers.ParseDouble(this.reader.Value);
                }
                else if (name == "")
                {
                    numeratorDigits = (int)SpreadsheetHelpers.ParseDouble(this.reader.Value);
                }
                else if (name == "")
                {
                    denominatorDigits = (int)SpreadsheetHelpers.ParseDouble(this.reader.Value);
                }
                else if (name == "")
                {
                    useGrouping = this.reader.Value.ToLower() == "";
                }
            }
            this.reader.MoveToElement();
        }
        // All values are read from attributes, so the element is skipped before the builder is
        // written.
        this.reader.Skip();
        // With grouping, '#' padding is added after the grouping text until there are three
        // integer positions: 1 integer digit gives "##" then "0", and an absent count (-1) gives
        // four '#'.
        if (useGrouping)
        {
            format.Append("");
            if (integerDigits < 3)
            {
                for (int i = 0; i < 3 - integerDigits; i++)
                {
                    format.Append('#');
                }
            }
        }
        // A count of -1 makes this loop append nothing. Only an explicit 0 without grouping falls
        // through to a single '#'.
        if (integerDigits != 0)
        {
            for (int i = 0; i < integerDigits; i++)
            {
                format.Append('0');
            }
        }
        else if (!useGrouping)
        {
            format.Append('#');
        }
        // When the integer count was absent and grouping is off, a leading '0' is supplied so the
        // result reads "0.00" and not ".00".
        if (decimalPlaces != 0)
        {
            if (!useGrouping && integerDigits == -1)
            {
                format.Append('0');
            }
            format.Append('.');
            for (int i = 0; i < decimalPlaces; i++)
            {
                format.Append('0');
            }
        }
        // A fraction is written only when both numerator and denominator counts are given, with
        // one '?' for each digit on each side of '/'.
        if (numeratorDigits != -1 && denominatorDigits != -1)
        {
            for (int i = 0; i < numeratorDigits; i++)
            {
                format.Append('?');
            }
            format.Append('/');
            for (int i = 0; i < denominatorDigits; i++)
            {
                format.Append('?');
            }
        }
        // The exponent text is followed by one '0' per exponent digit, appended after any integer,
        // decimal or fraction part.
        if (exponentDigits != -1)
        {
            format.Append("");
            for (int i = 0; i < exponentDigits; i++)
            {
                format.Append('0');
            }
        }
    }

    /// <summary>
    /// Used for child elements the reader recognises but does not import.
    /// </summary>
    private void SkipElement()
    {
        this.reader.Skip();
    }

    /// <summary>
    /// Reads the common style attributes into fields, then uses the family attribute to pick the
    /// reader that consumes the element body. A family that is null or not in LookupTable235 leaves
    /// the element skipped with nothing registered.
    /// </summary>
    private void ReadStyle()
    {
        // Clearing first matters because a missing attribute would otherwise keep the previous
        // style's value, for example a parent name from the style read before.
        this.linkedName = null;
        this.parentName = null;
        this.displayName = null;
        this.styleName = null;
        this.styleFamily = null;
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                if (name == null)
                {
                    continue;
                }
                if (name == "")
                {
                    this.styleName = this.reader.Value;
                }
                else if (name == "")
                {
                    this.styleFamily = this.reader.Value;
                }
                else if (name == "")
                {
                    this.parentName = this.reader.Value;
                }
                else if (name == "")
                {
                    this.displayName = this.reader.Value;
                }
                else if (name == "")
                {
                    this.linkedName = this.reader.Value;
                }
            }
            this.reader.MoveToElement();
        }
        string family = this.styleFamily;
        int index;
        if (family != null)
        {
            if (LookupTables.LookupTable235 == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
                dictionary.Add("id", 0);
                dictionary.Add("location", 1);
                dictionary.Add("startpageindex", 2);
                dictionary.Add("name", 3);
                dictionary.Add("xspace", 4);
                dictionary.Add("yspace", 5);
                dictionary.Add("visible", 6);
                LookupTables.LookupTable235 = dictionary;
            }
            // Each family reader reads from the styleName and related fields and finishes the
            // element itself, which is why every case returns instead of reaching the Skip below.
            if (LookupTables.LookupTable235.TryGetValue(family, out index))
            {
                switch (index)
                {
                    case 0:
                        this.ReadCellRecord();
                        return;
                    case 1:
                        this.ReadColumnSettings();
                        return;
                    case 2:
                        this.ReadDefinedName();
                        return;
                    case 3:
                        this.ReadCellFormat();
                        return;
                    case 4:
                        this.ReadFontStyle();
                        return;
                    case 5:
                        this.ReadStyleContext();
                        return;
                    case 6:
                        this.ReadItemPair();
                        return;
                }
            }
        }
        this.reader.Skip();
    }

    /// <summary>
    /// Builds a PartProperties from four attributes, parsing layout and style through
    /// LookupHelpers, and registers it in context.NameTable under its title.
    /// </summary>
    private void ReadPartProperties()
    {
        PartProperties properties = new PartProperties();
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                if (name == null)
                {
                    continue;
                }
                if (name == "")
                {
                    properties.Title = this.reader.Value;
                }
                else if (name == "")
                {
                    properties.Caption = this.reader.Value;
                }
                else if (name == "")
                {
                    properties.Layout = LookupHelpers.ParseHorizontalAlignment(this.reader.Value);
                }
                else if (name == "")
                {
                    properties.Style = LookupHelpers.ParseBorderStyle(this.reader.Value);
                }
            }
            this.reader.MoveToElement();
        }
        // A property with no title is dropped, and when a title repeats, the first registration is
        // kept because the table lookup is non-null from then on.
        if (properties.Title != null && this.context.NameTable[properties.Title] == null)
        {
            this.context.NameTable.Add(properties.Title, properties);
        }
        this.reader.Skip();
    }

    /// <summary>
    /// Registers a DefinedNameInfo under the current style name before reading children, so an
    /// empty element still leaves an entry holding its title and description.
    /// </summary>
    private void ReadDefinedName()
    {
        DefinedNameInfo info = new DefinedNameInfo();
        info.Title = this.styleName;
        info.Description = this.displayName;
        // The key is the style name captured by ReadStyle; the display name becomes the
        // description.
        this.context.avwn.Add(this.styleName, info);
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name == null || name != "")
            {
                this.reader.Skip();
                continue;
            }
            // Only children whose name matches the literal are read; each can set IsEnabled and
            // Category, and a later matching child overwrites values from an earlier one.
            if (this.reader.HasAttributes)
            {
                while (this.reader.MoveToNextAttribute())
                {
                    string attribute = this.reader.LocalName.ToLower();
                    if (attribute == null)
                    {
                        continue;
                    }
                    if (attribute == "")
                    {
                        info.IsEnabled = this.reader.Value == "";
                    }
                    else if (attribute == "")
                    {
                        info.Category = LookupHelpers.ParseNumberFormat(this.reader.Value);
                    }
                }
            }
            this.reader.Skip();
        }
    }

    /// <summary>
    /// Builds or updates a CellFormat7 for a cell style, copies in parent and linked number-format
    /// data, applies child elements, and records the resulting collection index in
    /// context.IndexTable under the style name.
    /// </summary>
    private void ReadCellFormat()
    {
        CellFormat7 format = null;
        int parentIndex = 0;
        // Cleared here so a hidden-state attribute from the previous cell style cannot affect this
        // style's alignment.
        this.alternateMode = false;
        // For the one style name compared here, the shared format object from rhx() is edited in
        // place and its name is kept in context.Label; styleName must not be null, since ToLower
        // is called on it.
        if (this.styleName.ToLower() == "")
        {
            format = this.context.Owner.adbc().rhx();
            this.context.Label = this.styleName;
        }
        else
        {
            // Any other style starts as a copy of the shared format, so anything it does not set
            // keeps the shared values.
            format = new CellFormat7(this.context.Owner.adbc());
            format.CopyFrom(this.context.Owner.adbc().rhx());
            // In named-styles mode the copy takes the style name as its text, and its flags and
            // merge state are cleared.
            if (this.namedStylesOnly)
            {
                format.Text(this.styleName);
                format.Flags(0);
                format.SetMerged(false);
            }
        }
        // The parent is applied only when it has already been given an index by an earlier
        // ReadCellFormat call and that index is inside the collection; otherwise parentIndex stays
        // 0.
        if (this.parentName != null && this.context.IndexTable[this.parentName] != null)
        {
            parentIndex = (int)this.context.IndexTable[this.parentName];
            // Copying the parent replaces everything copied from the shared format, and the flags
            // are cleared again afterwards.
            if (parentIndex < this.workbook.rhv().Count)
            {
                CellFormat7 parent = this.workbook.rhv().yqz(parentIndex);
                format.CopyFrom(parent);
                format.Flags(0);
                if (!this.namedStylesOnly)
                {
                    format.SetMerged(true);
                    format.SheetIndex(parentIndex);
                }
            }
        }
        // Links the style to a number format stored earlier by ReadNumberStyle under the same key.
        if (this.linkedName != null && this.linkedName != "")
        {
            string entry = this.context.GetEntry(this.linkedName);
            format.Name2(entry);
        }
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
        }
        else
        {
            this.reader.Read();
            while (XmlElementSerializer.ValidateXmlReader(this.reader))
            {
                string name = this.reader.LocalName.ToLower();
                if (name == null)
                {
                    this.reader.Skip();
                }
                else if (name == "")
                {
                    this.ReadCellFormatAttributes(format);
                }
                else if (name == "")
                {
                    this.ReadFont(format.Rules());
                }
                else if (name == "")
                {
                    // Mode starts at Bottom, so an alignment child without a mode attribute still
                    // sets vertical alignment to Bottom.
                    ReaderSettings settings = new ReaderSettings();
                    settings.Mode = ItemKind.Bottom;
                    this.ReadReaderSettings(settings);
                    format.VerticalAlignment(settings.Mode);
                    // Indent is taken from the child's width only when the new vertical alignment
                    // is Distributed or the horizontal alignment is Right. Alignment set by an
                    // attributes child earlier in the document counts here; one that comes later
                    // does not.
                    if (format.VerticalAlignment() == ItemKind.Distributed || format.Alignment() == ItemKind.Right)
                    {
                        format.Indent(settings.Width);
                    }
                }
                else
                {
                    this.reader.Skip();
                }
            }
        }
        // Index 0 stays in place for the in-place style, because rfz stores it without returning
        // an index.
        int index = 0;
        if (this.styleName.ToLower() == "")
        {
            this.workbook.rfz(format);
        }
        else if (!this.namedStylesOnly)
        {
            // In the default mode, yqz receives the format together with the parent index found
            // above, or 0 when there was none.
            index = this.workbook.rhv().yqz(format, parentIndex);
        }
        else if (format.Text() == null)
        {
            // In named-styles mode, a format without text is appended, and its index is taken as
            // the last position, Count - 1.
            this.workbook.rhv().yra(format);
            index = this.workbook.rhv().Count - 1;
        }
        else
        {
            index = this.workbook.rhv().yrd(format);
        }
        // Inserts or overwrites, so a style name that occurs twice maps to the index of its last
        // definition, which is the one any later child style will inherit from.
        if (this.context.IndexTable[this.styleName] == null)
        {
            this.context.IndexTable.Add(this.styleName, index);
        }
        else
        {
            this.context.IndexTable[this.styleName] = index;
        }
        // Cleared again so alternateMode has no effect outside this cell style.
        this.alternateMode = false;
    }

    /// <summary>
    /// Registers a CellRecord2 under the style name and fills NumericValue from a length attribute
    /// on a matching child. The length is parsed relative to context.DefaultRowHeight.
    /// </summary>
    private void ReadCellRecord()
    {
        CellRecord2 record = new CellRecord2();
        this.context.BorderTable.Add(this.styleName, record);
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name != null && name == "" && this.reader.HasAttributes)
            {
                while (this.reader.MoveToNextAttribute())
                {
                    string attribute = this.reader.LocalName.ToLower();
                    if (attribute == null)
                    {
                        continue;
                    }
                    if (attribute == "")
                    {
                        // Each matching child overwrites NumericValue, so the last one in the
                        // document sets it.
                        record.NumericValue = SpreadsheetHelpers.ParseLength(this.context.DefaultRowHeight, this.reader.Value);
                    }
                }
            }
            this.reader.Skip();
        }
    }

    /// <summary>
    /// Registers ColumnSettings under the style name, then reads width, hidden state and one of
    /// three CellFormat9 styles from matching children.
    /// </summary>
    private void ReadColumnSettings()
    {
        ColumnSettings settings = new ColumnSettings();
        this.context.avwe.Add(this.styleName, settings);
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name != null && name == "" && this.reader.HasAttributes)
            {
                while (this.reader.MoveToNextAttribute())
                {
                    string attribute = this.reader.LocalName.ToLower();
                    if (attribute == null)
                    {
                        continue;
                    }
                    if (attribute == "")
                    {
                        settings.Width(SpreadsheetHelpers.ParseLength(this.context.DefaultRowHeight, this.reader.Value));
                    }
                    else if (attribute == "")
                    {
                        settings.IsHidden(this.reader.Value == "");
                    }
                    else if (attribute == "")
                    {
                        // Values that match none of the three literals leave Style as it was.
                        string value = this.reader.Value;
                        if (value == null)
                        {
                            continue;
                        }
                        if (value == "")
                        {
                            settings.Style(CellFormat9.Format0);
                        }
                        else if (value == "")
                        {
                            settings.Style(CellFormat9.Format1);
                        }
                        else if (value == "")
                        {
                            settings.Style(CellFormat9.Format2);
                        }
                    }
                }
            }
            this.reader.Skip();
        }
    }

    /// <summary>
    /// Registers a FontInfo2 under the style name in context.FillTable and fills it from matching
    /// child elements through ReadFont.
    /// </summary>
    private void ReadFontStyle()
    {
        FontInfo2 font = new FontInfo2(this.context.Owner.adbc(), null, false);
        this.context.FillTable.Add(this.styleName, font);
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name != null && name == "")
            {
                this.ReadFont(font);
            }
            else
            {
                this.reader.Skip();
            }
        }
    }

    /// <summary>
    /// Registers a ReaderContext whose Options object is filled by settings children, while a font
    /// child fills a newly created FontInfo2 in State.
    /// </summary>
    private void ReadStyleContext()
    {
        ReaderSettings settings = new ReaderSettings();
        ReaderContext styleContext = new ReaderContext();
        styleContext.Options = settings;
        this.context.StyleTable.Add(this.styleName, styleContext);
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name == null)
            {
                this.reader.Skip();
            }
            else if (name == "")
            {
                // A new FontInfo2 is created for every font child, so when there are several, only
                // the last one is kept.
                styleContext.State = new FontInfo2(this.context.Owner.adbc(), null, false);
                this.ReadFont(styleContext.State);
            }
            else if (name == "")
            {
                this.ReadReaderSettings(settings);
            }
            else
            {
                this.reader.Skip();
            }
        }
    }

    /// <summary>
    /// Creates an ItemPair of StyleSettings and ReaderSettings under the style name and fills its
    /// two halves from matching children.
    /// </summary>
    private void ReadItemPair()
    {
        StyleSettings styleSettings = new StyleSettings();
        ReaderSettings readerSettings = new ReaderSettings();
        ItemPair pair = new ItemPair();
        pair.Header = styleSettings;
        pair.Body = readerSettings;
        // When the name is already in the table, the earlier pair is kept; the children below are
        // still read, but into objects that are not stored.
        if (this.context.NumberFormatTable[this.styleName] == null)
        {
            this.context.NumberFormatTable.Add(this.styleName, pair);
        }
        // An empty element still leaves a pair with default settings registered, provided the name
        // was new.
        if (this.reader.IsEmptyElement)
        {
            this.reader.Skip();
            return;
        }
        this.reader.Read();
        while (XmlElementSerializer.ValidateXmlReader(this.reader))
        {
            string name = this.reader.LocalName.ToLower();
            if (name == null)
            {
                this.reader.Skip();
            }
            else if (name == "")
            {
                this.ReadStyleSettings(styleSettings);
            }
            else if (name == "")
            {
                this.ReadReaderSettings(readerSettings);
            }
            else
            {
                this.reader.Skip();
            }
        }
    }

    /// <summary>
    /// Copies up to sixteen attributes named in LookupTable236 into StyleSettings. All are stored
    /// as raw strings except the fill colour, which is parsed from hex. Attributes not in the table
    /// are ignored.
    /// </summary>
    private void ReadStyleSettings(StyleSettings settings)
    {
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                int index;
                if (name == null)
                {
                    continue;
                }
                if (LookupTables.LookupTable236 == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(16);
                    dictionary.Add("key0", 0);
                    dictionary.Add("key1", 1);
                    dictionary.Add("key2", 2);
                    dictionary.Add("key3", 3);
                    dictionary.Add("key4", 4);
                    dictionary.Add("key5", 5);
                    dictionary.Add("key6", 6);
                    dictionary.Add("key7", 7);
                    dictionary.Add("key8", 8);
                    dictionary.Add("key9", 9);
                    dictionary.Add("key10", 10);
                    dictionary.Add("key11", 11);
                    dictionary.Add("key12", 12);
                    dictionary.Add("key13", 13);
                    dictionary.Add("key14", 14);
                    dictionary.Add("key15", 15);
                    LookupTables.LookupTable236 = dictionary;
                }
                // Attributes without a table entry are ignored, and the loop moves on to the next
                // attribute.
                if (!LookupTables.LookupTable236.TryGetValue(name, out index))
                {
                    continue;
                }
                switch (index)
                {
                    case 0:
                        settings.Name = this.reader.Value;
                        break;
                    case 1:
                        settings.FontName = this.reader.Value;
                        break;
                    case 2:
                        settings.FontSize = this.reader.Value;
                        break;
                    case 3:
                        settings.FontStyle = this.reader.Value;
                        break;
                    case 4:
                        settings.Underline = this.reader.Value;
                        break;
                    case 5:
                        settings.ForeColor = this.reader.Value;
                        break;
                    case 6:
                        settings.BackColor = this.reader.Value;
                        break;
                    case 7:
                        settings.Alignment = this.reader.Value;
                        break;
                    case 8:
                        settings.NumberFormat = this.reader.Value;
                        break;
                    case 9:
                        settings.PatternName = this.reader.Value;
                        break;
                    case 10:
                        settings.HyperlinkText = this.reader.Value;
                        break;
                    case 11:
                        settings.Comment = this.reader.Value;
                        break;
                    case 12:
                        // This is the only parsed value in the switch; every other case stores the
                        // attribute text unchanged.
                        settings.FillColor = SpreadsheetHelpers.ParseHexColor(this.reader.Value);
                        break;
                    case 13:
                        settings.Prefix = this.reader.Value;
                        break;
                    case 14:
                        settings.Suffix = this.reader.Value;
                        break;
                    case 15:
                        settings.Tag = this.reader.Value;
                        break;
                }
            }
            this.reader.MoveToElement();
        }
        this.reader.Skip();
    }

    /// <summary>
    /// Reads a mode and a width into ReaderSettings. Attributes that are absent, or mode values
    /// that match none of the literals, leave the caller's values in place.
    /// </summary>
    private void ReadReaderSettings(ReaderSettings settings)
    {
        if (this.reader.HasAttributes)
        {
            while (this.reader.MoveToNextAttribute())
            {
                string name = this.reader.LocalName.ToLower();
                if (name == null)
                {
                    continue;
                }
                if (name == "")
                {
                    string value = this.reader.Value;
                    if (value == null)
                    {
                        continue;
                    }
                    // The value in this first branch is the only one that depends on
                    // alternateMode: it gives Top when the mode is set and Distributed otherwise.
                    if (value == "")
                    {
                        settings.Mode = this.alternateMode ? ItemKind.Top : ItemKind.Distributed;
                    }
                    else if (value == "")
                    {
                        settings.Mode = ItemKind.Right;
                    }
                    else if (value == "")
                    {
                        settings.Mode = ItemKind.Left;
                    }
                    else if (value == "")
                    {
                        settings.Mode = ItemKind.Center;
                    }
                }
                else if (name == "")
                {
                    // The parsed length is scaled by 2.54 / 25.416 and truncated toward zero by
                    // the int cast. A length of 100 gives 9.9937, stored as 9, and a length of 10
                    // gives 0.9994, stored as 0.
                    settings.Width = (int)(SpreadsheetHelpers.ParseLength(this.context.DefaultRowHeight, this.reader.Value) * 2.54 / 25.415999999999997);
                }
            }
            this.reader.MoveToElement();
        }
        this.reader.Skip();
    }

    /// <summary>
    /// Applies font attributes to the given FontInfo2. An element without attributes is skipped and
    /// leaves the font unchanged.
    /// </summary>
    private void ReadFont(FontInfo2 font)
    {
        if (!this.reader.HasAttributes)
        {
            this.reader.Skip();
            return;
        }
        // Underline style and type are collected across attributes because the underline kind
        // depends on both of them.
        string underlineStyle = null;
        string underlineType = null;
        while (this.reader.MoveToNextAttribute())
        {
            string name = this.reader.LocalName.ToLower();
            int index;
            if (name != null)
            {
                if (LookupTables.LookupTable237 == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
                    dictionary.Add("key0", 0);
                    dictionary.Add("key1", 1);
                    dictionary.Add("key2", 2);
                    dictionary.Add("key3", 3);
                    dictionary.Add("key4", 4);
                    dictionary.Add("key5", 5);
                    dictionary.Add("key6", 6);
                    dictionary.Add("key7", 7);
                    dictionary.Add("key8", 8);
                    dictionary.Add("key9", 9);
                    LookupTables.LookupTable237 = dictionary;
                }
                if (LookupTables.LookupTable237.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        case 0:
                            font.SetColor(Color.Empty);
                            break;
                        // Font names found in the context.avwr table are replaced by their mapped
                        // value; other names are used as given.
                        case 1:
                            if (this.context.avwr[this.reader.Value] == null)
                            {
                                font.SetName(this.reader.Value);
                            }
                            else
                            {
                                font.SetName((string)this.context.avwr[this.reader.Value]);
                            }
                            break;
                        case 2:
                            font.SetIsBold(this.reader.Value.ToLower() == "");
                            break;
                        case 3:
                            font.SetIsItalic(this.reader.Value.ToLower() == "");
                            break;
                        case 4:
                            font.SetIsStrikeout(this.reader.Value.ToLower() == "");
                            break;
                        case 5:
                            font.Size(SpreadsheetHelpers.ParseLength(this.context.DefaultRowHeight, this.reader.Value));
                            break;
                        case 6:
                            font.SetColor(SpreadsheetHelpers.ParseHexColor(this.reader.Value));
                            break;
                        case 7:
                            underlineStyle = this.reader.Value;
                            break;
                        case 8:
                            underlineType = this.reader.Value;
                            break;
                        // A value containing a space is split on spaces, and at least two parts
                        // are needed. A first part starting with '-' sets subscript and anything
                        // else sets superscript, so "-5 50" marks subscript and "5 50"
                        // superscript.
                        case 9:
                            if (this.reader.Value.IndexOf(' ') != -1 && !this.reader.Value.Equals(""))
                            {
                                string[] parts = this.reader.Value.Split(new char[] { ' ' });
                                if (parts.Length >= 2)
                                {
                                    if (parts[0][0] == '-')
                                    {
                                        font.IsSubscript(true);
                                    }
                                    else
                                    {
                                        font.IsSuperscript(true);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            // Runs after every attribute, not only once at the end, so the underline is set as
            // soon as the style value is seen. It becomes Double once the type value also matches,
            // whichever of the two attributes comes first.
            if (underlineStyle != null && underlineStyle == "")
            {
                font.SetUnderlineKind(MellaRio.FontUnderlineType.Single);
                if (underlineType == "")
                {
                    font.SetUnderlineKind(MellaRio.FontUnderlineType.Double);
                }
            }
        }
        // Moves back to the element before skipping, so the whole element is passed over and not
        // just its attributes.
        this.reader.MoveToElement();
        this.reader.Skip();
    }

    /// <summary>
    /// Maps cell-format attributes in LookupTable238 onto the format: borders for all edges or for
    /// single edges, rotation, underline, shrink, alignment, the hidden flag, background fill and
    /// lock or italic state. Rotation is held back until every attribute has been read.
    /// </summary>
    private void ReadCellFormatAttributes(CellFormat7 format)
    {
        if (!this.reader.HasAttributes)
        {
            this.reader.Skip();
            return;
        }
        // Rotation and stacking are collected here and applied after the loop, so attribute order
        // does not matter and stacking always takes precedence over an angle.
        double rotation = 0.0;
        bool hasRotation = false;
        bool isStacked = false;
        while (this.reader.MoveToNextAttribute())
        {
            string name = this.reader.LocalName.ToLower();
            int index;
            if (name == null)
            {
                continue;
            }
            if (LookupTables.LookupTable238 == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
                dictionary.Add("rowidentifier", 0);
                dictionary.Add("uniquecount", 1);
                dictionary.Add("cube", 2);
                dictionary.Add("use1000separator", 3);
                dictionary.Add("visible", 4);
                dictionary.Add("cachefield", 5);
                dictionary.Add("cachefielddatatype", 6);
                dictionary.Add("numberformat", 7);
                dictionary.Add("row", 8);
                dictionary.Add("column", 9);
                dictionary.Add("pagehorizontalrange", 10);
                dictionary.Add("pageverticalrange", 11);
                dictionary.Add("hidden", 12);
                dictionary.Add("formula", 13);
                dictionary.Add("hierarchyname", 14);
                LookupTables.LookupTable238 = dictionary;
            }
            if (!LookupTables.LookupTable238.TryGetValue(name, out index))
            {
                continue;
            }
            switch (index)
            {
                // A value matching the literal clears all four outer edges, but only when the
                // format already has annotation data. Any other value is parsed once into the left
                // edge and copied to top, right and bottom, so the four edges share one style and
                // colour.
                case 0:
                    if (this.reader.Value == "")
                    {
                        if (format.HasAnnotation())
                        {
                            format.Annotation2().ysb(BorderEdge.Left).Style(ImageLayer.None);
                            format.Annotation2().ysb(BorderEdge.Top).Style(ImageLayer.None);
                            format.Annotation2().ysb(BorderEdge.Right).Style(ImageLayer.None);
                            format.Annotation2().ysb(BorderEdge.Bottom).Style(ImageLayer.None);
                        }
                    }
                    else
                    {
                        this.ParseBorder(format.Annotation2().ysb(BorderEdge.Left), this.reader.Value);
                        format.Annotation2().ysb(BorderEdge.Top).CopyFrom(format.Annotation2().ysb(BorderEdge.Left));
                        format.Annotation2().ysb(BorderEdge.Right).CopyFrom(format.Annotation2().ysb(BorderEdge.Left));
                        format.Annotation2().ysb(BorderEdge.Bottom).CopyFrom(format.Annotation2().ysb(BorderEdge.Left));
                    }
                    break;
                case 1:
                    this.ReadBorderEdge(format, BorderEdge.Left);
                    break;
                case 2:
                    this.ReadBorderEdge(format, BorderEdge.Right);
                    break;
                case 3:
                    this.ReadBorderEdge(format, BorderEdge.Top);
                    break;
                case 4:
                    this.ReadBorderEdge(format, BorderEdge.Bottom);
                    break;
                case 5:
                    this.ReadBorderEdge(format, BorderEdge.DiagonalUp);
                    break;
                case 6:
                    this.ReadBorderEdge(format, BorderEdge.DiagonalDown);
                    break;
                // Angles above 90 are shifted down by 360 so they fall into the range that
                // Rotation takes: 270 becomes -90, while 45 stays 45.
                case 7:
                    hasRotation = true;
                    rotation = SpreadsheetHelpers.ParseDouble(this.reader.Value);
                    if (rotation > 90.0)
                    {
                        rotation -= 360.0;
                    }
                    break;
                // Stacking is only flagged here; it is turned into Rotation(255) after the loop.
                case 8:
                    if (this.reader.Value == "")
                    {
                        isStacked = true;
                    }
                    break;
                case 9:
                    format.IsUnderlined(this.reader.Value == "");
                    break;
                case 10:
                    format.IsShrunk(this.reader.Value == "");
                    break;
                case 11:
                    {
                        string value = this.reader.Value;
                        if (value == null)
                        {
                            break;
                        }
                        if (value == "")
                        {
                            format.Alignment(ItemKind.Justify);
                        }
                        else if (value == "" || value == "")
                        {
                            format.Alignment(ItemKind.General);
                        }
                        else if (value == "" || value == "" || value == "")
                        {
                            format.Alignment(ItemKind.Left);
                        }
                        break;
                    }
                // This flag controls how the alignment mode is read later in the same cell style.
                case 12:
                    this.alternateMode = this.reader.Value == "";
                    break;
                // A value starting with '#' is a hex colour and gives a solid fill. Otherwise only
                // the value matching the literal changes the format, by removing the fill pattern.
                // The value must not be empty, since its first character is read.
                case 13:
                    if (this.reader.Value[0] != '#')
                    {
                        string value = this.reader.Value;
                        if (value != null && value == "")
                        {
                            format.PatternKind(FillPattern3.None);
                        }
                    }
                    else
                    {
                        format.BackColor(SpreadsheetHelpers.ParseHexColor(this.reader.Value));
                        format.PatternKind(FillPattern3.Solid);
                    }
                    break;
                // Each recognised value sets IsLocked and IsItalic as a pair; unrecognised values
                // leave both as they were.
                case 14:
                    {
                        string value = this.reader.Value;
                        if (value == null)
                        {
                            break;
                        }
                        if (value == "" || value == "")
                        {
                            format.IsLocked(true);
                            format.IsItalic(true);
                        }
                        else if (value == "")
                        {
                            format.IsItalic(false);
                            format.IsLocked(false);
                        }
                        else if (value == "")
                        {
                            format.IsItalic(false);
                            format.IsLocked(true);
                        }
                        else if (value == "")
                        {
                            format.IsItalic(true);
                            format.IsLocked(false);
                        }
                        break;
                    }
            }
        }
        // 255 is written in place of an angle when stacking was set; without a rotation attribute
        // and without stacking, the format's rotation is left alone.
        if (isStacked)
        {
            format.Rotation(255);
        }
        else if (hasRotation)
        {
            format.Rotation((int)rotation);
        }
        this.reader.Skip();
    }

    /// <summary>
    /// Applies one edge attribute. Depending on the value, it is either parsed into that edge, or
    /// the edge is set to ImageLayer.None when the format already has annotation data.
    /// </summary>
    private void ReadBorderEdge(CellFormat7 format, BorderEdge edge)
    {
        if (this.reader.Value != "")
        {
            this.ParseBorder(format.Annotation2().ysb(edge), this.reader.Value);
        }
        else if (format.HasAnnotation())
        {
            format.Annotation2().ysb(edge).Style(ImageLayer.None);
        }
    }

    /// <summary>
    /// Parses an edge value of the form "width style #colour" into colour and style. Trailing text
    /// after '#' becomes the colour, the second token is checked for a line-style keyword, and the
    /// first token decides thickness by keyword or by measured width.
    /// </summary>
    private void ParseBorder(BorderFormat border, string value)
    {
        // The colour is cut off first, so "W S #C" leaves "W S" for the steps below and sets the
        // border colour from C.
        int index = value.IndexOf('#');
        if (index != -1)
        {
            string color = value.Substring(index + 1);
            border.Color = SpreadsheetHelpers.ParseHexColor(color);
            value = value.Substring(0, index).Trim();
        }
        // Only the first space splits the value. With no space, the whole value is treated as both
        // style and width token, so a single "r" also removes the border.
        index = value.IndexOf(' ');
        string lineStyle = value;
        if (index != -1)
        {
            lineStyle = value.Substring(index + 1).Trim();
            value = value.Substring(0, index);
        }
        // A line-style keyword ends parsing at once: "r" gives None and the matching literal gives
        // Double, with no width check.
        if (lineStyle != null)
        {
            if (lineStyle == "r")
            {
                border.Style(ImageLayer.None);
                return;
            }
            if (lineStyle == "")
            {
                border.Style(ImageLayer.Double);
                return;
            }
        }
        // Thin is set before the checks below, so an empty width token or a width above 4.0 leaves
        // the border Thin.
        border.Style(ImageLayer.Thin);
        if (value == null || value == "")
        {
            return;
        }
        if (value == "")
        {
            border.Style(ImageLayer.Thin);
            return;
        }
        // The width keywords map straight to a style without parsing a number: "vf" to Thick, "df"
        // to Medium and "ep" to Hair.
        if (value == "vf")
        {
            border.Style(ImageLayer.Thick);
            return;
        }
        if (value == "df")
        {
            border.Style(ImageLayer.Medium);
            return;
        }
        if (value == "ep")
        {
            border.Style(ImageLayer.Hair);
            return;
        }
        // A numeric width is parsed against context.DefaultRowHeight and put into bands: up to
        // 0.05 is Hair, up to 1.0 Thin, up to 2.5 Medium and up to 4.0 Thick. For example, 1.8
        // gives Medium.
        double width = SpreadsheetHelpers.ParseLength(this.context.DefaultRowHeight, value);
        if (width <= 0.05)
        {
            border.Style(ImageLayer.Hair);
            return;
        }
        if (width <= 1.0)
        {
            border.Style(ImageLayer.Thin);
            return;
        }
        if (width <= 2.5)
        {
            border.Style(ImageLayer.Medium);
            return;
        }
        // Widths above 4.0 match no band and keep the Thin style set earlier, so 5.0 is drawn
        // Thin.
        if (width <= 4.0)
        {
            border.Style(ImageLayer.Thick);
        }
    }
}
