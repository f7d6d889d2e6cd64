/*
 * Serializes one table definition held by a CellRangeScanner into an XML document through a
 * caller-supplied XmlTextWriter. WriteDocument opens a single root element, writes the root
 * attributes first, and then emits each child section in a fixed order. Every section reads its
 * data straight from the scanner, or for rule priorities from the sheet reachable through
 * scanner.Book, and writes nothing when its source is null or empty. Field-level helpers such as
 * WriteFieldAttributes, WriteFieldItems and WritePivotArea are building blocks shared by the
 * section writers. The class holds no state of its own beyond the scanner and table name given to
 * its constructor.
 */
using System;
using System.Collections;

internal class WorkbookWriter2
{
    /// <summary>
    /// Supplies every value written by this class and is never reassigned after construction.
    /// </summary>
    private CellRangeScanner scanner;

    /// <summary>
    /// Emitted verbatim as the root element's name attribute by WriteTableAttributes; it is not
    /// taken from the scanner.
    /// </summary>
    private string tableName;

    /// <summary>
    /// Stores both arguments without checks. A null scanner surfaces only later, as a
    /// NullReferenceException, once WriteDocument starts reading from it.
    /// </summary>
    internal WorkbookWriter2(CellRangeScanner scanner, string tableName)
    {
        this.scanner = scanner;
        this.tableName = tableName;
    }

    /// <summary>
    /// Drives the whole output. The root attributes must be written by WriteTableAttributes before
    /// any child element, because XmlTextWriter accepts attributes only while the start tag is
    /// still open; moving that call below WriteLocation would throw InvalidOperationException. The
    /// remaining calls fix the order of the child sections in the output. The writer is flushed but
    /// not closed, so the caller keeps ownership of it and of the underlying stream.
    /// </summary>
    internal void WriteDocument(System.Xml.XmlTextWriter writer)
    {
        // Passing true writes standalone="yes" in the XML declaration.
        writer.WriteStartDocument(true);
        writer.WriteStartElement("sst");
        writer.WriteAttributeString("xmlns", EnumTextConverter2.akpl);
        WriteTableAttributes(writer);
        WriteLocation(writer);
        WritePivotFields(writer);
        WriteColumnFieldList(writer);
        WriteLineItems(writer);
        WriteRowFieldList(writer);
        WriteColumnFieldItems(writer);
        WritePageFields(writer);
        WriteDataFields(writer);
        WriteFormats(writer);
        WriteRawSection(writer);
        WriteConditionalFormats(writer);
        WriteStyleInfo(writer);
        WriteFilters(writer);
        WriteExtensions(writer);
        // Closes the root, after which WriteEndDocument closes anything still left open.
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// Emits a counted section whose body is the scanner's Suffix string, copied in unescaped by
    /// WriteRaw, so Suffix must already be well-formed XML markup. The count attribute is the
    /// scanner's Priority, not a number derived from that markup. A Priority of zero skips the
    /// section entirely, even if Suffix holds text.
    /// </summary>
    private void WriteRawSection(System.Xml.XmlTextWriter writer)
    {
        int priority = this.scanner.Priority;
        if (0 == priority)
        {
            return;
        }
        writer.WriteStartElement("dxfs");
        writer.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(priority));
        writer.WriteRaw(this.scanner.Suffix);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one font element per entry in scanner.Values(), taking every attribute from the
    /// entry's NameIdentity. Optional attributes are left out for a null name, a zero Scope, a zero
    /// or extended Reference, and a Kind that is not positive; ordinal and rank are always present.
    /// </summary>
    private void WriteDataFields(System.Xml.XmlTextWriter writer)
    {
        RecordList2 values = this.scanner.Values();
        int count = values.Count();
        if (0 != count)
        {
            writer.WriteStartElement("fonts");
            writer.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(count));
            for (int i = 0; i < count; i++)
            {
                PivotField2 field = values.ItemAt(i);
                NameIdentity identity = field.attributes;
                // Six Reference values count as extended. For these the type attribute is
                // withheld, and the Reference is carried instead by the nested extension block
                // that WriteFieldExtension writes after all attributes.
                bool isExtended = identity.Reference == Alignment8.Value9
                    || identity.Reference == Alignment8.Value10
                    || identity.Reference == Alignment8.Value11
                    || identity.Reference == Alignment8.Value12
                    || identity.Reference == Alignment8.Value13
                    || identity.Reference == Alignment8.Value14;
                writer.WriteStartElement("font");
                if (null != identity.FullName())
                {
                    writer.WriteAttributeString("charset", identity.FullName());
                }
                // val comes from the parent index of the identity's Source rather than from the
                // identity itself.
                writer.WriteAttributeString("val", EnumTextConverter2.ToInvariantString(identity.Source.GetParentIndex()));
                if (0 != identity.Scope)
                {
                    writer.WriteAttributeString("family", EnumTextConverter2.ToText(identity.Scope));
                }
                if (0 != identity.Reference && !isExtended)
                {
                    writer.WriteAttributeString("type", EnumTextConverter2.ToText(identity.Reference));
                }
                writer.WriteAttributeString("ordinal", EnumTextConverter2.ToInvariantString(identity.Ordinal));
                writer.WriteAttributeString("rank", EnumTextConverter2.ToInvariantString(identity.Rank));
                if (identity.Kind > 0)
                {
                    writer.WriteAttributeString("kind", EnumTextConverter2.ToInvariantString(identity.Kind));
                }
                // The extension is a child element, so it must follow every attribute of this font
                // element; an attribute written after this call would throw.
                if (isExtended)
                {
                    this.WriteFieldExtension(writer, field);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes one entry element per item in scanner.Names(); an empty list writes nothing.
    /// WriteLocation tests the same count to decide on its pages attribute, so the two stay
    /// consistent.
    /// </summary>
    private void WritePageFields(System.Xml.XmlTextWriter writer)
    {
        RecordList2 names = this.scanner.Names();
        int count = names.Count();
        if (0 == count)
        {
            return;
        }
        writer.WriteStartElement("names");
        writer.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(count));
        for (int i = 0; i < count; i++)
        {
            PivotField2 field = names.ItemAt(i);
            writer.WriteStartElement("entry");
            writer.WriteAttributeString("index", EnumTextConverter2.ToInvariantString(field.index));
            // Flags equal to 32765 leaves the item attribute out; any other value, zero included,
            // is written.
            if (field.extension.Flags != 32765)
            {
                writer.WriteAttributeString("item", EnumTextConverter2.ToInvariantString(field.extension.Flags));
            }
            // hierarchy is written for every entry, even when EndIndex is zero.
            writer.WriteAttributeString("hierarchy", EnumTextConverter2.ToInvariantString(field.extension.EndIndex));
            // title and caption are filled from Caption and Note respectively, and only a null
            // value suppresses either one.
            if (field.extension.Caption != null)
            {
                writer.WriteAttributeString("title", field.extension.Caption);
            }
            if (field.extension.Note != null)
            {
                writer.WriteAttributeString("caption", field.extension.Note);
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Lists the index of each field in scanner.Columns() inside a counted columns element, writing
    /// nothing for an empty list. Each index is cast to short before formatting, so only its low 16
    /// bits reach the output, as a signed value.
    /// </summary>
    private void WriteColumnFieldList(System.Xml.XmlTextWriter writer)
    {
        RecordList2 columns = this.scanner.Columns();
        int count = columns.Count();
        if (0 != count)
        {
            writer.WriteStartElement("columns");
            writer.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(count));
            for (int i = 0; i < count; i++)
            {
                PivotField2 field = columns.ItemAt(i);
                writer.WriteStartElement("column");
                writer.WriteAttributeString("index", EnumTextConverter2.ToInvariantString((short)field.index));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Same shape as WriteColumnFieldList, including the cast of each index to short, but for
    /// scanner.Rows(). WriteDataPosition compares against the count of this same list.
    /// </summary>
    private void WriteRowFieldList(System.Xml.XmlTextWriter writer)
    {
        RecordList2 rows = this.scanner.Rows();
        int count = rows.Count();
        if (0 != count)
        {
            writer.WriteStartElement("rows");
            writer.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(count));
            for (int i = 0; i < count; i++)
            {
                PivotField2 field = rows.ItemAt(i);
                writer.WriteStartElement("row");
                writer.WriteAttributeString("index", EnumTextConverter2.ToInvariantString((short)field.index));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes the scanner's Lines, a non-generic ArrayList, as a counted element with one item per
    /// entry; a null list and an empty list both write nothing. Each entry is cast to int[], so an
    /// element of any other type throws InvalidCastException midway and leaves the output partially
    /// written.
    /// </summary>
    private void WriteLineItems(System.Xml.XmlTextWriter writer)
    {
        ArrayList lines = this.scanner.Lines;
        if (lines != null)
        {
            int count = lines.Count;
            if (0 != count)
            {
                writer.WriteStartElement("actualColors");
                writer.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(count));
                for (int i = 0; i < count; i++)
                {
                    int[] array = (int[])lines[i];
                    this.WriteRowItem(writer, array);
                }
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Encodes one packed int[] record shared by line items and column items. Slot 0 is the first
    /// member position, slot 1 a NumberFormatKind code, slot 2 the exclusive end position, and slot
    /// 3 carries the level in bits 1 through 8. Member values start at slot 4. When item[2] exceeds
    /// item[0], the array must hold at least 4 + item[2] elements, or the member loop throws
    /// IndexOutOfRangeException.
    /// </summary>
    private void WriteRowItem(System.Xml.XmlTextWriter writer, int[] item)
    {
        writer.WriteStartElement("item");
        if (item[1] != 0)
        {
            writer.WriteAttributeString("kind", EnumTextConverter2.TypeToName((NumberFormatKind)item[1]));
        }
        // Mask 510 keeps bits 1 through 8 and the shift drops bit 0. For example, item[3] = 7
        // gives 7 & 510 = 6, which shifts to a level of 3, while item[3] = 1 gives level 0 and no
        // attribute.
        int level = (item[3] & 510) >> 1;
        if (level != 0)
        {
            writer.WriteAttributeString("level", EnumTextConverter2.ToInvariantString(level));
        }
        if (item[0] != 0)
        {
            writer.WriteAttributeString("start", EnumTextConverter2.ToInvariantString(item[0]));
        }
        // Members run from position item[0] up to but not including item[2], each read from slot 4
        // + position. With item = {1, 0, 3, 4, 9, 0, 5} this writes start 1 and level 2, then two
        // members: the first has no value attribute because slot 5 is zero, and the second has
        // value 5. Slot 4 is never read. No members are written when item[2] is not greater than
        // item[0].
        if (item[2] > 0)
        {
            for (int i = item[0]; i < item[2]; i++)
            {
                writer.WriteStartElement("member");
                // A zero member value still produces an empty member element, so the number of
                // member elements always equals item[2] - item[0] when that is positive.
                if (item[4 + i] != 0)
                {
                    writer.WriteAttributeString("value", EnumTextConverter2.ToInvariantString(item[4 + i]));
                }
                writer.WriteEndElement();
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Same handling as WriteLineItems, but for the scanner's ColumnFields list under a columnItems
    /// element. Every entry must be an int[] in the layout WriteRowItem expects.
    /// </summary>
    private void WriteColumnFieldItems(System.Xml.XmlTextWriter writer)
    {
        ArrayList fields = this.scanner.ColumnFields;
        if (fields != null)
        {
            int count = fields.Count;
            if (0 != count)
            {
                writer.WriteStartElement("columnItems");
                writer.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(count));
                for (int i = 0; i < count; i++)
                {
                    int[] array = (int[])fields[i];
                    this.WriteRowItem(writer, array);
                }
                writer.WriteEndElement();
            }
        }
    }

    /// <summary>
    /// Writes one filter element per entry of scanner.Document; a null or empty collection writes
    /// nothing. rank, style, mode, order and id are always present. tag, value and description are
    /// skipped only when null, and offset is skipped when it equals -1.
    /// </summary>
    private void WriteFilters(System.Xml.XmlTextWriter writer)
    {
        ItemCollection entries = this.scanner.Document;
        if (entries == null)
        {
            return;
        }
        int count = entries.Count;
        if (count == 0)
        {
            return;
        }
        writer.WriteStartElement("filters");
        writer.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(count));
        for (int i = 0; i < count; i++)
        {
            CellValueReader entry = entries[i];
            writer.WriteStartElement("filter");
            writer.WriteAttributeString("rank", EnumTextConverter2.ToInvariantString(entry.RankIndex));
            // style is translated from the entry's FormatStyle through
            // SpreadsheetCodec.FunctionIdToName, while the neighbouring numeric fields are written
            // as plain numbers.
            writer.WriteAttributeString("style", SpreadsheetCodec.FunctionIdToName(entry.FormatStyle));
            writer.WriteAttributeString("mode", EnumTextConverter2.ToInvariantString(entry.ModeFlag));
            writer.WriteAttributeString("order", EnumTextConverter2.ToInvariantString(entry.ExtraIndex));
            writer.WriteAttributeString("id", EnumTextConverter2.ToInvariantString(entry.DepthValue));
            if (entry.TagText != null)
            {
                writer.WriteAttributeString("tag", entry.TagText);
            }
            if (entry.ValueText != null)
            {
                writer.WriteAttributeString("value", entry.ValueText);
            }
            if (entry.LabelText != null)
            {
                writer.WriteAttributeString("description", entry.LabelText);
            }
            if (entry.OffsetValue != -1)
            {
                writer.WriteAttributeString("offset", EnumTextConverter2.ToInvariantString(entry.OffsetValue));
            }
            // The range is written last because it adds child content to the filter element, and
            // no attribute can follow it.
            SheetXmlWriter9.WriteTreeNode(writer, entry.SheetRange);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one area as a g element made of several parts: marker attributes chosen from the
    /// area's flags, an optional range address, an optional group name, and an optional refs child
    /// listing its references. WriteFormats carries an inlined copy of this logic with three
    /// differences: it names only groups 3 to 6, writes no custom attribute, and replaces item
    /// value 32767. A change made here therefore does not reach the formats section.
    /// </summary>
    private void WritePivotArea(System.Xml.XmlTextWriter writer, RecordFlags2 area)
    {
        writer.WriteStartElement("g");
        // Exactly one of fItalic or fStrikeout is always written, depending on IsEnabled.
        if (area.IsEnabled())
        {
            writer.WriteAttributeString("fItalic", "fItalic");
        }
        else
        {
            writer.WriteAttributeString("fStrikeout", "fStrikeout");
        }
        writer.WriteAttributeString("underline", EnumTextConverter2.ToInvariantString(area.kind));
        // Only levels 1, 2, 4 and 8 produce an attribute, and at most one of them; any other
        // level, such as 3, writes nothing.
        if (area.GetLevel() == 2)
        {
            writer.WriteAttributeString("verticalAlign", "verticalAlign");
        }
        else if (area.GetLevel() == 4)
        {
            writer.WriteAttributeString("clsParenFmla", "clsParenFmla");
        }
        else if (area.GetLevel() == 1)
        {
            writer.WriteAttributeString("recMathInfo", "recMathInfo");
        }
        else if (area.GetLevel() == 8)
        {
            writer.WriteAttributeString("opnParenFmla", "opnParenFmla");
        }
        if (area.marked)
        {
            writer.WriteAttributeString("color", "color");
        }
        if (!area.IsSealed())
        {
            writer.WriteAttributeString("ctrlPr", "ctrlPr");
        }
        // index 255 writes no toMatch at all, 254 writes toMatch with its own name as the value,
        // and every other index is written as a number.
        if (area.index != 255)
        {
            if (area.index != 254)
            {
                writer.WriteAttributeString("toMatch", EnumTextConverter2.ToInvariantString(area.index));
            }
            else
            {
                writer.WriteAttributeString("toMatch", "toMatch");
            }
        }
        if (area.IsLocked())
        {
            writer.WriteAttributeString("sty", "sty");
        }
        if (area.IsReadOnly())
        {
            writer.WriteAttributeString("lit", "lit");
        }
        if (area.IsHidden())
        {
            writer.WriteAttributeString("bldSup", "bldSup");
        }
        // The address is built from four area fields, with first and group forming the X range and
        // slot and last forming the Y range, and is then formatted by FormatRangeAddress.
        if (area.IsExpanded())
        {
            RangeBounds bounds = default(RangeBounds);
            bounds.FirstX = area.first;
            bounds.LastX = area.group;
            bounds.FirstY = area.slot;
            bounds.LastY = area.last;
            writer.WriteAttributeString("charFmt", EnumTextConverter2.FormatRangeAddress(bounds));
        }
        // Groups 0 through 6 each map to a fixed name; any other group value leaves the attribute
        // out.
        switch (area.GetGroup())
        {
            case 0:
                writer.WriteAttributeString("group", "group0");
                break;
            case 1:
                writer.WriteAttributeString("group", "group1");
                break;
            case 2:
                writer.WriteAttributeString("group", "group2");
                break;
            case 3:
                writer.WriteAttributeString("group", "group3");
                break;
            case 4:
                writer.WriteAttributeString("group", "group4");
                break;
            case 5:
                writer.WriteAttributeString("group", "group5");
                break;
            case 6:
                writer.WriteAttributeString("group", "group6");
                break;
        }
        // The refs child is written only when the area has references. Its count attribute is read
        // once, while the loop rereads references.Count on each pass.
        if (area.references.Count > 0)
        {
            int count = area.references.Count;
            writer.WriteStartElement("refs");
            writer.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(count));
            for (int i = 0; i < area.references.Count; i++)
            {
                CellFormat6 format = (CellFormat6)area.references[i];
                writer.WriteStartElement("ref");
                // Span() is narrowed to short and then widened to uint, so negative 16-bit values
                // come out as large unsigned numbers. For example, a Span() whose low 16 bits are
                // all set becomes -1 as short and is written as 4294967295.
                writer.WriteAttributeString("val", EnumTextConverter2.ToInvariantString((uint)(short)format.Span()));
                if (format.WrapText)
                {
                    writer.WriteAttributeString("wrap", "wrap");
                }
                if (format.Shadow)
                {
                    writer.WriteAttributeString("shadow", "shadow");
                }
                if (format.Shrink)
                {
                    writer.WriteAttributeString("shrink", "shrink");
                }
                if (format.Italic)
                {
                    writer.WriteAttributeString("italic", "italic");
                }
                if (format.Bold)
                {
                    writer.WriteAttributeString("bold", "bold");
                }
                if (format.Indented)
                {
                    writer.WriteAttributeString("indented", "indented");
                }
                if (format.Rotated)
                {
                    writer.WriteAttributeString("rotated", "rotated");
                }
                if (format.Outlined)
                {
                    writer.WriteAttributeString("outlined", "outlined");
                }
                if (format.Hidden)
                {
                    writer.WriteAttributeString("hidden", "hidden");
                }
                if (format.Strikeout)
                {
                    writer.WriteAttributeString("strikeout", "strikeout");
                }
                if (format.Protected)
                {
                    writer.WriteAttributeString("protected", "protected");
                }
                if (format.Merged)
                {
                    writer.WriteAttributeString("merged", "merged");
                }
                // custom is written when IsCustom() returns false.
                if (!format.IsCustom())
                {
                    writer.WriteAttributeString("custom", "custom");
                }
                // Each reference writes its own count attribute, followed by one item child per
                // entry in Items.
                int itemCount = format.Items.Count;
                writer.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(itemCount));
                for (int j = 0; j < itemCount; j++)
                {
                    writer.WriteStartElement("item");
                    writer.WriteAttributeString("value", EnumTextConverter2.ToInvariantString((int)format.Items[j]));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Derives the priority given to rules that carry no Sequence of their own. It counts across
    /// the sheet reachable through scanner.Book: one per record in every subtotal table, plus one
    /// per option of every scanner in sheet.Colors whose Options is non-null. The counter starts at
    /// 1 and the final return subtracts 1, so the full path returns the plain total. For tables of
    /// 3 and 2 records and Colors scanners with 4 options and null options, num reaches 10 and 9 is
    /// returned. The early returns skip the subtraction: a null sheet returns 1, and null Colors
    /// returns 6 in that example.
    /// </summary>
    private int ComputeDefaultPriority()
    {
        int num = 1;
        Worksheet2 sheet = this.scanner.Book.Sheet;
        if (sheet == null)
        {
            return num;
        }
        for (int i = 0; i < sheet.Subtotals2().Count; i++)
        {
            RecordTable table = sheet.Subtotals2()[i];
            // The inner loop only increments, so it adds RecordCount() to num for each table.
            for (int j = 0; j < table.RecordCount(); j++)
            {
                num++;
            }
        }
        if (sheet.Colors == null)
        {
            return num;
        }
        for (int k = 0; k < sheet.Colors.Count; k++)
        {
            // No entry of Colors is skipped by identity, so if this writer's own scanner is listed
            // there, its options are counted as well.
            CellRangeScanner other = sheet.Colors.ScannerAt(k);
            if (other.Options == null)
            {
                continue;
            }
            for (int l = 0; l < other.Options.Count; l++)
            {
                num++;
            }
        }
        return num - 1;
    }

    /// <summary>
    /// Writes scanner.Options as counted rule elements, each holding an areas element built with
    /// WritePivotArea for every entry. Null or empty Options writes nothing, and
    /// ComputeDefaultPriority runs only when there is at least one rule.
    /// </summary>
    private void WriteConditionalFormats(System.Xml.XmlTextWriter writer)
    {
        EntryCollection8 options = this.scanner.Options;
        if (options == null)
        {
            return;
        }
        if (options.Count == 0)
        {
            return;
        }
        // Computed once, so every rule whose Sequence is zero receives the same priority value; a
        // nonzero Sequence is written as it is.
        int priority = this.ComputeDefaultPriority();
        int count = options.Count;
        writer.WriteStartElement("formatRules");
        writer.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(count));
        for (int i = 0; i < count; i++)
        {
            SheetBuilder rule = options[i];
            writer.WriteStartElement("rule");
            if (rule.Sequence != 0)
            {
                writer.WriteAttributeString("priority", EnumTextConverter2.ToInvariantString(rule.Sequence));
            }
            else
            {
                writer.WriteAttributeString("priority", EnumTextConverter2.ToInvariantString(priority));
            }
            // mode is omitted for AnchorMode.Value2 and is otherwise the text returned by
            // SpreadsheetCodec.ModeToText.
            if (rule.ModeCode != AnchorMode.Value2)
            {
                writer.WriteAttributeString("mode", SpreadsheetCodec.ModeToText(rule.ModeCode));
            }
            int areaCount = rule.Entries.Count;
            // areas is written even when the rule has no entries, with a count of 0.
            writer.WriteStartElement("areas");
            writer.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(areaCount));
            for (int j = 0; j < areaCount; j++)
            {
                // Each entry is cast to RecordFlags2, so every entry of Entries must be of that
                // type.
                RecordFlags2 area = (RecordFlags2)rule.Entries[j];
                this.WritePivotArea(writer, area);
            }
            writer.WriteEndElement();
            // The two end calls close areas and then rule.
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes scanner.Items as counted format elements, each holding a g element for the item's
    /// flags; a zero count writes nothing. The count attribute is a snapshot taken before the loop,
    /// while the loop bound rereads items.Count.
    /// </summary>
    private void WriteFormats(System.Xml.XmlTextWriter writer)
    {
        WorkbookItems items = this.scanner.Items;
        int count = items.Count;
        if (count == 0)
        {
            return;
        }
        writer.WriteStartElement("formats");
        writer.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(count));
        for (int i = 0; i < items.Count; i++)
        {
            SheetCursor cursor = items[i];
            writer.WriteStartElement("format");
            // A State of 0 marks the format as blank, and an index of -1 leaves formatId out.
            if (cursor.State == 0)
            {
                writer.WriteAttributeString("blank", "blank");
            }
            if (cursor.index != -1)
            {
                writer.WriteAttributeString("formatId", EnumTextConverter2.ToInvariantString(cursor.index));
            }
            // From here the g element repeats WritePivotArea's logic inline. Where the two outputs
            // are meant to agree, a change to one has to be mirrored by hand in the other.
            RecordFlags2 area = cursor.flags;
            writer.WriteStartElement("g");
            if (area.IsEnabled())
            {
                writer.WriteAttributeString("fItalic", "fItalic");
            }
            else
            {
                writer.WriteAttributeString("fStrikeout", "fStrikeout");
            }
            writer.WriteAttributeString("underline", EnumTextConverter2.ToInvariantString(area.kind));
            if (area.GetLevel() == 2)
            {
                writer.WriteAttributeString("verticalAlign", "verticalAlign");
            }
            else if (area.GetLevel() == 4)
            {
                writer.WriteAttributeString("clsParenFmla", "clsParenFmla");
            }
            else if (area.GetLevel() == 1)
            {
                writer.WriteAttributeString("recMathInfo", "recMathInfo");
            }
            else if (area.GetLevel() == 8)
            {
                writer.WriteAttributeString("opnParenFmla", "opnParenFmla");
            }
            if (area.marked)
            {
                writer.WriteAttributeString("color", "color");
            }
            if (!area.IsSealed())
            {
                writer.WriteAttributeString("ctrlPr", "ctrlPr");
            }
            if (area.index != 255)
            {
                if (area.index != 254)
                {
                    writer.WriteAttributeString("toMatch", EnumTextConverter2.ToInvariantString(area.index));
                }
                else
                {
                    writer.WriteAttributeString("toMatch", "toMatch");
                }
            }
            if (area.IsLocked())
            {
                writer.WriteAttributeString("sty", "sty");
            }
            if (area.IsReadOnly())
            {
                writer.WriteAttributeString("lit", "lit");
            }
            if (area.IsHidden())
            {
                writer.WriteAttributeString("bldSup", "bldSup");
            }
            if (area.IsExpanded())
            {
                RangeBounds bounds = default(RangeBounds);
                bounds.FirstX = area.first;
                bounds.LastX = area.group;
                bounds.FirstY = area.slot;
                bounds.LastY = area.last;
                writer.WriteAttributeString("charFmt", EnumTextConverter2.FormatRangeAddress(bounds));
            }
            // Unlike WritePivotArea, groups 0 through 2 write no group attribute here.
            switch (area.GetGroup())
            {
                case 3:
                    writer.WriteAttributeString("group", "group3");
                    break;
                case 4:
                    writer.WriteAttributeString("group", "group4");
                    break;
                case 5:
                    writer.WriteAttributeString("group", "group5");
                    break;
                case 6:
                    writer.WriteAttributeString("group", "group6");
                    break;
            }
            if (area.references.Count > 0)
            {
                int referenceCount = area.references.Count;
                writer.WriteStartElement("refs");
                writer.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(referenceCount));
                for (int j = 0; j < area.references.Count; j++)
                {
                    CellFormat6 format = (CellFormat6)area.references[j];
                    writer.WriteStartElement("ref");
                    writer.WriteAttributeString("val", EnumTextConverter2.ToInvariantString((uint)(short)format.Span()));
                    if (format.WrapText)
                    {
                        writer.WriteAttributeString("wrap", "wrap");
                    }
                    if (format.Shadow)
                    {
                        writer.WriteAttributeString("shadow", "shadow");
                    }
                    if (format.Shrink)
                    {
                        writer.WriteAttributeString("shrink", "shrink");
                    }
                    if (format.Italic)
                    {
                        writer.WriteAttributeString("italic", "italic");
                    }
                    if (format.Bold)
                    {
                        writer.WriteAttributeString("bold", "bold");
                    }
                    if (format.Indented)
                    {
                        writer.WriteAttributeString("indented", "indented");
                    }
                    if (format.Rotated)
                    {
                        writer.WriteAttributeString("rotated", "rotated");
                    }
                    if (format.Outlined)
                    {
                        writer.WriteAttributeString("outlined", "outlined");
                    }
                    if (format.Hidden)
                    {
                        writer.WriteAttributeString("hidden", "hidden");
                    }
                    if (format.Strikeout)
                    {
                        writer.WriteAttributeString("strikeout", "strikeout");
                    }
                    if (format.Protected)
                    {
                        writer.WriteAttributeString("protected", "protected");
                    }
                    if (format.Merged)
                    {
                        writer.WriteAttributeString("merged", "merged");
                    }
                    // This copy writes no custom attribute, unlike WritePivotArea.
                    int itemCount = format.Items.Count;
                    writer.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(itemCount));
                    for (int k = 0; k < itemCount; k++)
                    {
                        writer.WriteStartElement("item");
                        // An item of 32767 is written as 1048832; every other value passes through
                        // unchanged.
                        if ((int)format.Items[k] != 32767)
                        {
                            writer.WriteAttributeString("value", EnumTextConverter2.ToInvariantString((int)format.Items[k]));
                        }
                        else
                        {
                            writer.WriteAttributeString("value", EnumTextConverter2.ToInvariantString(1048832));
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            // Closes g and then format.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a single patternFill element from switches on the scanner, and skips name when Text
    /// is null or empty. For patternType, fgColor, bgColor and gradientFill, both branches write
    /// the same value. Those four attributes are therefore always present with fixed text, whatever
    /// Visible, Locked2, Printable or Hidden return. Only Pinned changes the output, choosing
    /// between a type attribute and a theme attribute.
    /// </summary>
    private void WriteStyleInfo(System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartElement("patternFill");
        if (this.scanner.Text != null && this.scanner.Text.Length != 0)
        {
            writer.WriteAttributeString("name", this.scanner.Text);
        }
        if (this.scanner.Visible())
        {
            writer.WriteAttributeString("patternType", "patternFill");
        }
        else
        {
            writer.WriteAttributeString("patternType", "patternFill");
        }
        if (this.scanner.Locked2())
        {
            writer.WriteAttributeString("fgColor", "fgColor");
        }
        else
        {
            writer.WriteAttributeString("fgColor", "fgColor");
        }
        if (this.scanner.Printable())
        {
            writer.WriteAttributeString("bgColor", "bgColor");
        }
        else
        {
            writer.WriteAttributeString("bgColor", "bgColor");
        }
        if (this.scanner.Hidden())
        {
            writer.WriteAttributeString("gradientFill", "gradientFill");
        }
        else
        {
            writer.WriteAttributeString("gradientFill", "gradientFill");
        }
        if (this.scanner.Pinned())
        {
            writer.WriteAttributeString("type", "type");
        }
        else
        {
            writer.WriteAttributeString("theme", "theme");
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns the number of children that WriteFieldItems announces. It starts from the field's
    /// item count and adds one for the default element when IsVisible. Otherwise it adds one for
    /// each set bit among bits 1 through 13 of flagSet.Flags, unless Flag.Value0 is set. For
    /// example, 4 items with IsVisible false, Value0 clear and Flags = 10 (bits 1 and 3) give 6.
    /// Bit 0 and bits 14 and 15 never count.
    /// </summary>
    private int CountItems(PivotField2 field)
    {
        int count = field.items.Count();
        if (field.IsVisible())
        {
            count++;
            return count;
        }
        if (field.HasFlag(Flag.Value0))
        {
            return count;
        }
        ushort bits = field.flagSet.Flags;
        for (int bit = 1; bit < 14; bit++)
        {
            if (((bits >> bit) & 1) != 0)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Appends one marker attribute per Flag value the field has, each test independent of the
    /// others. They come out in the fixed order Value0, 2, 4, 128, 256, 512, 1024, 2048, 8, 16, 32,
    /// 64, and because WriteFieldAttributes calls this last, they follow every other field
    /// attribute.
    /// </summary>
    private void WriteFieldFlags(System.Xml.XmlTextWriter writer, PivotField2 field)
    {
        if (field.HasFlag(Flag.Value0))
        {
            writer.WriteAttributeString("flag0", "flag0");
        }
        if (field.HasFlag(Flag.Value2))
        {
            writer.WriteAttributeString("flag2", "flag2");
        }
        if (field.HasFlag(Flag.Value4))
        {
            writer.WriteAttributeString("flag4", "flag4");
        }
        if (field.HasFlag(Flag.Value128))
        {
            writer.WriteAttributeString("justifyLastLine", "justifyLastLine");
        }
        if (field.HasFlag(Flag.Value256))
        {
            writer.WriteAttributeString("shrinkToFit", "shrinkToFit");
        }
        if (field.HasFlag(Flag.Value512))
        {
            writer.WriteAttributeString("stet", "stet");
        }
        if (field.HasFlag(Flag.Value1024))
        {
            writer.WriteAttributeString("aso", "aso");
        }
        if (field.HasFlag(Flag.Value2048))
        {
            writer.WriteAttributeString("tseq", "tseq");
        }
        if (field.HasFlag(Flag.Value8))
        {
            writer.WriteAttributeString("flag8", "flag8");
        }
        if (field.HasFlag(Flag.Value16))
        {
            writer.WriteAttributeString("flag16", "flag16");
        }
        if (field.HasFlag(Flag.Value32))
        {
            writer.WriteAttributeString("flag32", "flag32");
        }
        if (field.HasFlag(Flag.Value64))
        {
            writer.WriteAttributeString("wrapText", "wrapText");
        }
    }

    /// <summary>
    /// True when the scanner's kind is Value12, 13, 14, 15, 16 or 18, and false for every other
    /// kind, Value17 included. WriteFieldAttributes consults it only for the first field.
    /// </summary>
    private bool IsOutlineKind()
    {
        NumberFormatId kind = this.scanner.GetKind();
        if (NumberFormatId.Value12 != kind && NumberFormatId.Value13 != kind && NumberFormatId.Value14 != kind && NumberFormatId.Value15 != kind)
        {
            if (NumberFormatId.Value16 == kind)
            {
                return true;
            }
            return NumberFormatId.Value18 == kind;
        }
        return true;
    }

    /// <summary>
    /// Writes every attribute of one fill element for a field. index is the field's position in
    /// scanner.Cells() and changes the outcome only at position 0. Many markers are written when
    /// their option test is false: option1, option2, option4, option8, option16, and option32 when
    /// IsOption32Unset is false. Flipping such a condition reverses a default rather than adding
    /// one. Everything here must run before WriteFieldItems adds child content.
    /// </summary>
    private void WriteFieldAttributes(System.Xml.XmlTextWriter writer, PivotField2 field, int index)
    {
        if (field.kind != 0)
        {
            writer.WriteAttributeString("numFmtId", EnumTextConverter2.FormatTickMarkType(field.kind));
        }
        if (field.IsSelectedInParent())
        {
            writer.WriteAttributeString("fontId", "fontId");
        }
        // The Option32 test picks between two attribute sets. When it is set, fillId is written if
        // the field is not frozen and borderId if Option128 is clear. When it is clear, frozen is
        // written if the field is not frozen, hidden always, and quotePrefix if Option128 is
        // clear.
        if (field.IsOption32Set())
        {
            if (!field.GetIsFrozen())
            {
                writer.WriteAttributeString("fillId", "fillId");
            }
            if (!field.IsOption128Set())
            {
                writer.WriteAttributeString("borderId", "borderId");
            }
        }
        else
        {
            if (!field.GetIsFrozen())
            {
                writer.WriteAttributeString("frozen", "frozen");
            }
            writer.WriteAttributeString("hidden", "hidden");
            if (!field.IsOption128Set())
            {
                writer.WriteAttributeString("quotePrefix", "quotePrefix");
            }
        }
        if (field.IsExpanded)
        {
            writer.WriteAttributeString("expanded", "expanded");
        }
        if (!field.IsOption1Set())
        {
            writer.WriteAttributeString("option1", "option1");
        }
        if (field.IsOption2048Set())
        {
            writer.WriteAttributeString("option2048", "option2048");
            if (!field.IsOption4096Set())
            {
                writer.WriteAttributeString("option4096", "option4096");
            }
        }
        // Fields after the first may get pivotButton from Option64. The first field instead gets
        // outline when IsOutlineKind holds, and Option64 is not checked for it.
        if (index != 0)
        {
            if (field.IsOption64Set())
            {
                writer.WriteAttributeString("pivotButton", "pivotButton");
            }
        }
        else if (this.IsOutlineKind())
        {
            writer.WriteAttributeString("outline", "outline");
        }
        if (field.GetIsCustom())
        {
            writer.WriteAttributeString("custom", "custom");
        }
        // size is considered only when Option2048 is set, and GetSize() is narrowed to short
        // first; a size of 12 is written as 12, while 10 writes nothing.
        if (field.IsOption2048Set())
        {
            short size = (short)field.GetSize();
            if (size != 10)
            {
                writer.WriteAttributeString("size", EnumTextConverter2.ToInvariantString(size));
            }
        }
        if (field.IsModified)
        {
            writer.WriteAttributeString("modified", "modified");
        }
        // sort appears only while IsKindPending holds, as option1024 when that option is set and
        // as default otherwise. WritePivotFields uses the same IsKindPending test to decide on the
        // legend child.
        if (field.IsKindPending())
        {
            string sortOrder = field.IsOption1024Set() ? "option1024" : "default";
            writer.WriteAttributeString("sort", sortOrder);
        }
        // A negative rank means no xfId, while a rank of zero is written.
        if (field.GetRank() >= 0)
        {
            writer.WriteAttributeString("xfId", EnumTextConverter2.ToInvariantString(field.GetRank()));
        }
        // count is written only for a positive Weight.
        if (field.optionSet.Weight > 0)
        {
            writer.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(field.optionSet.Weight));
        }
        if (field.GetText() != null)
        {
            writer.WriteAttributeString("attr", field.GetText());
        }
        if (field.IsOption16384Set())
        {
            writer.WriteAttributeString("option16384", "option16384");
        }
        if (!field.IsOption2Set())
        {
            writer.WriteAttributeString("option2", "option2");
        }
        if (!field.IsOption4Set())
        {
            writer.WriteAttributeString("option4", "option4");
        }
        if (!field.IsOption8Set())
        {
            writer.WriteAttributeString("option8", "option8");
        }
        if (!field.IsOption32Unset())
        {
            writer.WriteAttributeString("option32", "option32");
        }
        if (!field.IsOption16Set())
        {
            writer.WriteAttributeString("option16", "option16");
        }
        if (field.IsTemplate)
        {
            writer.WriteAttributeString("template", "template");
        }
        // Flag markers are appended after all option attributes.
        this.WriteFieldFlags(writer, field);
    }

    /// <summary>
    /// Wraps the field's holder area in a legend element; WritePivotArea writes the area itself as
    /// a g element.
    /// </summary>
    private void WriteAutoSortScope(System.Xml.XmlTextWriter writer, PivotField2 field)
    {
        writer.WriteStartElement("legend");
        this.WritePivotArea(writer, field.holder);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the field's entries inside an ignore element whose count comes from CountItems,
    /// followed by the trailing default or ans elements that CountItems also accounts for. A null
    /// or empty entry list writes nothing, not even the trailing elements.
    /// </summary>
    private void WriteFieldItems(System.Xml.XmlTextWriter writer, PivotField2 field)
    {
        EntryList5 entries = field.items;
        if (entries == null)
        {
            return;
        }
        if (entries.Count() == 0)
        {
            return;
        }
        writer.WriteStartElement("ignore");
        int total = this.CountItems(field);
        int limit = 0;
        writer.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(total));
        // CountItems added one for the default element when IsVisible, so that one is taken back
        // here; otherwise the total includes the flag bits.
        if (field.IsVisible())
        {
            limit = total - 1;
        }
        else
        {
            limit = total;
        }
        // total is never below the entry count, so Math.Min caps the loop at the entries actually
        // present. With 4 entries and 2 flag bits, total is 6 and the loop still runs 4 times.
        limit = Math.Min(limit, entries.Count());
        for (int i = 0; i < limit; i++)
        {
            CellRecord4 entry = entries.EntryAt(i);
            // Entries whose ItemIndex is -1 are skipped without output, although CountItems has
            // already included them in the announced count.
            if (entry.ItemIndex() == -1)
            {
                continue;
            }
            writer.WriteStartElement("item");
            if (entry.SharedText != null && entry.SharedText.Length > 0)
            {
                writer.WriteAttributeString("text", entry.SharedText);
            }
            if (entry.IsPrimary())
            {
                writer.WriteAttributeString("primary", "primary");
            }
            if (entry.IsVisible())
            {
                writer.WriteAttributeString("visible", "visible");
            }
            if (entry.IsCalculated())
            {
                writer.WriteAttributeString("calculatedColumn", "calculatedColumn");
            }
            if (entry.IsShared())
            {
                writer.WriteAttributeString("shared", "shared");
            }
            if (entry.Loaded)
            {
                writer.WriteAttributeString("loaded", "loaded");
            }
            if (entry.PendingUpdate)
            {
                writer.WriteAttributeString("pending", "pending");
            }
            // index is written after the state markers and before dirty; each marker is written
            // only when its test is true.
            writer.WriteAttributeString("index", EnumTextConverter2.ToInvariantString(entry.ItemIndex()));
            if (entry.Dirty)
            {
                writer.WriteAttributeString("dirty", "dirty");
            }
            writer.WriteEndElement();
        }
        // A visible field ends with a single default element. Otherwise, unless Flag.Value0 is
        // set, each set bit among bits 1 through 13 of flagSet.Flags becomes one ans element,
        // matching the bits that CountItems counted.
        if (field.IsVisible())
        {
            this.WriteSingleAttributeElement(writer, "default", "default");
        }
        else if (!field.HasFlag(Flag.Value0))
        {
            ushort bits = field.flagSet.Flags;
            for (int bit = 1; bit < 14; bit++)
            {
                if (((bits >> bit) & 1) != 0)
                {
                    // The bit position is turned back into its Flag value, so bit 3 gives (Flag)8,
                    // and ToText supplies the attribute text.
                    Flag flag = (Flag)(1 << bit);
                    string text = EnumTextConverter2.ToText(flag);
                    this.WriteSingleAttributeElement(writer, "ans", text);
                }
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one fill element per field in scanner.Cells(), with children in a fixed order:
    /// attributes, then items, then an optional legend, then an optional extension. The attributes
    /// must stay first because XmlTextWriter rejects attributes once children exist. An empty list
    /// writes nothing.
    /// </summary>
    private void WritePivotFields(System.Xml.XmlTextWriter writer)
    {
        RecordList2 cells = this.scanner.Cells();
        int count = cells.Count();
        if (count != 0)
        {
            writer.WriteStartElement("fills");
            writer.WriteAttributeString("count", EnumTextConverter2.ToInvariantString(count));
            for (int i = 0; i < count; i++)
            {
                PivotField2 field = cells.ItemAt(i);
                writer.WriteStartElement("fill");
                // The loop index is passed so that WriteFieldAttributes can treat the first field
                // differently.
                this.WriteFieldAttributes(writer, field, i);
                this.WriteFieldItems(writer, field);
                // The legend needs both a pending kind and a level that is not negative.
                if (field.IsKindPending() && field.GetLevel() >= 0)
                {
                    this.WriteAutoSortScope(writer, field);
                }
                if (field.GetIsLocked())
                {
                    this.WriteFieldExtension(writer, field);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Writes an extensions block holding one extension and one definition element only when
    /// AllowCopy is true, IsResized is true, Name is set or AlternativeText is set; otherwise it
    /// writes nothing. The extension id is the scanner's Prefix, and its namespace is the
    /// SpreadsheetMl2009Namespace constant from CellTokenMapper.
    /// </summary>
    private void WriteExtensions(System.Xml.XmlTextWriter writer)
    {
        if (!this.scanner.AllowCopy && !this.scanner.IsResized() && this.scanner.Name == null && this.scanner.AlternativeText == null)
        {
            return;
        }
        writer.WriteStartElement("extensions");
        writer.WriteStartElement("extension");
        writer.WriteAttributeString("id", this.scanner.Prefix);
        writer.WriteAttributeString("namespace", CellTokenMapper.SpreadsheetMl2009Namespace);
        writer.WriteStartElement("definition");
        if (this.scanner.AllowCopy)
        {
            writer.WriteAttributeString("allowCopy", "allowCopy");
        }
        // WriteTableAttributes also writes IsResized as a root attribute, so a resized table
        // reports it in both places.
        if (this.scanner.IsResized())
        {
            writer.WriteAttributeString("resized", "resized");
        }
        if (this.scanner.Name != null)
        {
            writer.WriteAttributeString("name", this.scanner.Name);
        }
        if (this.scanner.AlternativeText != null)
        {
            writer.WriteAttributeString("altText", this.scanner.AlternativeText);
        }
        // Closes definition, extension and extensions in that order.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes an extensions block for one field, using its label as the id. A locked field gets a
    /// family element with a locked marker, and this takes precedence over Reference. An unlocked
    /// field with a nonzero Reference gets a family element carrying the Reference text. It is
    /// called from WriteDataFields for extended references and from WritePivotFields for locked
    /// fields, in both cases after all attributes of the enclosing element.
    /// </summary>
    private void WriteFieldExtension(System.Xml.XmlTextWriter writer, PivotField2 field)
    {
        writer.WriteStartElement("extensions");
        writer.WriteStartElement("extension");
        writer.WriteAttributeString("id", field.label);
        writer.WriteAttributeString("namespace", CellTokenMapper.SpreadsheetMl2009Namespace);
        if (field.IsLocked)
        {
            writer.WriteStartElement("family");
            writer.WriteAttributeString("locked", "locked");
        }
        else if (0 != field.attributes.Reference)
        {
            writer.WriteStartElement("family");
            writer.WriteAttributeString("val", EnumTextConverter2.ToText(field.attributes.Reference));
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes an empty t element carrying exactly one attribute; WriteFieldItems uses it for its
    /// trailing default and ans entries.
    /// </summary>
    private void WriteSingleAttributeElement(System.Xml.XmlTextWriter writer, string name, string value)
    {
        writer.WriteStartElement("t");
        writer.WriteAttributeString(name, value);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the location element with the scanner's range as ref, then three offsets from the
    /// anchors to the base position, each clamped at zero. For example, AnchorLeft 7 with BaseIndex
    /// 3 gives left 4, while AnchorLeft 2 gives a negative difference and left 0. left and right
    /// subtract BaseIndex, whereas bottom subtracts BaseColumn.
    /// </summary>
    private void WriteLocation(System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartElement("location");
        writer.WriteAttributeString("ref", EnumTextConverter2.FormatRangeAddress(this.scanner.ReadBoundsFromData()));
        int left;
        if (this.scanner.AnchorLeft - this.scanner.BaseIndex > 0)
        {
            left = this.scanner.AnchorLeft - this.scanner.BaseIndex;
        }
        else
        {
            left = 0;
        }
        int right;
        if (this.scanner.AnchorRight - this.scanner.BaseIndex > 0)
        {
            right = this.scanner.AnchorRight - this.scanner.BaseIndex;
        }
        else
        {
            right = 0;
        }
        int bottom;
        if (this.scanner.AnchorBottom - this.scanner.BaseColumn > 0)
        {
            bottom = this.scanner.AnchorBottom - this.scanner.BaseColumn;
        }
        else
        {
            bottom = 0;
        }
        writer.WriteAttributeString("left", EnumTextConverter2.ToInvariantString(left));
        writer.WriteAttributeString("right", EnumTextConverter2.ToInvariantString(right));
        writer.WriteAttributeString("bottom", EnumTextConverter2.ToInvariantString(bottom));
        // pages and the state marker appear only when scanner.Names() is not empty, the same
        // condition under which WritePageFields writes its names section.
        if (this.scanner.Names().Count() > 0)
        {
            writer.WriteAttributeString("pages", EnumTextConverter2.ToInvariantString(this.scanner.Names().Count()));
            writer.WriteAttributeString("state", "state");
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Adds the onRows and position attributes to the root element. The defaults (onRows written,
    /// no position) hold unless the cache has more than one extra record and a current anchor
    /// exists. For a Row anchor, the record index is kept unless it equals the last index of
    /// Columns(). For a Column anchor, onRows is dropped and the index is kept unless it equals the
    /// last index of Rows(). Any other kind keeps both the index and onRows.
    /// </summary>
    private void WriteDataPosition(System.Xml.XmlTextWriter writer)
    {
        bool onRows = true;
        int position = -1;
        if (this.scanner.CacheFields.ExtraRecords.Count() > 1)
        {
            PivotField2 anchor = this.scanner.CurrentAnchor();
            if (anchor != null)
            {
                position = anchor.GetRecordIndex();
                switch (anchor.kind)
                {
                    case MellaRio.AxisTypes.Row:
                        // With three columns and an anchor record index of 2, position becomes -1
                        // and no position attribute is written; an index of 1 would be written as
                        // 1.
                        if (position == this.scanner.Columns().Count() - 1)
                        {
                            position = -1;
                        }
                        break;
                    case MellaRio.AxisTypes.Column:
                        onRows = false;
                        if (position == this.scanner.Rows().Count() - 1)
                        {
                            position = -1;
                        }
                        break;
                }
            }
        }
        if (onRows)
        {
            writer.WriteAttributeString("onRows", "onRows");
        }
        if (position != -1)
        {
            writer.WriteAttributeString("position", EnumTextConverter2.ToInvariantString(position));
        }
    }

    /// <summary>
    /// Writes every attribute of the root element, so it must run before any child element is
    /// started. It writes version, the constructor's table name and the data position first. Next
    /// comes a block of attributes whose text depends on the scanner kind, then a long run of
    /// optional attributes and markers, each governed by one scanner test. As in
    /// WriteFieldAttributes, many markers appear when their test is false.
    /// </summary>
    private void WriteTableAttributes(System.Xml.XmlTextWriter writer)
    {
        writer.WriteAttributeString("version", this.scanner.GetOptionText());
        writer.WriteAttributeString("name", this.tableName);
        this.WriteDataPosition(writer);
        // For kind Value1 the five shared attributes carry family. Any other kind adds axId from
        // GetBorderLineStyleCode and switches them to otherFamily.
        string text = "family";
        if (this.scanner.GetKind() != NumberFormatId.Value1)
        {
            int code = EnumTextConverter2.GetBorderLineStyleCode(this.scanner.GetKind());
            writer.WriteAttributeString("axId", EnumTextConverter2.ToInvariantString(code));
            text = "otherFamily";
        }
        writer.WriteAttributeString("family", text);
        writer.WriteAttributeString("otherFamily", text);
        writer.WriteAttributeString("minorVerticalTextAlignment", text);
        writer.WriteAttributeString("datatype", text);
        writer.WriteAttributeString("cacheId", text);
        writer.WriteAttributeString("cacheIndex", "cacheIndex");
        // otherStyle is always written, from the Label of the scanner's cache fields.
        writer.WriteAttributeString("otherStyle", this.scanner.CacheFields.Label);
        if (this.scanner.GetLabel() != "")
        {
            writer.WriteAttributeString("orientation", this.scanner.GetLabel());
        }
        // The test reads CellStyles.Name, but the value written comes from GetStoredName().
        if (this.scanner.CellStyles != null && this.scanner.CellStyles.Name != null)
        {
            writer.WriteAttributeString("refreshTime", this.scanner.GetStoredName());
        }
        if (this.scanner.IsFlag32Set())
        {
            writer.WriteAttributeString("cacheOnly", "cacheOnly");
        }
        if (this.scanner.GetDescription() != "")
        {
            writer.WriteAttributeString("enableRefresh", this.scanner.GetDescription());
        }
        // Exactly one of powerPivotData or saveData is written.
        if (this.scanner.IsFlag64Set())
        {
            writer.WriteAttributeString("powerPivotData", "powerPivotData");
        }
        else
        {
            writer.WriteAttributeString("saveData", "saveData");
        }
        if (!this.scanner.ExpandedState())
        {
            writer.WriteAttributeString("optimizeMemory", "optimizeMemory");
        }
        if (!this.scanner.AllowEdit)
        {
            writer.WriteAttributeString("rCode", "rCode");
        }
        if (!this.scanner.AllowSort)
        {
            writer.WriteAttributeString("recordCount", "recordCount");
        }
        if (!this.scanner.IsFlag2Set())
        {
            writer.WriteAttributeString("refreshedBy", "refreshedBy");
        }
        if (!this.scanner.IsGrouped())
        {
            writer.WriteAttributeString("filterColumn", "filterColumn");
        }
        // Exactly one of refreshedDate or backgroundQuery is written, just as with printable and
        // notPrintable further down.
        if (this.scanner.IsFlag8Set())
        {
            writer.WriteAttributeString("refreshedDate", "refreshedDate");
        }
        else
        {
            writer.WriteAttributeString("backgroundQuery", "backgroundQuery");
        }
        if (this.scanner.IsOption8Set())
        {
            writer.WriteAttributeString("upgradeOnRefresh", "upgradeOnRefresh");
        }
        // blanksSubtotalCount is written only for a positive Level3. Further down, minIndex and
        // level depend on IsMerged and IsHidden, and level2 is skipped only for -1.
        if (this.scanner.Level3 > 0)
        {
            writer.WriteAttributeString("blanksSubtotalCount", EnumTextConverter2.ToInvariantString(this.scanner.Level3));
        }
        if (this.scanner.Flag == XLSXVisibility.Hidden)
        {
            writer.WriteAttributeString("tupleCache", "tupleCache");
        }
        if (this.scanner.IsFlag128Set())
        {
            writer.WriteAttributeString("dataOnly", "dataOnly");
        }
        // The next five markers are written when their test is false.
        if (!this.scanner.IsOptionOneSet())
        {
            writer.WriteAttributeString("pivotCacheId", "pivotCacheId");
        }
        if (!this.scanner.IsOptionTwoSet())
        {
            writer.WriteAttributeString("inlineItems", "inlineItems");
        }
        if (!this.scanner.IsBordered())
        {
            writer.WriteAttributeString("pageWrap", "pageWrap");
        }
        if (!this.scanner.IsFlag1Set())
        {
            writer.WriteAttributeString("cacheRefresh", "cacheRefresh");
        }
        if (!this.scanner.IsFlag4Set())
        {
            writer.WriteAttributeString("subtotalStyle", "subtotalStyle");
        }
        if (this.scanner.Filtered())
        {
            writer.WriteAttributeString("hasOutlineStyle", "hasOutlineStyle");
        }
        if (this.scanner.Collapsed())
        {
            writer.WriteAttributeString("showGridTotals", "showGridTotals");
        }
        if (this.scanner.IsDirty)
        {
            writer.WriteAttributeString("gridTotals", "gridTotals");
        }
        if (this.scanner.IsEnabled)
        {
            writer.WriteAttributeString("fieldPageCount", "fieldPageCount");
        }
        if (this.scanner.IsFlag16Set())
        {
            writer.WriteAttributeString("flag16", "flag16");
        }
        if (this.scanner.IsMerged)
        {
            writer.WriteAttributeString("minIndex", EnumTextConverter2.ToInvariantString(this.scanner.MinIndex));
        }
        if (this.scanner.IsHidden)
        {
            writer.WriteAttributeString("level", EnumTextConverter2.ToInvariantString(this.scanner.Level));
        }
        if (this.scanner.Level2 != -1)
        {
            writer.WriteAttributeString("level2", EnumTextConverter2.ToInvariantString(this.scanner.Level2));
        }
        if (this.scanner.HasErrors)
        {
            writer.WriteAttributeString("hasErrors", "hasErrors");
        }
        if (this.scanner.GetTag() != null)
        {
            writer.WriteAttributeString("tag", this.scanner.GetTag());
        }
        if (this.scanner.GetHyperlink() != null)
        {
            writer.WriteAttributeString("hyperlink", this.scanner.GetHyperlink());
        }
        if (this.scanner.Status != null)
        {
            writer.WriteAttributeString("status", this.scanner.Status);
        }
        // selected and enabled are likewise written when their test is false.
        if (!this.scanner.IsSelected3())
        {
            writer.WriteAttributeString("selected", "selected");
        }
        if (!this.scanner.IsEnabled3())
        {
            writer.WriteAttributeString("enabled", "enabled");
        }
        if (this.scanner.IsPrintable())
        {
            writer.WriteAttributeString("printable", "printable");
        }
        else
        {
            writer.WriteAttributeString("notPrintable", "notPrintable");
        }
        if (this.scanner.IsDirty2())
        {
            writer.WriteAttributeString("dirty", "dirty");
        }
        if (this.scanner.IsVisible2())
        {
            writer.WriteAttributeString("visible", "visible");
        }
        if (this.scanner.IsRotated())
        {
            writer.WriteAttributeString("rotated", "rotated");
        }
        if (this.scanner.IsFlipped())
        {
            writer.WriteAttributeString("flipped", "flipped");
        }
        if (this.scanner.IsResized())
        {
            writer.WriteAttributeString("resized", "resized");
        }
    }
}
