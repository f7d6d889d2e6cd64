/*
 * Holds the formatting settings of one section in an id-keyed property collection reached through
 * DocumentProperties.Store(), with a getter and setter pair for most settings. Most getters read a
 * typed value under a fixed numeric id and pass a default for when no entry exists. Setters hand
 * their value to the collection's __n5feceb66ffc86f38d952786c call under the same id, some only
 * after a range or sentinel check. Border and shading records travel as 4- or 8-byte payloads
 * converted to and from BorderRecord, and three page-border settings share one short under id
 * 21039 as bit fields. DetachProperties gives the whole properties object to a caller, and
 * CollectProperties builds a filtered collection.
 */
using System;
using WelriTec;

[CLSCompliant(false)]
internal class BinarySectionFormat
{
    /// <summary>
    /// Every property read and write goes through this object via CurrentProperties.
    /// DetachProperties replaces it, and later accessors then work on the replacement.
    /// </summary>
    private DocumentProperties documentProperties;

    /// <summary>
    /// Plain flag kept outside the property collection. None of the setters in this class change
    /// it, so it changes only through SetHasChanges.
    /// </summary>
    private bool hasChanges;

    /// <summary>
    /// Built in each constructor over the collection that is current at that moment.
    /// </summary>
    private PropertyAccessor accessor;

    /// <summary>
    /// Kept in a field rather than in the property collection, so DetachProperties and
    /// CollectProperties do not carry it.
    /// </summary>
    private ushort defaultTabStop = 720;

    /// <summary>
    /// Read by DetachProperties to decide whether the fresh properties object gets clones of the
    /// detached entries. It is true unless SetVisible(false) is called.
    /// </summary>
    private bool visible = true;

    internal BinarySectionFormat()
    {
        // documentProperties must be assigned before the accessor line, because CurrentProperties
        // dereferences it to reach the store.
        documentProperties = new DocumentProperties();
        accessor = new PropertyAccessor(CurrentProperties());
    }

    internal BinarySectionFormat(DocumentProperties grpprl)
    {
        // Keeps the caller's object itself, so later setters write into that same instance. The
        // accessor is then built over it and qaa is called, which the parameterless constructor
        // does not do.
        documentProperties = grpprl;
        accessor = new PropertyAccessor(CurrentProperties());
        accessor.qaa();
    }

    internal bool Visible()
    {
        return visible;
    }

    internal void SetVisible(bool enabled)
    {
        visible = enabled;
    }

    internal ushort DefaultTabStop()
    {
        return defaultTabStop;
    }

    internal void SetDefaultTabStop(ushort value)
    {
        defaultTabStop = value;
    }

    internal PropertyCollection CurrentProperties()
    {
        // Every getter and setter calls this afresh instead of caching the collection, so after
        // DetachProperties swaps documentProperties the new store is the one used.
        return documentProperties.Store();
    }

    internal short TopMargin()
    {
        // -1 is returned when no entry exists; SetTopMargin never stores -1.
        return CurrentProperties().GetShortOrDefault(45079, -1);
    }

    internal void SetTopMargin(short value)
    {
        // A -1 argument is not stored as such. It is replaced by 720, so passing the absent marker
        // writes that value instead of leaving the entry alone.
        if (value != -1)
        {
            CurrentProperties().__n5feceb66ffc86f38d952786c(45079, value);
            return;
        }
        CurrentProperties().__n5feceb66ffc86f38d952786c(45079, (short)720);
    }

    internal short BottomMargin()
    {
        return CurrentProperties().GetShortOrDefault(45080, -1);
    }

    /// <summary>
    /// Same -1 handling as SetTopMargin, under id 45080.
    /// </summary>
    internal void SetBottomMargin(short value)
    {
        if (value != -1)
        {
            CurrentProperties().__n5feceb66ffc86f38d952786c(45080, value);
            return;
        }
        CurrentProperties().__n5feceb66ffc86f38d952786c(45080, (short)720);
    }

    internal bool TitlePage()
    {
        return CurrentProperties().GetBoolOrDefault(12298, false);
    }

    internal void SetTitlePage(bool value)
    {
        // Only true is written. With false nothing is stored, and any existing entry keeps its
        // value.
        if (value)
        {
            CurrentProperties().__n5feceb66ffc86f38d952786c(12298, value);
        }
    }

    internal byte ColumnBreakType()
    {
        // An absent entry reads as 2, not 0.
        return CurrentProperties().GetByteOrDefault(12297, 2);
    }

    internal void SetColumnBreakType(byte value)
    {
        CurrentProperties().__n5feceb66ffc86f38d952786c(12297, value);
    }

    internal PropertyAccessor Accessor()
    {
        // Returns the accessor built in the constructor. It is not rebuilt when DetachProperties
        // replaces documentProperties.
        return accessor;
    }

    internal short LeftMargin()
    {
        return CurrentProperties().GetShortOrDefault(36900, -1);
    }

    internal void SetLeftMargin(short value)
    {
        // Unlike SetTopMargin, a -1 argument here is dropped without any write, leaving an earlier
        // value in place. The right margin, gutter width and header distance setters follow the
        // same rule.
        if (value != -1)
        {
            CurrentProperties().__n5feceb66ffc86f38d952786c(36900, value);
        }
    }

    internal short RightMargin()
    {
        return CurrentProperties().GetShortOrDefault(36899, -1);
    }

    internal void SetRightMargin(short value)
    {
        if (value != -1)
        {
            CurrentProperties().__n5feceb66ffc86f38d952786c(36899, value);
        }
    }

    internal short GutterWidth()
    {
        return CurrentProperties().GetShortOrDefault(45089, -1);
    }

    internal void SetGutterWidth(short value)
    {
        if (value != -1)
        {
            CurrentProperties().__n5feceb66ffc86f38d952786c(45089, value);
        }
    }

    internal short HeaderDistance()
    {
        return CurrentProperties().GetShortOrDefault(45090, -1);
    }

    internal void SetHeaderDistance(short value)
    {
        if (value != -1)
        {
            CurrentProperties().__n5feceb66ffc86f38d952786c(45090, value);
        }
    }

    internal byte PageNumberStyle()
    {
        return CurrentProperties().GetByteOrDefault(12317, 0);
    }

    internal void SetPageNumberStyle(byte value)
    {
        CurrentProperties().__n5feceb66ffc86f38d952786c(12317, value);
    }

    internal ushort ColumnCount()
    {
        return CurrentProperties().GetUShortOrDefault(45088, 0);
    }

    internal void SetColumnCount(ushort value)
    {
        // Zero is ignored, so an absent column count reads as 0 but 0 is never stored through this
        // method. SetColumnSpacing uses the same guard.
        if (value > 0)
        {
            CurrentProperties().__n5feceb66ffc86f38d952786c(45088, value);
        }
    }

    internal ushort ColumnSpacing()
    {
        return CurrentProperties().GetUShortOrDefault(45087, 0);
    }

    internal void SetColumnSpacing(ushort value)
    {
        if (value > 0)
        {
            CurrentProperties().__n5feceb66ffc86f38d952786c(45087, value);
        }
    }

    internal byte LineNumberingMode()
    {
        return CurrentProperties().GetByteOrDefault(12314, 0);
    }

    internal void SetLineNumberingMode(byte value)
    {
        CurrentProperties().__n5feceb66ffc86f38d952786c(12314, value);
    }

    internal int LineNumberingStep()
    {
        return CurrentProperties().GetByteOrDefault(20531, 0);
    }

    internal void SetLineNumberingStep(int value)
    {
        // Negative values are dropped; zero and above are passed on.
        if (value >= 0)
        {
            CurrentProperties().__n5feceb66ffc86f38d952786c(20531, value);
        }
    }

    internal short FooterDistance()
    {
        return CurrentProperties().GetShortOrDefault(45093, 0);
    }

    internal void SetFooterDistance(short value)
    {
        CurrentProperties().__n5feceb66ffc86f38d952786c(45093, value);
    }

    internal bool HasChanges()
    {
        return hasChanges;
    }

    internal void SetHasChanges(bool value)
    {
        hasChanges = value;
    }

    internal bool RightToLeft()
    {
        return CurrentProperties().GetBoolOrDefault(12840, false);
    }

    internal void SetRightToLeft(bool value)
    {
        CurrentProperties().__n5feceb66ffc86f38d952786c(12840, value);
    }

    internal byte VerticalAlignment()
    {
        return CurrentProperties().GetByteOrDefault(12302, 0);
    }

    internal void SetVerticalAlignment(byte value)
    {
        CurrentProperties().__n5feceb66ffc86f38d952786c(12302, value);
    }

    internal ushort LineNumberingDistance()
    {
        return CurrentProperties().GetUShortOrDefault(20508, 0);
    }

    internal void SetLineNumberingDistance(ushort value)
    {
        CurrentProperties().__n5feceb66ffc86f38d952786c(20508, value);
    }

    internal bool SuppressEndnotes()
    {
        return CurrentProperties().GetBoolOrDefault(12305, false);
    }

    internal void SetSuppressEndnotes(bool value)
    {
        CurrentProperties().__n5feceb66ffc86f38d952786c(12305, value);
    }

    internal ushort PageNumberStart()
    {
        return CurrentProperties().GetUShortOrDefault(36913, 0);
    }

    internal void SetPageNumberStart(ushort value)
    {
        CurrentProperties().__n5feceb66ffc86f38d952786c(36913, value);
    }

    internal ushort LineNumberingStart()
    {
        return CurrentProperties().GetUShortOrDefault(20530, 0);
    }

    internal void SetLineNumberingStart(ushort value)
    {
        // Only 1, 2 or 3 are stored. 0 and values from 4 up are dropped without any write.
        if (value > 0 && value < 4)
        {
            CurrentProperties().__n5feceb66ffc86f38d952786c(20530, value);
        }
    }

    internal bool SuppressFootnotes()
    {
        return CurrentProperties().GetBoolOrDefault(12313, false);
    }

    internal void SetSuppressFootnotes(bool value)
    {
        // As in SetTitlePage, only true is written.
        if (value)
        {
            CurrentProperties().__n5feceb66ffc86f38d952786c(12313, value);
        }
    }

    internal bool FormProtected()
    {
        return CurrentProperties().GetBoolOrDefault(12294, false);
    }

    internal void SetFormProtected(bool value)
    {
        if (value)
        {
            CurrentProperties().__n5feceb66ffc86f38d952786c(12294, false);
            return;
        }
        CurrentProperties().__n5feceb66ffc86f38d952786c(12294, true);
    }

    internal LineNumberingRestartMode LineNumberingRestart()
    {
        // The stored byte is cast straight to the enum, with no check that it names a defined
        // member.
        return (LineNumberingRestartMode)CurrentProperties().GetByteOrDefault(12307, 0);
    }

    internal void SetLineNumberingRestart(LineNumberingRestartMode value)
    {
        CurrentProperties().__n5feceb66ffc86f38d952786c(12307, (byte)value);
    }

    internal ushort VerticalPosition()
    {
        return CurrentProperties().GetUShortOrDefault(20501, 0);
    }

    internal void SetVerticalPosition(ushort value)
    {
        CurrentProperties().__n5feceb66ffc86f38d952786c(20501, value);
    }

    internal short SectionCount()
    {
        // The entry under 20507 holds the count minus one. No entry reads as 0 + 1 = 1, and
        // SetSectionCount(3) stores 2, which reads back as 3.
        return (short)(CurrentProperties().GetShortOrDefault(20507, 0) + 1);
    }

    internal void SetSectionCount(short value)
    {
        short a = (short)(value - 1);
        CurrentProperties().__n5feceb66ffc86f38d952786c(20507, a);
    }

    internal short ParagraphSpacing()
    {
        return CurrentProperties().GetShortOrDefault(36886, 0);
    }

    internal void SetParagraphSpacing(short value)
    {
        CurrentProperties().__n5feceb66ffc86f38d952786c(36886, value);
    }

    /// <summary>
    /// With no stored record, a default BorderRecord is returned, so callers never get null.
    /// </summary>
    internal BorderRecord TopBorder()
    {
        byte[] grpprl = CurrentProperties().GetBytes(28716);
        if (grpprl != null)
        {
            return new BorderRecord(grpprl, 0);
        }
        return new BorderRecord();
    }

    internal void SetTopBorder(BorderRecord value)
    {
        // The 4-byte payload is filled by WriteCompact at offset 0, and TopBorder reads it back
        // through the BorderRecord(byte[], int) constructor. The bottom, right and left border
        // pairs use the same layout under their own ids.
        byte[] grpprl = new byte[4];
        value.WriteCompact(grpprl, 0);
        CurrentProperties().__n5feceb66ffc86f38d952786c(28716, grpprl);
    }

    internal BorderRecord BottomBorder()
    {
        byte[] grpprl = CurrentProperties().GetBytes(28715);
        if (grpprl != null)
        {
            return new BorderRecord(grpprl, 0);
        }
        return new BorderRecord();
    }

    internal void SetBottomBorder(BorderRecord value)
    {
        byte[] grpprl = new byte[4];
        value.WriteCompact(grpprl, 0);
        CurrentProperties().__n5feceb66ffc86f38d952786c(28715, grpprl);
    }

    internal BorderRecord RightBorder()
    {
        byte[] grpprl = CurrentProperties().GetBytes(28718);
        if (grpprl != null)
        {
            return new BorderRecord(grpprl, 0);
        }
        return new BorderRecord();
    }

    internal void SetRightBorder(BorderRecord value)
    {
        byte[] grpprl = new byte[4];
        value.WriteCompact(grpprl, 0);
        CurrentProperties().__n5feceb66ffc86f38d952786c(28718, grpprl);
    }

    internal BorderRecord LeftBorder()
    {
        byte[] grpprl = CurrentProperties().GetBytes(28717);
        if (grpprl != null)
        {
            return new BorderRecord(grpprl, 0);
        }
        return new BorderRecord();
    }

    internal void SetLeftBorder(BorderRecord value)
    {
        byte[] grpprl = new byte[4];
        value.WriteCompact(grpprl, 0);
        CurrentProperties().__n5feceb66ffc86f38d952786c(28717, grpprl);
    }

    /// <summary>
    /// An absent record gives a default BorderRecord. A present one is decoded with the 8-byte
    /// reader.
    /// </summary>
    internal BorderRecord ShadingData()
    {
        byte[] grpprl = CurrentProperties().GetBytes(53813);
        if (grpprl != null)
        {
            BorderRecord loc = new BorderRecord();
            loc.ReadExtended(grpprl, 0);
            return loc;
        }
        return new BorderRecord();
    }

    internal void SetShadingData(BorderRecord value)
    {
        // This is the 8-byte form, written with WriteExtended and read back with ReadExtended, unlike the 4-byte
        // border records.
        byte[] grpprl = new byte[8];
        value.WriteExtended(grpprl, 0);
        CurrentProperties().__n5feceb66ffc86f38d952786c(53813, grpprl);
    }

    internal BorderRecord BackgroundShading()
    {
        // Same absent and present handling as ShadingData, for id 53812. The outer and inner
        // border pairs below repeat it under 53815 and 53814.
        byte[] grpprl = CurrentProperties().GetBytes(53812);
        if (grpprl != null)
        {
            BorderRecord loc = new BorderRecord();
            loc.ReadExtended(grpprl, 0);
            return loc;
        }
        return new BorderRecord();
    }

    internal void SetBackgroundShading(BorderRecord value)
    {
        byte[] grpprl = new byte[8];
        value.WriteExtended(grpprl, 0);
        CurrentProperties().__n5feceb66ffc86f38d952786c(53812, grpprl);
    }

    internal BorderRecord OuterBorder()
    {
        byte[] grpprl = CurrentProperties().GetBytes(53815);
        if (grpprl != null)
        {
            BorderRecord loc = new BorderRecord();
            loc.ReadExtended(grpprl, 0);
            return loc;
        }
        return new BorderRecord();
    }

    internal void SetOuterBorder(BorderRecord value)
    {
        byte[] grpprl = new byte[8];
        value.WriteExtended(grpprl, 0);
        CurrentProperties().__n5feceb66ffc86f38d952786c(53815, grpprl);
    }

    internal BorderRecord InnerBorder()
    {
        byte[] grpprl = CurrentProperties().GetBytes(53814);
        if (grpprl != null)
        {
            BorderRecord loc = new BorderRecord();
            loc.ReadExtended(grpprl, 0);
            return loc;
        }
        return new BorderRecord();
    }

    internal void SetInnerBorder(BorderRecord value)
    {
        byte[] grpprl = new byte[8];
        value.WriteExtended(grpprl, 0);
        CurrentProperties().__n5feceb66ffc86f38d952786c(53814, grpprl);
    }

    internal PageBordersApplyType BordersApplyTo()
    {
        // Id 21039 packs three fields: bits 0-2 read here, bits 3-4 read by BordersOnAllPages and
        // bits 5-7 read by BorderOffsetFrom. Masking with 7 keeps bits 0-2.
        short value = CurrentProperties().GetShortOrDefault(21039, 0);
        return (PageBordersApplyType)(value & 7);
    }

    internal void SetBordersApplyTo(PageBordersApplyType value)
    {
        short sprmValue = CurrentProperties().GetShortOrDefault(21039, 0);
        short sprmModifier = (short)(int)value;
        // 65528 is 0xFFF8, which clears bits 0-2 and keeps the other two fields. The enum value is
        // then added into the cleared bits, so a stored 0x28 with value 2 becomes 0x2A.
        sprmValue = (short)((sprmValue & 65528) + sprmModifier);
        // Writes only when the result is nonzero or an entry already exists. Setting all three
        // fields to zero on a section without the entry therefore creates none, and the getters
        // read the same 0 either way. The two setters below use the same guard.
        if (sprmValue != 0 || HasModifierAt(21039))
        {
            CurrentProperties().__n5feceb66ffc86f38d952786c(21039, sprmValue);
        }
    }

    internal bool BordersOnAllPages()
    {
        short sprmValue = CurrentProperties().GetShortOrDefault(21039, 0);
        // A value of 1 in bits 3-4 means false, and 0, 2 or 3 read as true. For example, a stored
        // 0x0A gives (0x0A & 0x18) >> 3 = 1, so the result is false.
        return ((sprmValue & 24) >> 3) != 1;
    }

    internal void SetBordersOnAllPages(bool value)
    {
        short sprmValue = CurrentProperties().GetShortOrDefault(21039, 0);
        int p = value ? 0 : 1;
        short sprmModifier = (short)(p << 3);
        // 65511 is 0xFFE7, which clears bits 3-4 before adding 0 for true or 8 (1 << 3) for false.
        sprmValue = (short)((sprmValue & 65511) + sprmModifier);
        if (sprmValue != 0 || HasModifierAt(21039))
        {
            CurrentProperties().__n5feceb66ffc86f38d952786c(21039, sprmValue);
        }
    }

    internal PageBorderOffsetFrom BorderOffsetFrom()
    {
        short sprmValue = CurrentProperties().GetShortOrDefault(21039, 0);
        // 224 is 0xE0, so bits 5-7 are isolated and shifted down to give the enum value.
        return (PageBorderOffsetFrom)((sprmValue & 224) >> 5);
    }

    internal void SetBorderOffsetFrom(PageBorderOffsetFrom value)
    {
        short sprmValue = CurrentProperties().GetShortOrDefault(21039, 0);
        short sprmModifier = (short)((short)(int)value << 5);
        // 65311 is 0xFF1F, which clears bits 5-7, and the value shifted left by 5 fills them.
        // Value 1 on a stored 0x0A gives 0x0A + 0x20 = 0x2A.
        sprmValue = (short)((sprmValue & 65311) + sprmModifier);
        if (sprmValue != 0 || HasModifierAt(21039))
        {
            CurrentProperties().__n5feceb66ffc86f38d952786c(21039, sprmValue);
        }
    }

    internal ushort RowCount()
    {
        return (ushort)(CurrentProperties().GetUShortOrDefault(20491, 0) + 1);
    }

    internal void SetRowCount(ushort value)
    {
        // Stores the value minus one, like SetSectionCount. With value 0 the arithmetic wraps to
        // 65535, and RowCount then computes 65535 + 1 = 65536, which the ushort cast turns back
        // into 0.
        CurrentProperties().__n5feceb66ffc86f38d952786c(20491, (ushort)(value - 1));
    }

    internal bool ContinueNumbering()
    {
        // An absent entry reads as true, unlike the other bool getters here, which default to
        // false.
        return CurrentProperties().GetBoolOrDefault(12306, true);
    }

    internal void SetContinueNumbering(bool value)
    {
        CurrentProperties().__n5feceb66ffc86f38d952786c(12306, value);
    }

    internal byte PageHeightRule()
    {
        return CurrentProperties().GetByteOrDefault(12350, 0);
    }

    internal void SetPageHeightRule(byte value)
    {
        CurrentProperties().__n5feceb66ffc86f38d952786c(12350, value);
    }

    internal ushort FirstLineIndent()
    {
        return CurrentProperties().GetUShortOrDefault(20545, 1);
    }

    internal void SetFirstLineIndent(ushort value)
    {
        CurrentProperties().__n5feceb66ffc86f38d952786c(20545, value);
    }

    internal ushort LeftIndent()
    {
        return CurrentProperties().GetUShortOrDefault(20546, 2);
    }

    internal void SetLeftIndent(ushort value)
    {
        CurrentProperties().__n5feceb66ffc86f38d952786c(20546, value);
    }

    internal byte Orientation()
    {
        // An absent orientation reads as 1. PageWidth and FirstLineIndent also default to 1, and
        // LeftIndent defaults to 2.
        return CurrentProperties().GetByteOrDefault(12347, 1);
    }

    internal void SetOrientation(byte value)
    {
        CurrentProperties().__n5feceb66ffc86f38d952786c(12347, value);
    }

    internal byte PaperSize()
    {
        return CurrentProperties().GetByteOrDefault(12348, 0);
    }

    internal void SetPaperSize(byte value)
    {
        CurrentProperties().__n5feceb66ffc86f38d952786c(12348, value);
    }

    internal ushort PageWidth()
    {
        return CurrentProperties().GetUShortOrDefault(20543, 1);
    }

    internal void SetPageWidth(ushort value)
    {
        CurrentProperties().__n5feceb66ffc86f38d952786c(20543, value);
    }

    internal ushort PageHeight()
    {
        return CurrentProperties().GetUShortOrDefault(20544, 0);
    }

    internal void SetPageHeight(ushort value)
    {
        CurrentProperties().__n5feceb66ffc86f38d952786c(20544, value);
    }

    internal DocumentProperties DetachProperties()
    {
        // The current object is kept so that it can be returned. The caller receives that original
        // instance, and this section continues on a new one.
        DocumentProperties grpprl1 = documentProperties;
        documentProperties = new DocumentProperties();
        // When visible is false the new properties stay empty, so every getter falls back to its
        // default afterward.
        if (!Visible())
        {
            return grpprl1;
        }
        // The count is read once from the detached store. The new store receives the Clone results
        // rather than the entries the caller now owns, and a null clone is skipped.
        int sprmLength = grpprl1.Store().Count;
        for (int i = 0; i < sprmLength; i++)
        {
            WordSprm spr = grpprl1.Store().GetAt(i).Clone();
            if (spr != null)
            {
                documentProperties.Store().Add(spr);
            }
        }
        return grpprl1;
    }

    internal bool HasModifierAt(int sprmId)
    {
        // True when the collection's indexer yields a non-null entry for the id. The bit-field
        // setters use this to decide whether a zero result must still be written.
        return CurrentProperties()[sprmId] != null;
    }

    internal PropertyCollection CollectProperties()
    {
        // Builds a new collection from the current entries, leaving out those whose raw value
        // matches one of the ids listed below.
        PropertyCollection clone = new PropertyCollection();
        int docPgrLength = CurrentProperties().__n5feceb66ffc86f38d952786c().Count;
        for (int i = 0; i < docPgrLength; i++)
        {
            WordSprm spr = CurrentProperties().GetAt(i);
            int sprmId = spr.GetRawValue();
            switch (sprmId)
            {
                // The skipped ids include those used by line numbering mode, page number style,
                // row count, the four page margins, column spacing, gutter width and header
                // distance, plus 0 and 61955. Column count (45088) and footer distance (45093) are
                // not skipped.
                case 0:
                case 12314:
                case 12317:
                case 20491:
                case 36899:
                case 36900:
                case 45079:
                case 45080:
                case 45087:
                case 45089:
                case 45090:
                case 61955:
                    continue;
            }
            // The entry is added as read from the current collection, without the Clone step
            // DetachProperties uses.
            clone.__n5feceb66ffc86f38d952786c().Add(spr);
        }
        return clone;
    }

    internal BorderRecord ToBlob(WordSprm sprm)
    {
        BorderRecord spr;
        byte[] sprmValue = sprm.GetOperandBytes();
        // The payload length decides the decoding. Exactly 4 bytes goes through the 4-byte
        // constructor, and any other length goes through the 8-byte reader ReadExtended.
        if (sprmValue.Length != 4)
        {
            spr = new BorderRecord();
            spr.ReadExtended(sprmValue, 0);
        }
        else
        {
            spr = new BorderRecord(sprm.GetOperandBytes(), 0);
        }
        return spr;
    }
}
