/*
 * Serializes parts of the sheet model held in aizg into XML through an XmlTextWriter, taking every
 * element name, attribute name and several fixed values from CellsColor.b with a key chosen per
 * method. WriteRows emits up to two list elements, WriteCell a single element carrying a cell
 * reference, WriteProperties a nested element whose attributes mostly appear only when a value
 * differs from its default, and WriteItems an optional list of ranges. Each method opens and
 * closes its own elements, so the caller only decides their order in the enclosing document.
 */
using System.Collections;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

internal partial class SheetXmlWriter3
{
    private void WriteRows(XmlTextWriter writer)
    {
        // The same key serves every name lookup in this method, and each list block is skipped
        // entirely when its source is null or empty, so no empty wrapper element is written.
        int key = 9;
        if (this.aizg.arfc() != null && this.aizg.arfc().Count > 0)
        {
            writer.WriteStartElement(CellsColor.b("", key));
            // The count is taken before the loop and written twice, so it includes any null
            // entries that the loop then skips, and the attribute can exceed the number of
            // children actually written.
            int count = this.aizg.arfc().Count;
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(count));
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(count));
            for (int i = 0; i < count; i++)
            {
                ValueRange range = this.aizg.arfc().aokx(i);
                if (range != null)
                {
                    writer.WriteStartElement(CellsColor.b("", key));
                    writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(range.lau()));
                    // A zero value leaves this attribute out altogether rather than writing it as
                    // "0".
                    if (range.las() != 0)
                        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(range.las()));
                    writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(range.lat()));
                    writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
        // The second list mirrors the first, reading ColumnInfo2 entries through zuc instead of
        // aokx.
        if (this.aizg.arfe() != null && this.aizg.arfe().Count > 0)
        {
            writer.WriteStartElement(CellsColor.b("", key));
            int count = this.aizg.arfe().Count;
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(count));
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(count));
            for (int i = 0; i < count; i++)
            {
                ColumnInfo2 columnInfo = this.aizg.arfe().zuc(i);
                if (columnInfo != null)
                {
                    writer.WriteStartElement(CellsColor.b("", key));
                    writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(columnInfo.gjx()));
                    if (columnInfo.gjv() != 0)
                        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(columnInfo.gjv()));
                    writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(columnInfo.gjw()));
                    writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
    }

    private void WriteCell(XmlTextWriter writer)
    {
        int key = 1;
        writer.WriteStartElement(CellsColor.b("", key));
        // The reference is only built when both xlf(0) and xlc(0) are non-negative; otherwise a
        // fixed value from the string table is written in its place.
        if (this.aizg.ardu().xlf((short)0) >= 0 && this.aizg.ardu().xlc(0) >= 0)
        {
            // string.Concat on an object array calls ToString on each part, so the integers become
            // decimal text, and the row parts are shifted to one-based, for example xlw()
            // returning 4 yields 5.
            string text = string.Concat(new object[]
            {
                DateConverter.anff(this.aizg.ardu().xld()),
                this.aizg.ardu().xlw() + 1,
                CellsColor.b("", key),
                DateConverter.anff(this.aizg.ardu().xlf((short)0)),
                this.aizg.ardu().xlc(0) + 1
            });
            writer.WriteAttributeString(CellsColor.b("", key), text);
        }
        else
        {
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        }
        writer.WriteEndElement();
    }

    private void WriteProperties(XmlTextWriter writer)
    {
        int key = 19;
        // Two nested elements are opened here and closed together at the end; all attributes of
        // the inner one must come before its first child, because XmlTextWriter rejects an
        // attribute once child content has been written.
        writer.WriteStartElement(CellsColor.b("", key));
        writer.WriteStartElement(CellsColor.b("", key));
        if (this.context.ahgx().fgv())
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        if (this.aizg.aree())
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        if (!this.aizg.areg())
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        if (!this.aizg.arei())
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        if (!this.aizg.aren())
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        if (this.aizg.areo())
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        if (this.aizg.areq())
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        if (!this.aizg.arep())
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        // level is read once and tested twice, and both of its attributes are written only when it
        // is below 64.
        int level = this.aizg.argr();
        if (level < 64)
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        string modeText = ValueConverter4.adru(this.aizg.argl());
        if (modeText != null)
            writer.WriteAttributeString(CellsColor.b("", key), modeText);
        // This attribute needs argl() to be Manual and argn() to be false, regardless of whether
        // modeText was written.
        if (this.aizg.argl() == Mode.Manual && !this.aizg.argn())
            writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        // Each of these values is written only when it differs from its default (100, 100, 60 and
        // 100 in turn), so argj() must return at least three elements.
        if (this.aizg.argk() != 100)
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(this.aizg.argk()));
        if (this.aizg.argj()[0] != 100)
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(this.aizg.argj()[0]));
        if (this.aizg.argj()[1] != 60)
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(this.aizg.argj()[1]));
        if (this.aizg.argj()[2] != 100)
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(this.aizg.argj()[2]));
        if (level < 64)
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(level));
        writer.WriteAttributeString(CellsColor.b("", key), CellsColor.b("", key));
        // This follows the same pattern as WriteCell, with argi() giving the text part and argh()
        // shifted to one-based, so argh() of 0 yields 1.
        string reference = DateConverter.anff(this.aizg.argi()) + ValueConverter4.adtj(this.aizg.argh() + 1);
        writer.WriteAttributeString(CellsColor.b("", key), reference);
        CellFormat8 format = CellFormat8.aavb(this.aizg);
        // The extension child is optional; its zero or null members are skipped, while asmk is
        // always written.
        if (format.aauz != null)
        {
            ExtensionData extension = format.aauz;
            writer.WriteStartElement(CellsColor.b("", key));
            if (extension.asml != 0d)
                writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(extension.asml));
            if (extension.asmm != 0d)
                writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adru(extension.asmm));
            if (extension.asmn != null)
                writer.WriteAttributeString(CellsColor.b("", key), extension.asmn);
            if (extension.asmo != null)
                writer.WriteAttributeString(CellsColor.b("", key), extension.asmo);
            writer.WriteAttributeString(CellsColor.b("", key), extension.asmk);
            writer.WriteEndElement();
        }
        ArrayList entries = format.aava;
        // Every entry in aava must be a FillEntry, or the cast throws InvalidCastException, and an
        // empty list writes no children.
        for (int i = 0; i < entries.Count; i++)
        {
            FillEntry entry = (FillEntry)entries[i];
            writer.WriteStartElement(CellsColor.b("", key));
            if (entry.ColorName != null)
                writer.WriteAttributeString(CellsColor.b("", key), entry.ColorName);
            if (entry.ColorValue != null)
                writer.WriteAttributeString(CellsColor.b("", key), entry.ColorValue);
            if (entry.ColorIndex != 0)
                writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(entry.ColorIndex));
            // An empty ColorTag is treated like null and left out.
            if (entry.ColorTag != null && entry.ColorTag.Length > 0)
                writer.WriteAttributeString(CellsColor.b("", key), entry.ColorTag);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteItems(XmlTextWriter writer)
    {
        int key = 18;
        // An empty list writes nothing, not even the wrapper element.
        if (this.aizg.ardu().xlt().Count == 0)
            return;
        writer.WriteStartElement(CellsColor.b("", key));
        ItemList2 items = this.aizg.ardu().xlt();
        // The loop writes one child for every index, so unlike WriteRows the count attribute
        // matches the number of children.
        writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adtj(items.Count));
        for (int i = 0; i < items.Count; i++)
        {
            CellRange5 range = items.afey(i);
            writer.WriteStartElement(CellsColor.b("", key));
            writer.WriteAttributeString(CellsColor.b("", key), ValueConverter4.adrv(range));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }
}
