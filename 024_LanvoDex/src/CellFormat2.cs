internal partial class CellFormat2 : RecordBase
{
    internal CellFormat2()
    {
    }
    /// <summary>
    /// Sets each field directly, taking the same values Read would unpack from one flags word.
    /// </summary>
    internal CellFormat2(byte direction, CellFormat2.TextFlow textDirection, 
            CellFormat2.VerticalMergeFlag verticalMerge, 
            CellFormat2.VerticalAlign verticalAlignment, 
            CellFormat2.WidthKind widthType, bool noWrap, 
            bool fitText, bool hideMark)
    {
        this.direction = direction;
        this.textDirection = textDirection;
        this.verticalMerge = verticalMerge;
        this.verticalAlignment = verticalAlignment;
        this.widthType = widthType;
        this.noWrap = noWrap;
        this.fitText = fitText;
        this.hideMark = hideMark;
    }
    internal byte Direction
    {
        get
        {
            return this.direction;
        }
        set
        {
            this.direction = value;
        }
    }
    internal CellFormat2.TextFlow TextDirection
    {
        get
        {
            return this.textDirection;
        }
        set
        {
            this.textDirection = value;
        }
    }
    internal CellFormat2.VerticalMergeFlag VerticalMerge
    {
        get
        {
            return this.verticalMerge;
        }
        set
        {
            this.verticalMerge = value;
        }
    }
    internal CellFormat2.VerticalAlign VerticalAlignment
    {
        get
        {
            return this.verticalAlignment;
        }
        set
        {
            this.verticalAlignment = value;
        }
    }
    internal CellFormat2.WidthKind WidthType
    {
        get
        {
            return this.widthType;
        }
        set
        {
            this.widthType = value;
        }
    }
    internal bool NoWrap
    {
        get
        {
            return this.noWrap;
        }
        set
        {
            this.noWrap = value;
        }
    }
    internal bool FitText
    {
        get
        {
            return this.fitText;
        }
        set
        {
            this.fitText = value;
        }
    }
    internal bool HideMark
    {
        get
        {
            return this.hideMark;
        }
        set
        {
            this.hideMark = value;
        }
    }
    /// <summary>
    /// Unpacks one flags word: bits 0–1 Direction, 2–4 TextDirection, 5–6 VerticalMerge, 7–8
    /// VerticalAlignment, 9–11 WidthType, then single bits 12 NoWrap, 13 FitText and 14 HideMark;
    /// bits from 15 up are ignored. For example 0x1285 gives Direction 1, TextDirection 1,
    /// VerticalMerge 0, VerticalAlignment 1, WidthType 1 and NoWrap true.
    /// </summary>
    protected override void Read(System.IO.BinaryReader reader)
    {
        int flags;
        flags = BinaryHelper.iqj(reader);
        this.Direction = (byte)(flags & 0x3);
        this.TextDirection = (CellFormat2.TextFlow)(flags >> 0x2 & 0x7);
        this.VerticalMerge = (CellFormat2.VerticalMergeFlag)(flags >> 0x5 & 0x3);
        this.VerticalAlignment = (CellFormat2.VerticalAlign)(flags >> 0x7 & 0x3);
        this.WidthType = (CellFormat2.WidthKind)(flags >> 0x9 & 0x7);
        this.NoWrap = (flags >> 0xc & 0x1) == 0x1;
        this.FitText = (flags >> 0xd & 0x1) == 0x1;
        this.HideMark = (flags >> 0xe & 0x1) == 0x1;
    }
    /// <summary>
    /// Packs the same layout Read expects, so Write followed by Read returns the same values;
    /// 0x1285 comes from Direction 1, TextDirection 1, VerticalAlignment 1, WidthType 1 and NoWrap.
    /// </summary>
    protected override void Write(System.IO.BinaryWriter writer)
    {
        int flags;
        // Values are shifted and ORed without masking, so each must fit its field (0–3 for a 2-bit
        // field, 0–7 for a 3-bit one) for Read to recover it; with in-range values, bits 15 and
        // above stay zero.
        flags = this.Direction | (int)this.TextDirection << 2 | (int)this.VerticalMerge << 5 | (int)this.VerticalAlignment << 7 | (int)this.WidthType << 9 | 
                (this.NoWrap ? (int)0x1000 : 0x0) | (this.FitText ? (int)0x2000 : 0x0) | (this.HideMark ? (int)0x4000 : 0x0);
        BinaryHelper.iqh(writer, flags);
    }
}
