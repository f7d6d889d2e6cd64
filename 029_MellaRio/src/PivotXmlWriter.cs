/*
 * Serializes one FormatDescriptor into a single XML document through a caller-supplied
 * XmlTextWriter. WriteDocument is the only entry point and runs the helpers in a fixed order: root
 * attributes, the source element, the field list, the calculated items and then any raw extension
 * markup. Each helper closes exactly the elements it opens, so the nesting of the output follows
 * the call order alone. Typed values become text through ValueConverter4 helpers or
 * invariant-culture formatting. The descriptor is mostly read, but writing a field can set its
 * CurrentField and change integer and fraction flags on that field.
 */
using System;
using System.Collections;
using MellaRio.Core.Converter.Spreadsheet.PivotTable;
using System.Globalization;
using System.Xml;
using System.Xml.XPath;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal class PivotXmlWriter
{
    /// <summary>
    /// Supplies every value written. The constructor sets it once and it is never replaced, though
    /// WriteCacheField writes back into it through CurrentField and the field flags.
    /// </summary>
    private FormatDescriptor descriptor;

    internal PivotXmlWriter(FormatDescriptor descriptor)
	{
        this.descriptor = descriptor;
	}

    internal void WriteDocument(XmlTextWriter writer)
    {
        // The document is declared standalone. The root element is opened next and stays open
        // until the final WriteEndElement, so every helper below writes inside it.
        writer.WriteStartDocument(true);
        writer.WriteStartElement(CellsColor.b("", 13));
        writer.WriteAttributeString(CellsColor.b("", 13), ValueConverter4.MainNamespace);
        // Root attributes must be added before any child element starts, because XmlTextWriter
        // only accepts attributes on the element that is still open with no content yet.
        this.WriteRootAttributes(writer);
        this.WriteCacheSource(writer);
        this.WriteCacheFields(writer);
        this.WriteCalculatedItems(writer);
        // ExtensionXml is written without escaping or checking. It must be well-formed markup, and
        // it becomes the last content of the root element.
        if (descriptor.ExtensionXml != null)
        {
            writer.WriteRaw(descriptor.ExtensionXml);
        }
        writer.WriteEndElement();
        writer.WriteEndDocument();
        // Flush pushes buffered output to the underlying stream but does not close the writer, so
        // the caller still owns it and must dispose of it.
        writer.Flush();
    }

    /// <summary>
    /// Writes nothing at all when the list is null or empty, so no empty wrapper element appears in
    /// the output.
    /// </summary>
    private void WriteCalculatedItems(XmlTextWriter writer)
    {
        if (descriptor.CalculatedItems == null)
        {
            return;
        }
        int count = descriptor.CalculatedItems.Count;
        if (count == 0)
        {
            return;
        }
        writer.WriteStartElement(CellsColor.b("", 16));
        writer.WriteAttributeString(CellsColor.b("", 16), ValueConverter4.FormatInt(count));
        ColumnList items = descriptor.CalculatedItems;
        for (int i = 0; i < items.Count; i++)
        {
            // Formulas are read by position through ItemAt and written in list order.
            ParsedFormula formula = items.ItemAt(i);
            this.WriteCalculatedItem(writer, formula);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// A formula whose token stream holds no references produces no output. Otherwise three nested
    /// levels are written: an element carrying the formula text, a child holding two flags and the
    /// field position, and inside that child a counted list of references.
    /// </summary>
    private void WriteCalculatedItem(XmlTextWriter writer, ParsedFormula formula)
    {
        CellPropertySet area = formula.TokenStream;
        ArrayList references = area.References;
        int count = references.Count;
        if (count == 0)
        {
            return;
        }
        writer.WriteStartElement(CellsColor.b("", 1));
        string text = formula.Formula();
        // When the text begins with the compared string, Substring(1) drops exactly one leading
        // character and nothing more.
        if (text.StartsWith(CellsColor.b("", 1)))
        {
            text = text.Substring(1);
        }
        writer.WriteAttributeString(CellsColor.b("", 1), text);
        writer.WriteStartElement(CellsColor.b("", 1));
        // The two booleans are written as the integers 1 or 0, not as true or false.
        writer.WriteAttributeString(CellsColor.b("", 1), ValueConverter4.FormatInt(area.IsOutline() ? 1 : 0));
        writer.WriteAttributeString(CellsColor.b("", 1), ValueConverter4.FormatInt(area.IsDataOnly() ? 1 : 0));
        writer.WriteAttributeString(CellsColor.b("", 1), ValueConverter4.FormatValue(area.FieldPosition));
        writer.WriteStartElement(CellsColor.b("", 1));
        writer.WriteAttributeString(CellsColor.b("", 1), ValueConverter4.FormatInt(count));
        for (int i = 0; i < count; i++)
        {
            // Every entry in References is cast to ColumnRange, so an entry of any other type
            // throws InvalidCastException.
            ColumnRange reference = (ColumnRange)references[i];
            this.WriteReference(writer, reference);
        }
        // These three calls close the reference list, the flag child and the formula element, in
        // the reverse of the order they were opened.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// A reference with no items writes nothing. Otherwise it writes the field index and the item
    /// count, followed by one child element for each item index in list order.
    /// </summary>
    private void WriteReference(XmlTextWriter writer, ColumnRange reference)
    {
        ArrayList items = reference.Items;
        int count = items.Count;
        if (count == 0)
        {
            return;
        }
        writer.WriteStartElement(CellsColor.b("", 17));
        writer.WriteAttributeString(CellsColor.b("", 17), ValueConverter4.FormatInt((int)reference.GetFieldIndex()));
        writer.WriteAttributeString(CellsColor.b("", 17), ValueConverter4.FormatInt(count));
        for (int i = 0; i < count; i++)
        {
            writer.WriteStartElement(CellsColor.b("", 17));
            // Each entry is unboxed straight to int, so it must be a boxed int. A boxed short or
            // long would throw InvalidCastException.
            writer.WriteAttributeString(CellsColor.b("", 17), ValueConverter4.FormatInt((int)reference.Items[i]));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The wrapper element is always written. When CacheFields is null it has no count attribute
    /// and no children.
    /// </summary>
    private void WriteCacheFields(XmlTextWriter writer)
    {
        writer.WriteStartElement(CellsColor.b("", 15));
        if (descriptor.CacheFields != null)
        {
            writer.WriteAttributeString(CellsColor.b("", 15), ValueConverter4.FormatInt(descriptor.CacheFields.Count));
            ArrayList fields = descriptor.CacheFields;
            for (int i = 0; i < fields.Count; i++)
            {
                // Entries must be CellEntryRef instances, or the cast throws.
                CellEntryRef field = (CellEntryRef)fields[i];
                this.WriteCacheField(writer, field);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Null entries are skipped entirely, and a holder whose Value is null becomes an empty
    /// element. Each typed branch writes one element with a value attribute, plus one more constant
    /// attribute when Unused is set. Values of any type other than string, double, decimal, int,
    /// DateTime or bool produce no output.
    /// </summary>
    private void WriteSharedItem(XmlTextWriter writer, object item)
    {
        if (item == null)
        {
            return;
        }
        CellValueHolder holder = (CellValueHolder)item;
        object value = holder.Value;
        bool unused = holder.Unused;
        if (value == null)
        {
            writer.WriteElementString(CellsColor.b("", 2), null);
        }
        else if (value is string)
        {
            string text = (string)value;
            // The text is escaped by EscapeText before it is compared, so the comparison below
            // tests the escaped form, and the escaped form is what gets written.
            string escaped = ValueConverter4.EscapeText(text);
            // A match against any of the listed constant strings sends the value to the first
            // branch; any other text goes to the second.
            bool isError = escaped != null
                && (escaped == CellsColor.b("", 2)
                    || escaped == CellsColor.b("", 2)
                    || escaped == CellsColor.b("", 2)
                    || escaped == CellsColor.b("", 2)
                    || escaped == CellsColor.b("", 2)
                    || escaped == CellsColor.b("", 2)
                    || escaped == CellsColor.b("", 2));
            if (isError)
            {
                writer.WriteStartElement(CellsColor.b("", 2));
                writer.WriteAttributeString(CellsColor.b("", 2), escaped);
                if (unused)
                {
                    writer.WriteAttributeString(CellsColor.b("", 2), CellsColor.b("", 2));
                }
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement(CellsColor.b("", 2));
                writer.WriteAttributeString(CellsColor.b("", 2), escaped);
                if (unused)
                {
                    writer.WriteAttributeString(CellsColor.b("", 2), CellsColor.b("", 2));
                }
                writer.WriteEndElement();
            }
        }
        else if (value is double)
        {
            string text = ValueConverter4.FormatValue((double)value);
            writer.WriteStartElement(CellsColor.b("", 2));
            writer.WriteAttributeString(CellsColor.b("", 2), text);
            if (unused)
            {
                writer.WriteAttributeString(CellsColor.b("", 2), CellsColor.b("", 2));
            }
            writer.WriteEndElement();
        }
        else if (value is decimal)
        {
            // Formatting with the invariant culture keeps the decimal separator a '.', whatever
            // the culture of the current thread.
            string text = ((decimal)value).ToString(CultureInfo.InvariantCulture);
            writer.WriteStartElement(CellsColor.b("", 2));
            writer.WriteAttributeString(CellsColor.b("", 2), text);
            if (unused)
            {
                writer.WriteAttributeString(CellsColor.b("", 2), CellsColor.b("", 2));
            }
            writer.WriteEndElement();
        }
        else if (value is int)
        {
            string text = ValueConverter4.FormatInt((int)value);
            writer.WriteStartElement(CellsColor.b("", 2));
            writer.WriteAttributeString(CellsColor.b("", 2), text);
            if (unused)
            {
                writer.WriteAttributeString(CellsColor.b("", 2), CellsColor.b("", 2));
            }
            writer.WriteEndElement();
        }
        else if (value is DateTime)
        {
            // The date uses a fixed format string and the invariant culture, so the output does
            // not depend on the machine's locale.
            string text = ((DateTime)value).ToString(CellsColor.b("", 2), CultureInfo.InvariantCulture);
            writer.WriteStartElement(CellsColor.b("", 2));
            writer.WriteAttributeString(CellsColor.b("", 2), text);
            if (unused)
            {
                writer.WriteAttributeString(CellsColor.b("", 2), CellsColor.b("", 2));
            }
            writer.WriteEndElement();
        }
        else if (value is bool)
        {
            // A bool is written as one of two constant texts rather than through the framework's
            // Boolean formatting.
            string text = (bool)value ? CellsColor.b("", 2) : CellsColor.b("", 2);
            writer.WriteStartElement(CellsColor.b("", 2));
            writer.WriteAttributeString(CellsColor.b("", 2), text);
            if (unused)
            {
                writer.WriteAttributeString(CellsColor.b("", 2), CellsColor.b("", 2));
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Follows the same shape as WriteSharedItem, with a few differences: strings are written
    /// without EscapeText, there is no decimal branch, and short values are accepted. Nulls, and
    /// values of unlisted types, are handled the same way as there.
    /// </summary>
    private void WriteGroupItem(XmlTextWriter writer, object item)
    {
        if (item == null)
        {
            return;
        }
        CellValueHolder holder = (CellValueHolder)item;
        object value = holder.Value;
        bool unused = holder.Unused;
        if (value == null)
        {
            writer.WriteElementString(CellsColor.b("", 3), null);
        }
        else if (value is string)
        {
            writer.WriteStartElement(CellsColor.b("", 3));
            writer.WriteAttributeString(CellsColor.b("", 3), (string)value);
            if (unused)
            {
                writer.WriteAttributeString(CellsColor.b("", 3), CellsColor.b("", 3));
            }
            writer.WriteEndElement();
        }
        else if (value is double)
        {
            string text = ValueConverter4.FormatValue((double)value);
            writer.WriteStartElement(CellsColor.b("", 3));
            writer.WriteAttributeString(CellsColor.b("", 3), text);
            if (unused)
            {
                writer.WriteAttributeString(CellsColor.b("", 3), CellsColor.b("", 3));
            }
            writer.WriteEndElement();
        }
        else if (value is int)
        {
            string text = ValueConverter4.FormatInt((int)value);
            writer.WriteStartElement(CellsColor.b("", 3));
            writer.WriteAttributeString(CellsColor.b("", 3), text);
            if (unused)
            {
                writer.WriteAttributeString(CellsColor.b("", 3), CellsColor.b("", 3));
            }
            writer.WriteEndElement();
        }
        else if (value is short)
        {
            // Unlike the int branch, a short is formatted through FormatValue rather than
            // FormatInt.
            string text = ValueConverter4.FormatValue((short)value);
            writer.WriteStartElement(CellsColor.b("", 3));
            writer.WriteAttributeString(CellsColor.b("", 3), text);
            if (unused)
            {
                writer.WriteAttributeString(CellsColor.b("", 3), CellsColor.b("", 3));
            }
            writer.WriteEndElement();
        }
        else if (value is DateTime)
        {
            string text = ((DateTime)value).ToString(CellsColor.b("", 3), CultureInfo.InvariantCulture);
            writer.WriteStartElement(CellsColor.b("", 3));
            writer.WriteAttributeString(CellsColor.b("", 3), text);
            if (unused)
            {
                writer.WriteAttributeString(CellsColor.b("", 3), CellsColor.b("", 3));
            }
            writer.WriteEndElement();
        }
        else if (value is bool)
        {
            string text = (bool)value ? CellsColor.b("", 3) : CellsColor.b("", 3);
            writer.WriteStartElement(CellsColor.b("", 3));
            writer.WriteAttributeString(CellsColor.b("", 3), text);
            if (unused)
            {
                writer.WriteAttributeString(CellsColor.b("", 3), CellsColor.b("", 3));
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes one field element named by field.Name. A field with a formula gets the formula and a
    /// constant attribute but no item child. Any other field gets a child element whose attributes
    /// describe the value types of its items, followed by the shared items themselves. In either
    /// case a group, if present, is written after that content and before the field element closes.
    /// </summary>
    private void WriteCacheField(XmlTextWriter writer, CellEntryRef field)
    {
        writer.WriteStartElement(CellsColor.b("", 6));
        writer.WriteAttributeString(CellsColor.b("", 6), field.Name);
        if (field.GetFormula() != null)
        {
            // CurrentField is assigned before FormatFormula runs and is not reset afterwards, so
            // it keeps pointing at the last formula field written.
            descriptor.CurrentField = field;
            writer.WriteAttributeString(CellsColor.b("", 6), ValueConverter4.FormatFormula(field.GetFormula()));
            writer.WriteAttributeString(CellsColor.b("", 6), CellsColor.b("", 6));
        }
        else
        {
            if (field.ServerField)
            {
                writer.WriteAttributeString(CellsColor.b("", 6), CellsColor.b("", 6));
            }
            writer.WriteStartElement(CellsColor.b("", 6));
            // A single-type field gets a fixed pair of attributes, plus number attributes when it
            // holds numbers. A mixed field instead gets one attribute for each Contains check that
            // applies.
            if (field.HasSingleType())
            {
                if (field.ContainsNumber())
                {
                    // The first number attribute appears only when the numbers are not all
                    // integers. The second appears for every numeric field.
                    if (!field.ContainsInteger())
                    {
                        writer.WriteAttributeString(CellsColor.b("", 6), CellsColor.b("", 6));
                    }
                    writer.WriteAttributeString(CellsColor.b("", 6), CellsColor.b("", 6));
                }
                writer.WriteAttributeString(CellsColor.b("", 6), CellsColor.b("", 6));
                writer.WriteAttributeString(CellsColor.b("", 6), CellsColor.b("", 6));
            }
            else
            {
                if (!field.ContainsSemiMixedTypes())
                {
                    writer.WriteAttributeString(CellsColor.b("", 6), CellsColor.b("", 6));
                }
                if (field.ContainsNumber())
                {
                    if (!field.ContainsInteger())
                    {
                        writer.WriteAttributeString(CellsColor.b("", 6), CellsColor.b("", 6));
                    }
                    writer.WriteAttributeString(CellsColor.b("", 6), CellsColor.b("", 6));
                }
                if (!field.ContainsNonDate())
                {
                    writer.WriteAttributeString(CellsColor.b("", 6), CellsColor.b("", 6));
                }
                if (field.ContainsDate())
                {
                    writer.WriteAttributeString(CellsColor.b("", 6), CellsColor.b("", 6));
                }
                // Exactly one of these two attributes is written, depending on ContainsString.
                if (field.ContainsString())
                {
                    writer.WriteAttributeString(CellsColor.b("", 6), CellsColor.b("", 6));
                }
                else
                {
                    writer.WriteAttributeString(CellsColor.b("", 6), CellsColor.b("", 6));
                }
                if (field.ContainsMixedTypes())
                {
                    writer.WriteAttributeString(CellsColor.b("", 6), CellsColor.b("", 6));
                    // The integer flag is first reset to true. The scan then stops at the first
                    // int or double whose formatted text contains a '.', clearing that flag and
                    // setting the fraction flag. An int formats to digits alone and can never trip
                    // the check. These updates change later reads of the field, not the number
                    // attributes already written above.
                    if (field.Items != null)
                    {
                        field.ContainsInteger(true);
                        foreach (object entry in field.Items)
                        {
                            CellValueHolder holder = (CellValueHolder)entry;
                            if (!(holder.Value is int) && !(holder.Value is double))
                            {
                                continue;
                            }
                            string text = holder.Value is int
                                ? ValueConverter4.FormatInt((int)holder.Value)
                                : ValueConverter4.FormatValue((double)holder.Value);
                            if (text.IndexOf('.') != -1)
                            {
                                field.ContainsInteger(false);
                                field.HasFraction(true);
                                break;
                            }
                        }
                    }
                }
                if (field.ContainsBlank())
                {
                    writer.WriteAttributeString(CellsColor.b("", 6), CellsColor.b("", 6));
                }
                if (field.LongText)
                {
                    writer.WriteAttributeString(CellsColor.b("", 6), CellsColor.b("", 6));
                }
            }
            // The count attribute has to be written before the first item element starts, because
            // attributes cannot follow child content.
            if (field.Items != null)
            {
                writer.WriteAttributeString(CellsColor.b("", 6), ValueConverter4.FormatInt(field.Items.Count));
                foreach (object entry in field.Items)
                {
                    this.WriteSharedItem(writer, entry);
                }
            }
            writer.WriteEndElement();
        }
        // The group is written as a sibling after the item child, still inside the field element.
        if (field.Group != null)
        {
            this.WriteFieldGroup(writer, field);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// A ParentIndex or BaseIndex of -1 means the value is absent, and that attribute is omitted.
    /// When DiscreteItems is set it takes precedence over the range description. GroupItems are
    /// still written afterwards whenever they are non-null.
    /// </summary>
    private void WriteFieldGroup(XmlTextWriter writer, CellEntryRef field)
    {
        SxRng group = field.Group;
        writer.WriteStartElement(CellsColor.b("", 15));
        if (group.ParentIndex != -1)
        {
            writer.WriteAttributeString(CellsColor.b("", 15), ValueConverter4.FormatInt(group.ParentIndex));
        }
        if (group.BaseIndex != -1)
        {
            writer.WriteAttributeString(CellsColor.b("", 15), ValueConverter4.FormatInt(group.BaseIndex));
        }
        if (group.DiscreteItems != null)
        {
            writer.WriteStartElement(CellsColor.b("", 15));
            writer.WriteAttributeString(CellsColor.b("", 15), ValueConverter4.FormatInt(group.DiscreteItems.Count));
            for (int i = 0; i < group.DiscreteItems.Count; i++)
            {
                writer.WriteStartElement(CellsColor.b("", 15));
                // Discrete entries are cast to string, so any other entry type throws
                // InvalidCastException.
                writer.WriteAttributeString(CellsColor.b("", 15), (string)group.DiscreteItems[i]);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        else if (group.GroupItems != null)
        {
            writer.WriteStartElement(CellsColor.b("", 15));
            writer.WriteAttributeString(CellsColor.b("", 15), ValueConverter4.FormatValue(group.GroupBy));
            if (group.AutoStart)
            {
                writer.WriteAttributeString(CellsColor.b("", 15), CellsColor.b("", 15));
            }
            else
            {
                writer.WriteAttributeString(CellsColor.b("", 15), CellsColor.b("", 15));
            }
            if (group.AutoEnd)
            {
                writer.WriteAttributeString(CellsColor.b("", 15), CellsColor.b("", 15));
            }
            else
            {
                writer.WriteAttributeString(CellsColor.b("", 15), CellsColor.b("", 15));
            }
            // When GroupBy cast to int is zero, numeric start and end values are written. Any
            // other value writes dates using a fixed format and the invariant culture.
            if ((int)group.GroupBy != 0)
            {
                writer.WriteAttributeString(CellsColor.b("", 15), group.StartDate.ToString(CellsColor.b("", 15), CultureInfo.InvariantCulture));
                writer.WriteAttributeString(CellsColor.b("", 15), group.EndDate.ToString(CellsColor.b("", 15), CultureInfo.InvariantCulture));
            }
            else
            {
                writer.WriteAttributeString(CellsColor.b("", 15), ValueConverter4.FormatValue(group.StartNumber));
                writer.WriteAttributeString(CellsColor.b("", 15), ValueConverter4.FormatValue(group.EndNumber));
            }
            // The interval attribute is omitted when it is exactly 1.0. For example, an interval
            // of 1 writes nothing, while an interval of 5 writes the attribute.
            if (group.GroupInterval != 1d)
            {
                writer.WriteAttributeString(CellsColor.b("", 15), ValueConverter4.FormatValue(group.GroupInterval));
            }
            writer.WriteEndElement();
        }
        // This list is written even when the DiscreteItems branch ran above, so a group can carry
        // both.
        if (group.GroupItems != null)
        {
            this.WriteGroupItems(writer, group);
        }
        writer.WriteEndElement();
    }

    private void WriteGroupItems(XmlTextWriter writer, SxRng group)
    {
        writer.WriteStartElement(CellsColor.b("", 13));
        // The count covers every entry in GroupItems and is written before any item element opens.
        writer.WriteAttributeString(CellsColor.b("", 13), ValueConverter4.FormatInt(group.GroupItems.Count));
        foreach (object item in group.GroupItems)
        {
            this.WriteGroupItem(writer, item);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The kind attribute is always written. Only the Worksheet and Consolidation kinds add child
    /// content; any other kind leaves the element with just that attribute.
    /// </summary>
    private void WriteCacheSource(XmlTextWriter writer)
    {
        writer.WriteStartElement(CellsColor.b("", 3));
        writer.WriteAttributeString(CellsColor.b("", 3), ValueConverter4.FormatValue(descriptor.SourceKind));
        if (descriptor.SourceKind == FormatKind.Worksheet)
        {
            this.WriteWorksheetSource(writer);
        }
        else if (descriptor.SourceKind == FormatKind.Consolidation)
        {
            this.WriteConsolidation(writer);
        }
        writer.WriteEndElement();
    }

    private void WriteConsolidation(XmlTextWriter writer)
    {
        writer.WriteStartElement(CellsColor.b("", 14));
        // This constant attribute is written only when AutoPage is false.
        if (!descriptor.AutoPage)
        {
            writer.WriteAttributeString(CellsColor.b("", 14), CellsColor.b("", 14));
        }
        if (descriptor.Pages != null)
        {
            this.WritePages(writer);
        }
        if (descriptor.RangeSets != null)
        {
            this.WriteRangeSets(writer);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one child for each page. Each page is a string array of item names, written in array
    /// order.
    /// </summary>
    private void WritePages(XmlTextWriter writer)
    {
        writer.WriteStartElement(CellsColor.b("", 16));
        writer.WriteAttributeString(CellsColor.b("", 16), ValueConverter4.FormatInt(descriptor.Pages.Length));
        for (int i = 0; i < descriptor.Pages.Length; i++)
        {
            string[] page = descriptor.Pages[i];
            this.WritePage(writer, page);
        }
        writer.WriteEndElement();
    }

    private void WritePage(XmlTextWriter writer, string[] page)
    {
        // An empty page writes a count of 0 and no children.
        writer.WriteStartElement(CellsColor.b("", 18));
        writer.WriteAttributeString(CellsColor.b("", 18), ValueConverter4.FormatInt(page.Length));
        for (int i = 0; i < page.Length; i++)
        {
            string name = page[i];
            writer.WriteStartElement(CellsColor.b("", 18));
            writer.WriteAttributeString(CellsColor.b("", 18), name);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteRangeSets(XmlTextWriter writer)
    {
        writer.WriteStartElement(CellsColor.b("", 10));
        writer.WriteAttributeString(CellsColor.b("", 10), ValueConverter4.FormatInt(descriptor.RangeSets.Length));
        // RangeSets[i] is paired with SourceAxes[i] by index. SourceAxes must therefore be
        // non-null and at least as long as RangeSets, or the lookup throws.
        for (int i = 0; i < descriptor.RangeSets.Length; i++)
        {
            int[] pageIndexes = descriptor.RangeSets[i];
            this.WriteRangeSet(writer, pageIndexes, descriptor.SourceAxes[i]);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Reads the page indexes from position 3 down to 0, writing each one only when the array is
    /// long enough. Position 1 is also skipped when it holds -1; for example, {2, -1, 0} writes the
    /// values at positions 2 and 0 only. A non-empty defined name is preferred over the plain
    /// address.
    /// </summary>
    private void WriteRangeSet(XmlTextWriter writer, int[] pageIndexes, PivotAxisInfo axis)
    {
        writer.WriteStartElement(CellsColor.b("", 1));
        if (pageIndexes.Length >= 4)
        {
            writer.WriteAttributeString(CellsColor.b("", 1), ValueConverter4.FormatInt(pageIndexes[3]));
        }
        if (pageIndexes.Length >= 3)
        {
            writer.WriteAttributeString(CellsColor.b("", 1), ValueConverter4.FormatInt(pageIndexes[2]));
        }
        if (pageIndexes.Length >= 2 && pageIndexes[1] != -1)
        {
            writer.WriteAttributeString(CellsColor.b("", 1), ValueConverter4.FormatInt(pageIndexes[1]));
        }
        if (pageIndexes.Length >= 1)
        {
            writer.WriteAttributeString(CellsColor.b("", 1), ValueConverter4.FormatInt(pageIndexes[0]));
        }
        if (axis.Range != null)
        {
            if (axis.Range.GetDefinedName() != null && axis.Range.GetDefinedName().Length > 0)
            {
                writer.WriteAttributeString(CellsColor.b("", 1), axis.Range.GetDefinedName());
            }
            else
            {
                writer.WriteAttributeString(CellsColor.b("", 1), axis.Range.GetAddress());
            }
        }
        if (axis.Sheet != null)
        {
            writer.WriteAttributeString(CellsColor.b("", 1), axis.Sheet.GetSheetName());
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Without SourceAxes, only SourceName is written, and only when it is set. With axes, only the
    /// first axis is read, and any other axes are ignored here.
    /// </summary>
    private void WriteWorksheetSource(XmlTextWriter writer)
    {
        if (descriptor.SourceAxes == null)
        {
            if (descriptor.SourceName != null)
            {
                writer.WriteStartElement(CellsColor.b("", 8));
                writer.WriteAttributeString(CellsColor.b("", 8), descriptor.SourceName);
                writer.WriteEndElement();
            }
            return;
        }
        PivotAxisInfo axis = descriptor.SourceAxes[0];
        writer.WriteStartElement(CellsColor.b("", 8));
        if (axis.Range != null)
        {
            if (axis.Range.GetDefinedName() != null && axis.Range.GetDefinedName().Length > 0)
            {
                writer.WriteAttributeString(CellsColor.b("", 8), axis.Range.GetDefinedName());
            }
            else
            {
                writer.WriteAttributeString(CellsColor.b("", 8), axis.Range.GetAddress());
            }
        }
        else if (axis.NamedRange != null && axis.NamedRange.GetDefinedName() != null && axis.NamedRange.GetDefinedName().Length > 0)
        {
            writer.WriteAttributeString(CellsColor.b("", 8), axis.NamedRange.GetDefinedName());
        }
        // OmitSheet suppresses the sheet attribute even when a sheet is present.
        if (axis.Sheet != null && !axis.OmitSheet)
        {
            writer.WriteAttributeString(CellsColor.b("", 8), axis.Sheet.GetSheetName());
        }
        if (axis.RelationId != null)
        {
            writer.WriteAttributeString(CellsColor.b("", 8), axis.RelationId);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// This must run while the root element is still open and empty. The first attribute is written
    /// through the prefix and local-name overload with a null namespace argument.
    /// </summary>
    private void WriteRootAttributes(XmlTextWriter writer)
    {
        writer.WriteAttributeString(CellsColor.b("", 16), CellsColor.b("", 16), null, CellsColor.b("", 16));
        if (descriptor.RecordsData != null)
        {
            writer.WriteAttributeString(CellsColor.b("", 16), CellsColor.b("", 16));
        }
        // A RefreshedVersion of -1 means the value is unset, and the attribute is left out.
        if (descriptor.RefreshedVersion != -1)
        {
            writer.WriteAttributeString(CellsColor.b("", 16), ValueConverter4.FormatInt(descriptor.RefreshedVersion));
        }
        // RefreshedBy is written on every call, with no null check in this method.
        writer.WriteAttributeString(CellsColor.b("", 16), descriptor.RefreshedBy);
        if (descriptor.IsRefreshOnLoad())
        {
            writer.WriteAttributeString(CellsColor.b("", 16), CellsColor.b("", 16));
        }
        // This attribute is omitted only when option 1 is set and RecordsData is non-null at the
        // same time. Every other combination writes it.
        if (!descriptor.HasOption(1) || descriptor.RecordsData == null)
        {
            writer.WriteAttributeString(CellsColor.b("", 16), CellsColor.b("", 16));
        }
        // The record count is always written, even when it is zero.
        writer.WriteAttributeString(CellsColor.b("", 16), ValueConverter4.FormatInt(descriptor.RecordCount));
    }
}
