using System;
using Spire.DataExport.XLS;
internal class CellFormat {
    private ushort attributes;
    private Spire.DataExport.XLS.CellFont font;
    private IndexedLabel format;
    private bool wrapText;
    private byte indentLevel;
    private Spire.DataExport.XLS.Borders borders = new Spire.DataExport.XLS.Borders();
    private Spire.DataExport.XLS.FillType fill = new Spire.DataExport.XLS.FillType();
    private Spire.DataExport.XLS.TextAlignment alignment = new Spire.DataExport.XLS.TextAlignment();
    public CellFormat(Spire.DataExport.XLS.CellFont font, IndexedLabel format) {
        this.font = font;
        this.format = format;
    }
    public void WriteXf(ExtendedFormatRecord record) {
        record.__naea92132c4cbeb263e6ac2bf();
        byte[] defaults = KeyTable.GetEntryTable()[15].cyu();
        System.Array.Copy((System.Array)defaults, (System.Array)record.yc(), defaults.Length);
        record.aui((ushort)(record.auf() | 16384));
        record.aue((ushort)(record.auh() & -128 | CellColorNames.cyl[(int)(byte)(int)FillStyle.Background]));
        record.aui((int)(4227858432L & (byte)(int)FillStyle.Pattern << 26));
        record.aue((ushort)(record.auh() & -16257 | CellColorNames.cyl[(int)(byte)(int)FillStyle.Foreground] << 7));
        if (font != null) {
            record.aui((ushort)(record.auf() | 2048));
            record.aub((ushort)font.FontIndex);
        }
        if (format != null) {
            record.aud(format.Index());
        }
        if (borders.Left.Style != 0 || borders.Right.Style != 0 || borders.Top.Style != 0 || borders.Bottom.Style != 0 || borders.DiagDown.Style != 0 || borders.DiagUp.Style != 0) {
            record.aui((ushort)(record.auf() | 8192));
            record.aua((ushort)0);
            if (borders.Left.Style != 0) {
                record.aua((ushort)(record.aub() | (ushort)(15 & (ushort)(int)borders.Left.Style)));
                record.auc((ushort)(record.aui() | (ushort)(127 & CellColorNames.cyl[(int)(byte)(int)borders.Left.Color])));
            }
            if (borders.Right.Style != 0) {
                record.aua((ushort)(record.aub() | (ushort)(240 & (ushort)(int)borders.Right.Style << 4)));
                record.auc((ushort)(record.aui() | (ushort)(16256 & CellColorNames.cyl[(int)(byte)(int)borders.Right.Color] << 7)));
            }
            if (borders.Top.Style != 0) {
                record.aua((ushort)(record.aub() | (ushort)(3840 & (ushort)(int)borders.Top.Style << 8)));
                record.aui(record.aud() | 127 & CellColorNames.cyl[(int)(byte)(int)borders.Top.Color]);
            }
            if (borders.Bottom.Style != 0) {
                record.aua((ushort)(record.aub() | (ushort)(61440 & (ushort)(int)borders.Bottom.Style << 12)));
                record.aui(record.aud() | 16256 & CellColorNames.cyl[(int)(byte)(int)borders.Bottom.Color] << 7);
            }
            if (borders.DiagDown.Style != 0) {
                record.auc((ushort)(record.aui() | 16384));
            }
            if (borders.DiagUp.Style != 0) {
                record.auc((ushort)(record.aui() | 32768));
            }
            if (borders.DiagDown.Style != 0) {
                record.aui(record.aud() | 31457280 & (ushort)(int)borders.DiagDown.Style << 21);
                record.aui(record.aud() | 2080768 & CellColorNames.cyl[(int)(byte)(int)borders.DiagDown.Color] << 14);
            } else if (borders.DiagUp.Style != 0) {
                record.aui(record.aud() | 31457280 & (ushort)(int)borders.DiagUp.Style << 21);
                record.aui(record.aud() | 2080768 & CellColorNames.cyl[(int)(byte)(int)borders.DiagUp.Color] << 14);
            }
        }
        record.auh((ushort)0);
        record.aui((ushort)(record.auf() | 4096));
        record.auh((ushort)(record.aug() | (byte)(int)alignment.Horizontal));
        record.auh((ushort)(record.aug() & 65423 | (byte)(int)alignment.Vertical << 4));
        ushort alignmentBits = record.aug();
        int wrapMask = 8;
        record.auh((ushort)(alignmentBits | (ushort)(wrapMask & (wrapText ? 1 : 0) << 3)));
        record.auh((ushort)(record.aug() & 255 | indentLevel << 8));
    }
    public bool IsEquivalentTo(CellFormat other) {
        if (other == null) {
            return false;
        }
        if (format != null) {
            if (!format.HasSameLabel(other.Format)) {
                return false;
            }
        } else if (other.Format != null) {
            return false;
        }
        if (font != null) {
            if (!font.IsEqual(other.Font)) {
                return false;
            }
        } else if (other.Font != null) {
            return false;
        }
        if (!borders.IsEqual(other.BorderSet)) {
            return false;
        }
        if (!fill.IsEqual(other.FillStyle)) {
            return false;
        }
        if (!alignment.IsEqual(other.Alignment)) {
            return false;
        }
        return wrapText == other.WrapText && indentLevel == other.IndentLevel;
    }
    public ushort Attributes {
        get {
            return attributes;
        }
        set {
            attributes = value;
        }
    }
    public Spire.DataExport.XLS.CellFont Font {
        get {
            return font;
        }
        set {
            font = value;
        }
    }
    public IndexedLabel Format {
        get {
            return format;
        }
        set {
            if (value == null || (object)value == (object)format) {
                return;
            }
            format = value;
        }
    }
    public Spire.DataExport.XLS.Borders BorderSet {
        get {
            return borders;
        }
        set {
            if (value == null || (object)value == (object)borders) {
                return;
            }
            borders = value;
        }
    }
    public Spire.DataExport.XLS.FillType FillStyle {
        get {
            return fill;
        }
        set {
            if (value == null || (object)value == (object)fill) {
                return;
            }
            fill = value;
        }
    }
    public Spire.DataExport.XLS.TextAlignment Alignment {
        get {
            return alignment;
        }
        set {
            if (value == null || (object)value == (object)alignment) {
                return;
            }
            alignment = value;
        }
    }
    public bool WrapText {
        get {
            return wrapText;
        }
        set {
            wrapText = value;
        }
    }
    public byte IndentLevel {
        get {
            return indentLevel;
        }
        set {
            if (value == indentLevel) {
                return;
            }
            indentLevel = value;
        }
    }
}
