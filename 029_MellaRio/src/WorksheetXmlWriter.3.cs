/*
 * Turns one worksheet's data, held in a ChunkInfo, into a standalone XML document written through
 * a caller-supplied XmlTextWriter. WriteWorksheet opens the root element and then calls a fixed
 * sequence of section writers. Each writer reads one collection or a group of flags from the
 * shared context and emits a wrapper element with a count attribute, or nothing when its source is
 * null or empty. Element and attribute names come from CellsColor.b with a per-method integer key,
 * and values are formatted by ValueConverter4 and EnumFormatter. Shared helpers for tables,
 * property sets, entry attributes, entry cells and protection blocks are reused by several
 * sections.
 */
using System;
using System.Collections;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class WorksheetXmlWriter {
    /// <summary>
    /// Source of every value written by this class; it is set once in the constructor and never
    /// reassigned here.
    /// </summary>
    private ChunkInfo context;
    /// <summary>
    /// Written unchanged as a root attribute by WriteSheetAttributes; it is not combined with any
    /// other path here.
    /// </summary>
    private string relativePath;

    /// <summary>
    /// Only stores its arguments without checking them, so a null context surfaces as a
    /// NullReferenceException when WriteWorksheet reads its first member.
    /// </summary>
    internal WorksheetXmlWriter(ChunkInfo context, string relativePath) {
        this.context = context;
        this.relativePath = relativePath;
    }

    /// <summary>
    /// The order of these calls fixes the order of sections in the output. WriteSheetAttributes
    /// must run before any section that starts a child element, because XmlTextWriter only accepts
    /// attributes while the start tag is still open and throws InvalidOperationException
    /// afterwards. The writer is flushed but not closed, so the caller keeps ownership of it and
    /// its stream.
    /// </summary>
    internal void WriteWorksheet(XmlTextWriter writer) {
        // Each method passes its own key to CellsColor.b for every name it writes, so names from
        // one method come from the same key.
        int key = 11;
        // Passing true adds standalone="yes" to the XML declaration.
        writer.WriteStartDocument(true);
        writer.WriteStartElement(CellsColor.b("", key));
        // This attribute and those from WriteSheetAttributes and WriteActiveIndex land on the root
        // start tag, before any child exists.
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adrp);
        this.WriteSheetAttributes(writer);
        this.WriteViewSettings(writer);
        this.WriteCellStyles(writer);
        this.WriteRowEntries(writer);
        this.WritePrimaryTables(writer);
        this.WriteColumnEntries(writer);
        this.WriteSecondaryTables(writer);
        this.WriteFormats(writer);
        this.WriteNamedEntries(writer);
        this.WriteCellGroups(writer);
        this.WriteRawContent(writer);
        this.WriteGroupLists(writer);
        this.WriteFlags(writer);
        this.WriteAnchors(writer);
        this.WriteProtection(writer);
        // Closes the root element; WriteEndDocument then closes anything still open, and Flush
        // pushes buffered output to the underlying stream.
        writer.WriteEndElement();
        writer.WriteEndDocument();
        writer.Flush();
    }

    /// <summary>
    /// The count attribute comes from zoz and is not derived from the zoy string, so the two must
    /// be kept consistent by whoever fills the context. A count of zero suppresses the section even
    /// if zoy holds text.
    /// </summary>
    private void WriteRawContent(XmlTextWriter writer) {
        int key = 7;
        int count = this.context.zoz;
        if (count == 0) {
            return;
        }
        writer.WriteStartElement(CellsColor.b("", key));
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(count));
        // WriteRaw emits zoy verbatim with no escaping or well-formedness check, so the string
        // must already be valid XML for this position.
        writer.WriteRaw(this.context.zoy);
        writer.WriteEndElement();
    }

    /// <summary>
    /// The six values tested are exactly 9 through 14, so this is the same as testing 9 &lt;= owner
    /// &lt;= 14 on the numeric value. The result decides whether WriteNamedEntries writes the owner
    /// as a plain attribute or as part of a nested protection block.
    /// </summary>
    private static bool HasNamedRange(SheetNameEntry name) {
        return name.owner == (CellValueType)10
            || name.owner == (CellValueType)9
            || name.owner == (CellValueType)11
            || name.owner == (CellValueType)14
            || name.owner == (CellValueType)13
            || name.owner == (CellValueType)12;
    }

    /// <summary>
    /// Each entry becomes one element built from its SheetNameEntry. The row and column indexes and
    /// the akfd value of the source are always written, while the other attributes appear only when
    /// they hold a value. Entries whose owner is in 9–14 also get a nested protection block.
    /// </summary>
    private void WriteNamedEntries(XmlTextWriter writer) {
        int key = 16;
        CellCollection entries = this.context.zql();
        int count = entries.akdl();
        if (count == 0) {
            return;
        }
        writer.WriteStartElement(CellsColor.b("", key));
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(count));
        for (int i = 0; i < count; i++) {
            SheetEntry entry = entries.akdm(i);
            SheetNameEntry name = entry.akdy;
            writer.WriteStartElement(CellsColor.b("", key));
            // FullName() is called twice, once for the test and once for the value, so it must
            // return the same result on both calls.
            if (name.FullName() != null) {
                writer.WriteAttributeString(CellsColor.b("", key), name.FullName());
            }
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(name.source.akfd()));
            // A kind of zero is left out entirely rather than written as a value.
            if ((int)name.kind != 0) {
                writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(name.kind));
            }
            // Owner 3, for example, is written here, while owner 10 is skipped here and written
            // later by WriteEntryProtection, where it appears unless the entry's akeg flag is set.
            // Owner zero appears in neither place.
            if ((int)name.owner != 0 && !HasNamedRange(name)) {
                writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(name.owner));
            }
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(name.rowIndex));
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(name.columnIndex));
            // Zero and negative levels are omitted.
            if (name.level > 0) {
                writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(name.level));
            }
            // The nested block is a child element, so it has to follow every attribute of this
            // element.
            if (HasNamedRange(name)) {
                this.WriteEntryProtection(writer, entry);
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The same collection size is written again by WriteViewSettings, so both places always report
    /// the same number of formats.
    /// </summary>
    private void WriteFormats(XmlTextWriter writer) {
        int key = 13;
        CellCollection formats = this.context.zqk();
        int count = formats.akdl();
        if (count == 0) {
            return;
        }
        writer.WriteStartElement(CellsColor.b("", key));
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(count));
        for (int i = 0; i < count; i++) {
            SheetEntry entry = formats.akdm(i);
            writer.WriteStartElement(CellsColor.b("", key));
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(entry.akej));
            // An axxg value of exactly 32765 is left out; any other value, including zero, is
            // written.
            if (entry.akdz.axxg != 32765) {
                writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(entry.akdz.axxg));
            }
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(entry.akdz.axxi));
            // The two optional strings are written only when non-null; an empty string still
            // produces an attribute.
            if (entry.akdz.axxj != null) {
                writer.WriteAttributeString(CellsColor.b("", key), entry.akdz.axxj);
            }
            if (entry.akdz.axxk != null) {
                writer.WriteAttributeString(CellsColor.b("", key), entry.akdz.axxk);
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one child per row entry with only the akej value. The number of row entries is also
    /// used by WriteActiveIndex to detect the last position.
    /// </summary>
    private void WriteRowEntries(XmlTextWriter writer) {
        int key = 7;
        CellCollection rows = this.context.zqj();
        int count = rows.akdl();
        if (count == 0) {
            return;
        }
        writer.WriteStartElement(CellsColor.b("", key));
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(count));
        for (int i = 0; i < count; i++) {
            SheetEntry entry = rows.akdm(i);
            writer.WriteStartElement(CellsColor.b("", key));
            // The cast to short keeps only the low 16 bits, so if akej can exceed 32767 it wraps,
            // for example 40000 becomes -25536.
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru((short)entry.akej));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Same shape as WriteRowEntries but reads zqi with key 3. Its count is used by
    /// WriteActiveIndex when the selected entry's option is 2.
    /// </summary>
    private void WriteColumnEntries(XmlTextWriter writer) {
        int key = 3;
        CellCollection columns = this.context.zqi();
        int count = columns.akdl();
        if (count == 0) {
            return;
        }
        writer.WriteStartElement(CellsColor.b("", key));
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(count));
        for (int i = 0; i < count; i++) {
            SheetEntry entry = columns.akdm(i);
            writer.WriteStartElement(CellsColor.b("", key));
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru((short)entry.akej));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// znp is an ArrayList whose elements must be int[]; any other element type throws
    /// InvalidCastException at the cast. A null list and an empty list both skip the section.
    /// </summary>
    private void WritePrimaryTables(XmlTextWriter writer) {
        int key = 2;
        ArrayList tables = this.context.znp;
        if (tables == null) {
            return;
        }
        int count = tables.Count;
        if (count == 0) {
            return;
        }
        writer.WriteStartElement(CellsColor.b("", key));
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(count));
        for (int i = 0; i < count; i++) {
            int[] table = (int[])tables[i];
            this.WriteTable(writer, table);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Reads a packed int array laid out by position. Index 1 is an optional spr3106 value. Bits 1
    /// to 8 of index 3 give a size. Index 0 is where the child loop starts, index 2 is where it
    /// stops (exclusive), and the child values themselves start at index 4. The array must
    /// therefore hold at least 4 + table[2] items.
    /// </summary>
    private void WriteTable(XmlTextWriter writer, int[] table) {
        int key = 11;
        writer.WriteStartElement(CellsColor.b("", key));
        if (table[1] != 0) {
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru((spr3106)table[1]));
        }
        // The mask 510 keeps bits 1 to 8, and the shift drops bit 0, giving a range of 0 to 255.
        // For example, table[3] = 10 gives (10 & 510) >> 1 = 5, while table[3] = 513 gives 0, so
        // no size attribute is written.
        int size = (table[3] & 510) >> 1;
        if (size != 0) {
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(size));
        }
        if (table[0] != 0) {
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(table[0]));
        }
        // With table[0] = 1 and table[2] = 3, two children are written from table[5] and table[6].
        // When table[2] is not above table[0], no children are written.
        if (table[2] > 0) {
            for (int i = table[0]; i < table[2]; i++) {
                writer.WriteStartElement(CellsColor.b("", key));
                // A zero value still produces a child element, just without an attribute.
                if (table[4 + i] != 0) {
                    writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(table[4 + i]));
                }
                writer.WriteEndElement();
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Same element shape as WritePrimaryTables, through the shared WriteTable, but reads znq under
    /// key 7. The same null, empty and cast rules apply.
    /// </summary>
    private void WriteSecondaryTables(XmlTextWriter writer) {
        int key = 7;
        ArrayList tables = this.context.znq;
        if (tables == null) {
            return;
        }
        int count = tables.Count;
        if (count == 0) {
            return;
        }
        writer.WriteStartElement(CellsColor.b("", key));
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(count));
        for (int i = 0; i < count; i++) {
            int[] table = (int[])tables[i];
            this.WriteTable(writer, table);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element per anchor. Five attributes are always written, three strings only when
    /// non-null, and ztr unless it is -1. The anchor's style records follow as children.
    /// </summary>
    private void WriteAnchors(XmlTextWriter writer) {
        int key = 11;
        AnchorCollection anchors = this.context.zpj;
        if (anchors == null) {
            return;
        }
        int count = anchors.Count;
        if (count == 0) {
            return;
        }
        writer.WriteStartElement(CellsColor.b("", key));
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(count));
        for (int i = 0; i < count; i++) {
            Anchor anchor = anchors.ahnj(i);
            writer.WriteStartElement(CellsColor.b("", key));
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(anchor.ztj));
            writer.WriteAttributeString(CellsColor.b("", key), EnumFormatter.ahnc(anchor.ztk));
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(anchor.ztn));
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(anchor.ztl));
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(anchor.ztm));
            if (anchor.zts != null) {
                writer.WriteAttributeString(CellsColor.b("", key), anchor.zts);
            }
            if (anchor.ztp != null) {
                writer.WriteAttributeString(CellsColor.b("", key), anchor.ztp);
            }
            if (anchor.ztq != null) {
                writer.WriteAttributeString(CellsColor.b("", key), anchor.ztq);
            }
            if (anchor.ztr != -1) {
                writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(anchor.ztr));
            }
            // Style records are written after the anchor's attributes because they may add child
            // content, after which no more attributes can be added.
            SheetXmlWriter3.WriteStyleRecords(writer, anchor.zto);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one property element from a CellPropertySet. The first attribute is always present,
    /// with one of two values chosen by wke(), and wjm is always written. The remaining attributes
    /// depend on flags, on wjx, wjn and wkd, and on the optional column range list. WriteCellGroups
    /// contains a near copy with a shorter wkd switch, no ampv check and a replacement for the
    /// value 32767.
    /// </summary>
    private void WritePropertySet(XmlTextWriter writer, CellPropertySet properties) {
        int key = 18;
        writer.WriteStartElement(CellsColor.b("", key));
        if (!properties.wke()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        } else {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(properties.wjm));
        // Only the values 2, 4, 1 and 8 produce an attribute. Any other wjx value, including
        // combinations such as 3, writes nothing.
        if (properties.wjx() == 2) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        } else if (properties.wjx() == 4) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        } else if (properties.wjx() == 1) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        } else if (properties.wjx() == 8) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (properties.wjv) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (!properties.wjw()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        // 255 means no attribute, 254 is written as a fixed name, and every other value is written
        // as a number.
        if (properties.wjn != 255) {
            if (properties.wjn != 254) {
                writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(properties.wjn));
            } else {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
        }
        if (properties.wkb()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (properties.wka()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (properties.wjy()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        // The four fields are packed into a CellRange5 so that adrv can format them as one range
        // value.
        if (properties.wjz()) {
            CellRange5 range = default(CellRange5);
            range.afra = properties.wjr;
            range.lastColumn = properties.wjs;
            range.afrc = properties.wjt;
            range.afrd = properties.wju;
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adrv(range));
        }
        // Values 0 to 6 each write one attribute; any other value writes nothing.
        byte kind = properties.wkd();
        switch (kind) {
        case 0:
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            break;
        case 1:
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            break;
        case 2:
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            break;
        case 3:
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            break;
        case 4:
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            break;
        case 5:
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            break;
        case 6:
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            break;
        }
        // Ranges become a counted child list, so they must come after every attribute of the
        // property element. Count is read again on each loop test, so the list must not change
        // while it is being written.
        if (properties.wjq.Count > 0) {
            int rangeCount = properties.wjq.Count;
            writer.WriteStartElement(CellsColor.b("", key));
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(rangeCount));
            for (int i = 0; i < properties.wjq.Count; i++) {
                ColumnRange columns = (ColumnRange)properties.wjq[i];
                writer.WriteStartElement(CellsColor.b("", key));
                // The cast through short sign-extends before the cast to uint. In the default
                // unchecked context, a value whose low 16 bits are all set, such as 65535 or -1,
                // is written as 4294967295.
                writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru((uint)(short)columns.amps()));
                // Flags and the value count are written before the value children, because
                // attributes cannot follow child elements.
                this.WriteColumnRangeFlags(writer, columns, key);
                if (!columns.ampv()) {
                    writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
                }
                int valueCount = columns.ampb.Count;
                // The count attribute always equals the number of value children written just
                // below it.
                writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(valueCount));
                for (int j = 0; j < valueCount; j++) {
                    writer.WriteStartElement(CellsColor.b("", key));
                    writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj((int)columns.ampb[j]));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Each of the twelve flags that is true adds one attribute, and false ones add nothing. It
    /// uses the caller's key so the names match the caller's element.
    /// </summary>
    private void WriteColumnRangeFlags(XmlTextWriter writer, ColumnRange columns, int key) {
        if (columns.ampg) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (columns.ampf) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (columns.ampk) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (columns.ampd) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (columns.amph) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (columns.ampi) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (columns.ampj) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (columns.ampm) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (columns.ampl) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (columns.ampe) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (columns.ampo) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (columns.ampn) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
    }

    /// <summary>
    /// Starts at 1, adds one for each cell in every collection of argw(), and one for each zpk item
    /// in every chunk of arcb, then subtracts 1. The early returns skip that final decrement: with
    /// no workbook the result is 1, and with no arcb it is 1 plus the cell total. For example,
    /// cells 3 and 2 plus chunk lists of 4 and null give 1 + 5 + 4 - 1 = 9, but 6 if arcb is null.
    /// </summary>
    private int CountFormats() {
        int count = 1;
        WorkbookContext workbook = this.context.zni.ncz;
        if (workbook == null) {
            return count;
        }
        // The loop limit reads the same workbook through the context again, and argw() is called
        // on every pass.
        for (int i = 0; i < this.context.zni.ncz.argw().Count; i++) {
            CellCollection2 cells = workbook.argw().aalk(i);
            for (int j = 0; j < cells.CellCount; j++) {
                count++;
            }
        }
        if (workbook.arcb == null) {
            return count;
        }
        for (int i = 0; i < workbook.arcb.Count; i++) {
            ChunkInfo chunk = workbook.arcb.nda(i);
            if (chunk.zpk != null) {
                for (int j = 0; j < chunk.zpk.Count; j++) {
                    count++;
                }
            }
        }
        count--;
        return count;
    }

    /// <summary>
    /// Writes each group with an identifier attribute, an optional syx attribute and a counted list
    /// of property sets. The fallback identifier from CountFormats is computed only when there is
    /// at least one group, and it is shared by every group whose syw is zero.
    /// </summary>
    private void WriteGroupLists(XmlTextWriter writer) {
        int key = 0;
        CellGroupList groups = this.context.zpk;
        if (groups == null) {
            return;
        }
        if (groups.Count == 0) {
            return;
        }
        int formatCount = this.CountFormats();
        int count = groups.Count;
        writer.WriteStartElement(CellsColor.b("", key));
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(count));
        for (int i = 0; i < count; i++) {
            CellEntry3 group = groups.zth(i);
            writer.WriteStartElement(CellsColor.b("", key));
            // A zero syw is replaced by the value from CountFormats, so the written identifier is
            // never zero unless that count is zero.
            if (group.syw != 0) {
                writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(group.syw));
            } else {
                writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(formatCount));
            }
            // The spr618 value 2 is left out; every other value is written through
            // EnumFormatter.ahna.
            if (group.syx != (spr618)2) {
                writer.WriteAttributeString(CellsColor.b("", key), EnumFormatter.ahna(group.syx));
            }
            int setCount = group.syv.Count;
            writer.WriteStartElement(CellsColor.b("", key));
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(setCount));
            for (int j = 0; j < setCount; j++) {
                CellPropertySet properties = (CellPropertySet)group.syv[j];
                this.WritePropertySet(writer, properties);
            }
            // The first end closes the property-set list and the second closes the group element.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Reads zph without a null check, so the context must always supply it. Each cursor becomes an
    /// element with optional state and index attributes and one nested property element. That
    /// element is built inline in the same way as WritePropertySet, with the differences noted
    /// there.
    /// </summary>
    private void WriteCellGroups(XmlTextWriter writer) {
        int key = 1;
        WorkbookContext2 groups = this.context.zph;
        int count = groups.Count;
        if (count == 0) {
            return;
        }
        writer.WriteStartElement(CellsColor.b("", key));
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(count));
        for (int i = 0; i < groups.Count; i++) {
            ItemCursor cursor = groups.sxd(i);
            writer.WriteStartElement(CellsColor.b("", key));
            // The attribute is written only when state is exactly 0; -1 is the index value that
            // means no attribute.
            if (cursor.state == 0) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
            if (cursor.index != -1) {
                writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(cursor.index));
            }
            CellPropertySet properties = cursor.items;
            writer.WriteStartElement(CellsColor.b("", key));
            if (!properties.wke()) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            } else {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(properties.wjm));
            if (properties.wjx() == 2) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            } else if (properties.wjx() == 4) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            } else if (properties.wjx() == 1) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            } else if (properties.wjx() == 8) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
            if (properties.wjv) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
            if (!properties.wjw()) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
            if (properties.wjn != 255) {
                if (properties.wjn != 254) {
                    writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(properties.wjn));
                } else {
                    writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
                }
            }
            if (properties.wkb()) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
            if (properties.wka()) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
            if (properties.wjy()) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
            if (properties.wjz()) {
                CellRange5 range = default(CellRange5);
                range.afra = properties.wjr;
                range.lastColumn = properties.wjs;
                range.afrc = properties.wjt;
                range.afrd = properties.wju;
                writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adrv(range));
            }
            byte kind = properties.wkd();
            // Only values 3 to 6 write an attribute here; 0, 1 and 2 write nothing, unlike
            // WritePropertySet.
            switch (kind) {
            case 3:
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
                break;
            case 4:
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
                break;
            case 5:
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
                break;
            case 6:
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
                break;
            }
            if (properties.wjq.Count > 0) {
                int rangeCount = properties.wjq.Count;
                writer.WriteStartElement(CellsColor.b("", key));
                writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(rangeCount));
                for (int j = 0; j < properties.wjq.Count; j++) {
                    ColumnRange columns = (ColumnRange)properties.wjq[j];
                    writer.WriteStartElement(CellsColor.b("", key));
                    writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru((uint)(short)columns.amps()));
                    this.WriteColumnRangeFlags(writer, columns, key);
                    int valueCount = columns.ampb.Count;
                    writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(valueCount));
                    for (int k = 0; k < valueCount; k++) {
                        writer.WriteStartElement(CellsColor.b("", key));
                        // A stored 32767 is written as 1048832, and every other value is written
                        // unchanged.
                        if ((int)columns.ampb[k] != 32767) {
                            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj((int)columns.ampb[k]));
                        } else {
                            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(1048832));
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            // Closes the inline property element and then the cursor element.
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// This section has no early return, so every document contains it. The five flag attributes
    /// are always present, each with one of two values chosen by a boolean on the context.
    /// </summary>
    private void WriteFlags(XmlTextWriter writer) {
        int key = 6;
        writer.WriteStartElement(CellsColor.b("", key));
        // zqc() is called up to three times, so it must return the same value each time; null and
        // empty both suppress the attribute.
        if (this.context.zqc() != null && this.context.zqc().Length != 0) {
            writer.WriteAttributeString(CellsColor.b("", key), this.context.zqc());
        }
        writer.WriteAttributeString(CellsColor.b("", key), this.context.zrw() ? CellsColor.b("", key) : CellsColor.b("", key));
        writer.WriteAttributeString(CellsColor.b("", key), this.context.zrf() ? CellsColor.b("", key) : CellsColor.b("", key));
        writer.WriteAttributeString(CellsColor.b("", key), this.context.zsf() ? CellsColor.b("", key) : CellsColor.b("", key));
        writer.WriteAttributeString(CellsColor.b("", key), this.context.ztc() ? CellsColor.b("", key) : CellsColor.b("", key));
        writer.WriteAttributeString(CellsColor.b("", key), this.context.zst() ? CellsColor.b("", key) : CellsColor.b("", key));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns the number of children WriteEntryCells announces: the cell count plus either one
    /// fixed trailing element or one element per set bit. The entry must have a non-null akdu,
    /// which WriteEntryCells checks before calling. When akfm() is true only one extra is added,
    /// and the bit flags are ignored.
    /// </summary>
    private int CountEntries(SheetEntry entry) {
        int count = entry.akdu.ahng();
        if (entry.akfm()) {
            count++;
            return count;
        }
        if (entry.akeo((FillKind2)0)) {
            return count;
        }
        ushort flags = entry.akds.akcx;
        // Only bits 1 to 13 count. For example, akcx = 6 sets bits 1 and 2 and adds 2, while
        // 0x8001 adds nothing because bits 0 and 15 are outside the range.
        for (int bit = 1; bit < 14; bit++) {
            if ((flags >> bit & 1) != 0) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Tests twelve specific FillKind2 values through akeo in a fixed order, and each true result
    /// adds one attribute under key 12. It is the last step of WriteEntryAttributes.
    /// </summary>
    private void WriteFillFlags(XmlTextWriter writer, SheetEntry entry) {
        int key = 12;
        if (entry.akeo((FillKind2)0)) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (entry.akeo((FillKind2)2)) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (entry.akeo((FillKind2)4)) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (entry.akeo((FillKind2)128)) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (entry.akeo((FillKind2)256)) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (entry.akeo((FillKind2)512)) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (entry.akeo((FillKind2)1024)) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (entry.akeo((FillKind2)2048)) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (entry.akeo((FillKind2)8)) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (entry.akeo((FillKind2)16)) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (entry.akeo((FillKind2)32)) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (entry.akeo((FillKind2)64)) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
    }

    /// <summary>
    /// True for SlotState 12, 13, 14, 15, 16 or 18, but not 17. zrk() is called again for each
    /// comparison, so it should be side-effect free.
    /// </summary>
    private bool IsSpecialState() {
        return this.context.zrk() == (SlotState)12
            || this.context.zrk() == (SlotState)13
            || this.context.zrk() == (SlotState)14
            || this.context.zrk() == (SlotState)15
            || this.context.zrk() == (SlotState)16
            || this.context.zrk() == (SlotState)18;
    }

    /// <summary>
    /// Writes only attributes, so WriteCellStyles must call it before WriteEntryCells adds
    /// children. index is the entry's position in the style collection. Position 0 takes one
    /// attribute from the sheet state, while other positions take it from the entry's own akgl
    /// flag.
    /// </summary>
    private void WriteEntryAttributes(XmlTextWriter writer, SheetEntry entry, int index) {
        int key = 16;
        if ((int)entry.akec != 0) {
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(entry.akec));
        }
        if (entry.akez()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        // When akgn is true, up to two attributes depend on akgq and akgm. When it is false, a
        // fixed attribute is also always written between those two.
        if (entry.akgn()) {
            if (!entry.akgq()) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
            if (!entry.akgm()) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
        } else {
            if (!entry.akgq()) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            if (!entry.akgm()) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
        }
        if (entry.akee) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (!entry.akgb()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        // akfq gates both this attribute and the rotation written below, so an entry without akfq
        // gets neither.
        if (entry.akfq()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            if (!entry.akff()) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
        }
        if (index != 0) {
            if (entry.akgl()) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
        } else {
            if (this.IsSpecialState()) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
        }
        if (entry.akfy()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (entry.akfq()) {
            short rotation = (short)entry.akgf();
            // A rotation of 10 is left out; the value is cast to short before formatting.
            if (rotation != 10) {
                writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(rotation));
            }
        }
        if (entry.aked) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        // The attribute is always present when akgc is true; akfk only picks which of two values
        // it holds.
        if (entry.akgc()) {
            string value = entry.akfk() ? CellsColor.b("", key) : CellsColor.b("", key);
            writer.WriteAttributeString(CellsColor.b("", key), value);
        }
        // Zero is written, and only negative results are skipped.
        if (entry.akgg() >= 0) {
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(entry.akgg()));
        }
        if (entry.akdt.axww > 0) {
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(entry.akdt.axww));
        }
        if (entry.akfj() != null) {
            writer.WriteAttributeString(CellsColor.b("", key), entry.akfj());
        }
        if (entry.akfz()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (!entry.akfr()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (!entry.akfn()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (!entry.akfs()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (!entry.akfu()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (!entry.akfp()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (entry.akef) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        this.WriteFillFlags(writer, entry);
    }

    /// <summary>
    /// Wraps the shared property-set writer in one more element under key 3. WriteCellStyles calls
    /// it only when akgc() is true and akge() is at least 0.
    /// </summary>
    private void WriteEntryProperties(XmlTextWriter writer, SheetEntry entry) {
        int key = 3;
        writer.WriteStartElement(CellsColor.b("", key));
        this.WritePropertySet(writer, entry.akdv);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes cell children followed by either one fixed element or one element per set fill bit.
    /// With 3 cells and bits 1 and 2 set, total is 5, the cap gives a limit of 3, and two fill
    /// elements follow. With akfm true and 3 cells, total is 4 and the limit is 3.
    /// </summary>
    private void WriteEntryCells(XmlTextWriter writer, SheetEntry entry) {
        int key = 6;
        Worksheet4 sheet = entry.akdu;
        if (sheet == null) {
            return;
        }
        if (sheet.ahng() == 0) {
            return;
        }
        writer.WriteStartElement(CellsColor.b("", key));
        int total = this.CountEntries(entry);
        int limit = 0;
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(total));
        if (!entry.akfm()) {
            limit = total;
        } else {
            // CountEntries added one for the trailing fixed element, so that one is taken back out
            // of the cell loop limit.
            limit = total - 1;
        }
        // The cap keeps the loop within the cells that exist, because the fill bits raise total
        // above the cell count.
        limit = Math.Min(limit, sheet.ahng());
        for (int i = 0; i < limit; i++) {
            CellEntry5 cell = sheet.ahnf(i);
            // Cells with ItemIndex -1 are skipped but remain included in the total written above.
            if (cell.ItemIndex == -1) {
                continue;
            }
            writer.WriteStartElement(CellsColor.b("", key));
            // Null and empty arnf values both omit the attribute.
            if (cell.arnf != null && cell.arnf.Length > 0) {
                writer.WriteAttributeString(CellsColor.b("", key), cell.arnf);
            }
            if (cell.IsLocked) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
            if (cell.IsHidden) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
            if (cell.IsWrapped) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
            if (cell.IsShrunk) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
            if (cell.arnk) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
            if (cell.arni) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(cell.ItemIndex));
            if (cell.isMergedCell) {
                writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
            }
            writer.WriteEndElement();
        }
        // akfm wins over the bit flags, and akeo(0) suppresses the bit elements. This mirrors the
        // branches of CountEntries.
        if (entry.akfm()) {
            this.WriteSingleAttributeElement(writer, CellsColor.b("", key), CellsColor.b("", key));
        } else if (!entry.akeo((FillKind2)0)) {
            ushort flags = entry.akds.akcx;
            for (int bit = 1; bit < 14; bit++) {
                if ((flags >> bit & 1) == 0) {
                    continue;
                }
                // Each set bit becomes its FillKind2 value, for example bit 3 gives 8, formatted
                // by adru as the attribute value.
                FillKind2 fill = (FillKind2)(1 << bit);
                string fillName = ValueConverter4.adru(fill);
                this.WriteSingleAttributeElement(writer, CellsColor.b("", key), fillName);
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Each style entry is written as attributes, then cells, then optional properties and
    /// protection. Passing the loop index lets WriteEntryAttributes treat the first entry
    /// differently.
    /// </summary>
    private void WriteCellStyles(XmlTextWriter writer) {
        int key = 17;
        CellCollection styles = this.context.zqn();
        int count = styles.akdl();
        if (count == 0) {
            return;
        }
        writer.WriteStartElement(CellsColor.b("", key));
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(count));
        for (int i = 0; i < count; i++) {
            SheetEntry entry = styles.akdm(i);
            writer.WriteStartElement(CellsColor.b("", key));
            this.WriteEntryAttributes(writer, entry, i);
            this.WriteEntryCells(writer, entry);
            // Both conditions are needed, so a negative akge suppresses the properties even when
            // akgc is true.
            if (entry.akgc() && entry.akge() >= 0) {
                this.WriteEntryProperties(writer, entry);
            }
            if (entry.akfv()) {
                this.WriteEntryProtection(writer, entry);
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Skipped unless at least one of zop, zsd(), zov or zow is set. Otherwise three nested
    /// elements are written, with zox and adrs on the middle one and the set values on the
    /// innermost.
    /// </summary>
    private void WriteProtection(XmlTextWriter writer) {
        int key = 6;
        if (!this.context.zop && !this.context.zsd() && this.context.zov == null && this.context.zow == null) {
            return;
        }
        writer.WriteStartElement(CellsColor.b("", key));
        writer.WriteStartElement(CellsColor.b("", key));
        // zox is written without a null check, so it must be set whenever this section is reached.
        writer.WriteAttributeString(CellsColor.b("", key), this.context.zox);
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adrs);
        writer.WriteStartElement(CellsColor.b("", key));
        if (this.context.zop) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (this.context.zsd()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (this.context.zov != null) {
            writer.WriteAttributeString(CellsColor.b("", key), this.context.zov);
        }
        if (this.context.zow != null) {
            writer.WriteAttributeString(CellsColor.b("", key), this.context.zow);
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the same three-level shape as WriteProtection, using the entry's akei string. The
    /// akeg flag takes precedence, and only when it is false is a nonzero owner written through
    /// adru.
    /// </summary>
    private void WriteEntryProtection(XmlTextWriter writer, SheetEntry entry) {
        int key = 3;
        writer.WriteStartElement(CellsColor.b("", key));
        writer.WriteStartElement(CellsColor.b("", key));
        writer.WriteAttributeString(CellsColor.b("", key), entry.akei);
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adrs);
        if (entry.akeg) {
            writer.WriteStartElement(CellsColor.b("", key));
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        } else if ((int)entry.akdy.owner != 0) {
            writer.WriteStartElement(CellsColor.b("", key));
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(entry.akdy.owner));
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Creates one element under key 1 with a single caller-chosen attribute; the value goes
    /// through WriteAttributeString and is escaped.
    /// </summary>
    private void WriteSingleAttributeElement(XmlTextWriter writer, string name, string value) {
        int key = 1;
        writer.WriteStartElement(CellsColor.b("", key));
        writer.WriteAttributeString(name, value);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one element holding the formatted zqu() value, three offsets clamped at zero, and the
    /// format count when formats exist.
    /// </summary>
    private void WriteViewSettings(XmlTextWriter writer) {
        int key = 19;
        writer.WriteStartElement(CellsColor.b("", key));
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adrv(this.context.zqu()));
        // The row and column offsets are both measured from znr. For example, znv = 10 and znr = 4
        // give 6, while znv = 3 gives 0 instead of -1.
        int rowOffset = this.context.znv - this.context.znr > 0 ? this.context.znv - this.context.znr : 0;
        int columnOffset = this.context.znw - this.context.znr > 0 ? this.context.znw - this.context.znr : 0;
        int depth = this.context.znx - this.context.znt > 0 ? this.context.znx - this.context.znt : 0;
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(rowOffset));
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(columnOffset));
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(depth));
        // Uses the same collection as WriteFormats, so this count matches that section's count
        // attribute.
        if (this.context.zqk().akdl() > 0) {
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(this.context.zqk().akdl()));
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Adds attributes to the root start tag, so it must run from WriteSheetAttributes before any
    /// child element. It looks at the selected entry only when znj.aoki holds more than one item.
    /// Otherwise the flag is written and no index is written.
    /// </summary>
    private void WriteActiveIndex(XmlTextWriter writer) {
        int key = 16;
        bool writeFlag = true;
        int index = -1;
        if (this.context.znj.aoki.akdl() > 1) {
            SheetEntry entry = this.context.zqm();
            if (entry != null) {
                index = entry.akfg();
                CellOptionFlags option = entry.akec;
                // The switch matches exact values, so other CellOptionFlags values, including
                // combined ones, leave the index and flag unchanged.
                switch (option) {
                case (CellOptionFlags)1:
                    // With 5 row entries, index 4 is the last and is dropped, while index 2 is
                    // written.
                    if (index == this.context.zqj().akdl() - 1) {
                        index = -1;
                    }
                    break;
                case (CellOptionFlags)2:
                    // Option 2 always suppresses the flag and compares the index against the
                    // column count instead of the row count.
                    writeFlag = false;
                    if (index == this.context.zqi().akdl() - 1) {
                        index = -1;
                    }
                    break;
                }
            }
        }
        if (writeFlag) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (index != -1) {
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(index));
        }
    }

    /// <summary>
    /// Writes only root attributes, which is why WriteWorksheet calls it before every child
    /// section. zsq() and relativePath come first, then the active index, then state and flag
    /// attributes, most of which are optional.
    /// </summary>
    private void WriteSheetAttributes(XmlTextWriter writer) {
        int key = 4;
        writer.WriteAttributeString(CellsColor.b("", key), this.context.zsq());
        writer.WriteAttributeString(CellsColor.b("", key), this.relativePath);
        this.WriteActiveIndex(writer);
        string value = CellsColor.b("", key);
        // State 1 is the default. Any other state is also written numerically and switches the
        // value used by the five attributes below.
        if (this.context.zrk() != (SlotState)1) {
            int stateValue = ValueConverter4.adru(this.context.zrk());
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(stateValue));
            value = CellsColor.b("", key);
        }
        writer.WriteAttributeString(CellsColor.b("", key), value);
        writer.WriteAttributeString(CellsColor.b("", key), value);
        writer.WriteAttributeString(CellsColor.b("", key), value);
        writer.WriteAttributeString(CellsColor.b("", key), value);
        writer.WriteAttributeString(CellsColor.b("", key), value);
        writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        writer.WriteAttributeString(CellsColor.b("", key), this.context.znj.aokn);
        if (this.context.zrg() != "") {
            writer.WriteAttributeString(CellsColor.b("", key), this.context.zrg());
        }
        // The test reads znn and swr, but the value written comes from zry().
        if (this.context.znn != null && this.context.znn.swr != null) {
            writer.WriteAttributeString(CellsColor.b("", key), this.context.zry());
        }
        if (this.context.zre()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (this.context.zrc() != "") {
            writer.WriteAttributeString(CellsColor.b("", key), this.context.zrc());
        }
        if (!this.context.zrb()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        } else {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (!this.context.zsc()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (!this.context.zoj) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (!this.context.zok) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (!this.context.zrr()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (!this.context.zrp()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (!this.context.zrm()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        } else {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (this.context.zri()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (this.context.zsv() > 0) {
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(this.context.zsv()));
        }
        if (this.context.zsu() == (PatternKind2)1) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (this.context.zrx()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (!this.context.zqw()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (!this.context.zra()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (!this.context.zrt()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (!this.context.zrv()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (!this.context.zrs()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (this.context.ztb()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (this.context.zta()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (this.context.zob) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (this.context.zoc) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (this.context.zrn()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        // zof and zod each gate a separate value, zog and zoe, and -1 in zoh means no attribute.
        if (this.context.zof) {
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(this.context.zog));
        }
        if (this.context.zod) {
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(this.context.zoe));
        }
        if (this.context.zoh != -1) {
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(this.context.zoh));
        }
        if (this.context.zoa) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (this.context.zsm() != null) {
            writer.WriteAttributeString(CellsColor.b("", key), this.context.zsm());
        }
        if (this.context.zsr() != null) {
            writer.WriteAttributeString(CellsColor.b("", key), this.context.zsr());
        }
        if (this.context.zro() != null) {
            writer.WriteAttributeString(CellsColor.b("", key), this.context.zro());
        }
        if (!this.context.zsb()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (!this.context.zse()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (!this.context.zsg()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        } else {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (this.context.zsi()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (this.context.zsk()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (this.context.zsl()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        if (this.context.zrd()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        // zsd() also triggers the WriteProtection section, so a sheet with this flag always gets
        // that block too.
        if (this.context.zsd()) {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
    }
}
