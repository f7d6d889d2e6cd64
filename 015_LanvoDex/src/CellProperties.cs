/*
 * Holds the layout settings of a table cell and packs them into one 16-bit word when reading and
 * writing. Each property is its own bit field, so the read and write paths must agree on every
 * shift and width.
 */
using System.IO;
internal partial class CellProperties : SerializableBase {
    internal CellProperties() { }
    internal CellProperties(byte horizontalMerge, CellProperties.TextFlow textDirection, CellProperties.VerticalMergeFlag verticalMerge, CellProperties.VerticalAlign verticalAlignment, CellProperties.WidthKind widthUnit, bool fitText, bool noWrap, bool hideMark) {
        this.horizontalMerge = horizontalMerge;
        this.textDirection = textDirection;
        this.verticalMerge = verticalMerge;
        this.verticalAlignment = verticalAlignment;
        this.widthUnit = widthUnit;
        this.fitText = fitText;
        this.noWrap = noWrap;
        this.hideMark = hideMark;
    }
    internal byte HorizontalMerge {
        get { return horizontalMerge; }
        set { horizontalMerge = value; }
    }
    internal CellProperties.TextFlow TextDirection {
        get { return textDirection; }
        set { textDirection = value; }
    }
    internal CellProperties.VerticalMergeFlag VerticalMerge {
        get { return verticalMerge; }
        set { verticalMerge = value; }
    }
    internal CellProperties.VerticalAlign VerticalAlignment {
        get { return verticalAlignment; }
        set { verticalAlignment = value; }
    }
    internal CellProperties.WidthKind WidthUnit {
        get { return widthUnit; }
        set { widthUnit = value; }
    }
    internal bool FitText {
        get { return fitText; }
        set { fitText = value; }
    }
    internal bool NoWrap {
        get { return noWrap; }
        set { noWrap = value; }
    }
    internal bool HideMark {
        get { return hideMark; }
        set { hideMark = value; }
    }
    protected override void SerializeBody(System.IO.BinaryReader reader) {
        // Bit layout: bits 0-1 are horizontal merge, 2-4 text direction, 5-6 vertical merge, 7-8
        // vertical alignment, 9-11 width unit, 12 fit text, 13 no wrap and 14 hide mark. Bit 15 is
        // ignored.
        int value = BinaryHelper.ReadUInt16Value(reader);
        HorizontalMerge = (byte)(value & 3);
        TextDirection = (CellProperties.TextFlow)(value >> 2 & 7);
        VerticalMerge = (CellProperties.VerticalMergeFlag)(value >> 5 & 3);
        VerticalAlignment = (CellProperties.VerticalAlign)(value >> 7 & 3);
        WidthUnit = (CellProperties.WidthKind)(value >> 9 & 7);
        FitText = (value >> 12 & 1) == 1;
        NoWrap = (value >> 13 & 1) == 1;
        HideMark = (value >> 14 & 1) == 1;
    }
    protected override void SerializeBody(System.IO.BinaryWriter writer) {
        // This follows the same layout as the read; 4096, 8192 and 16384 are bits 12, 13 and 14.
        // Fields are not masked here, so each value must fit its field's width. For example,
        // HorizontalMerge 1, VerticalAlignment 2 and NoWrap give 1 | 256 | 8192 = 8449.
        int value = HorizontalMerge | (int)TextDirection << 2 | (int)VerticalMerge << 5 | (int)VerticalAlignment << 7 | (int)WidthUnit << 9 | (FitText ? 4096 : 0) | (NoWrap ? 8192 : 0) | (HideMark ? 16384 : 0);
        BinaryHelper.WriteInt16FromInt(writer, value);
    }
}
