/*
 * Decodes a shading record's byte data into a pattern value and two border specifications, and can
 * write those borders back out. The byte constructor skips one leading byte. It parses four-byte
 * data with a BorderReader and longer data with ParagraphBorders, then translates the parsed style
 * into WshdValues through the shared patternMap table. An all-ones marker in longer data leaves
 * the object empty, and an empty object writes no borders. GetProperties reports the pattern and
 * both borders in a fixed order, and the enum's Description attributes give the text form of each
 * pattern.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class ShadingProperties : PropertyBase2 {
    /// <summary>
    /// Shared lookup from Ipat pattern codes to WshdValues, filled once by the static constructor
    /// and read by every byte-array construction. Several codes share one target value.
    /// </summary>
    internal static Hashtable patternMap;
    private WshdValues shadingPattern = WshdValues.NullValue;
    private BorderSpec topBorder;
    private BorderSpec bottomBorder;
    /// <summary>
    /// Set only by the byte constructor when the all-ones marker is found. It makes WriteBorders
    /// return at once, while GetProperties still reports the NullValue pattern and the unset
    /// borders.
    /// </summary>
    private bool isEmpty;

    /// <summary>
    /// Leaves the pattern at NullValue, both borders unset and the object not empty.
    /// </summary>
    internal ShadingProperties() {
    }

    public BorderSpec TopBorder {
        get {
            return this.topBorder;
        }
        set {
            this.topBorder = value;
        }
    }

    public BorderSpec BottomBorder {
        get {
            return this.bottomBorder;
        }
        set {
            this.bottomBorder = value;
        }
    }

    /// <summary>
    /// Takes the record's byte data from the reader and decodes it through the byte-array
    /// constructor below.
    /// </summary>
    internal ShadingProperties(PropertyReader reader) : this(reader.anqa()) {
    }

    internal ShadingProperties(byte[] data) {
        this.shadingPattern = WshdValues.NullValue;
        // The empty test applies only to data that is not four bytes long. It reads the four bytes
        // at offset 4, and a value of 0xFFFFFFFF, all bits set, marks the object empty.
        if (data.Length != 4 && BitConverter.ToUInt32(data, 4) == uint.MaxValue) {
            this.isEmpty = true;
        } else {
            ParagraphBorders borders;
            BinaryReader reader = new BinaryReader(new MemoryStream(data));
            // The first byte is read and discarded, so border parsing starts at offset 1 in both
            // branches.
            reader.ReadByte();
            // For four-byte data the parsed borders come from BorderReader through apfz; otherwise
            // a fresh ParagraphBorders reads the stream itself.
            if (data.Length == 4) {
                BorderReader borderReader = new BorderReader();
                borderReader.__n5feceb66ffc86f38d952786c(reader);
                borders = borderReader.apfz();
            } else {
                borders = new ParagraphBorders();
                borders.__n5feceb66ffc86f38d952786c(reader);
            }
            // The parsed style is turned into a pattern by table lookup; for example, a style of
            // Ipat.ipatPctNew17 yields Pct_15, the same result as ipatPctNew15.
            this.shadingPattern = (WshdValues) patternMap[borders.GetStyle()];
            // The top border is built from agbq, agbs and agbt of the parsed left part.
            this.topBorder = new BorderSpec(borders.GetLeft().agbq(), borders.GetLeft().agbs(), borders.GetLeft().agbt());
            this.bottomBorder = new BorderSpec(borders.GetRight().agbq(), borders.GetLeft().agbs(), borders.GetLeft().agbt());
        }
    }

    /// <summary>
    /// Always returns three entries: pattern, top border, bottom border. For an empty object they
    /// hold NullValue and the unset borders.
    /// </summary>
    public ActionInfo[] GetProperties() {
        ArrayList list = new ArrayList();
        list.Add(new ActionInfo(PdfNamedAction.b("", 3), (Enum) this.shadingPattern));
        list.Add(new ActionInfo(PdfNamedAction.b("", 3), (IPropertyValue) this.topBorder));
        list.Add(new ActionInfo(PdfNamedAction.b("", 3), (IPropertyValue) this.bottomBorder));
        return (ActionInfo[]) list.ToArray(typeof(ActionInfo));
    }

    public ActionEntry[] GetChildren() {
        return new ActionEntry[0];
    }

    /// <summary>
    /// Writes the bottom border before the top one. Each is a single entry whose value is a fixed
    /// prefix joined to the border's serialised string. A null border is skipped, and an empty
    /// object writes neither.
    /// </summary>
    internal void WriteBorders(PropertyWriter writer) {
        if (this.isEmpty) {
            return;
        }
        if (this.BottomBorder != null) {
            writer.ajmd(new ActionEntry2(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4) + this.bottomBorder.__n5feceb66ffc86f38d952786c()));
        }
        if (this.TopBorder != null) {
            writer.ajmd(new ActionEntry2(PdfNamedAction.b("", 4), PdfNamedAction.b("", 4) + this.topBorder.__n5feceb66ffc86f38d952786c()));
        }
    }

    /// <summary>
    /// Runs once, before the class is first used, so patternMap is full before any byte-array
    /// constructor looks a style up.
    /// </summary>
    static ShadingProperties() {
        patternMap = new Hashtable();
        patternMap.Add(Ipat.ipatAuto, WshdValues.Nil);
        patternMap.Add(Ipat.ipatSolid, WshdValues.Solid);
        patternMap.Add(Ipat.ipatPct5, WshdValues.Pct_5);
        patternMap.Add(Ipat.ipatPct10, WshdValues.Pct_10);
        patternMap.Add(Ipat.ipatPct20, WshdValues.Pct_20);
        patternMap.Add(Ipat.ipatPct25, WshdValues.Pct_25);
        patternMap.Add(Ipat.ipatPct30, WshdValues.Pct_30);
        patternMap.Add(Ipat.ipatPct40, WshdValues.Pct_40);
        patternMap.Add(Ipat.ipatPct50, WshdValues.Pct_50);
        patternMap.Add(Ipat.ipatPct60, WshdValues.Pct_60);
        patternMap.Add(Ipat.ipatPct70, WshdValues.Pct_70);
        patternMap.Add(Ipat.ipatPct75, WshdValues.Pct_75);
        patternMap.Add(Ipat.ipatPct80, WshdValues.Pct_80);
        patternMap.Add(Ipat.ipatPct90, WshdValues.Pct_90);
        patternMap.Add(Ipat.ipatDkHorizontal, WshdValues.Thin_horz_stripe);
        patternMap.Add(Ipat.ipatDkVertical, WshdValues.Thin_vert_stripe);
        // The dark diagonal and cross codes map to Nil, the same result as ipatAuto and ipatNil.
        patternMap.Add(Ipat.ipatDkForeDiag, WshdValues.Nil);
        patternMap.Add(Ipat.ipatDkBackDiag, WshdValues.Nil);
        patternMap.Add(Ipat.ipatDkCross, WshdValues.Nil);
        patternMap.Add(Ipat.ipatDkDiagCross, WshdValues.Thin_diag_cross);
        patternMap.Add(Ipat.ipatHorizontal, WshdValues.Horz_stripe);
        patternMap.Add(Ipat.ipatVertical, WshdValues.Vert_stripe);
        patternMap.Add(Ipat.ipatForeDiag, WshdValues.Nil);
        patternMap.Add(Ipat.ipatBackDiag, WshdValues.Nil);
        patternMap.Add(Ipat.ipatCross, WshdValues.Nil);
        patternMap.Add(Ipat.ipatDiagCross, WshdValues.Diag_cross);
        // The newer percentage codes fold onto existing values. For example, ipatPctNew15 and
        // ipatPctNew17 both give Pct_15, ipatPctNew27 gives Pct_30, and ipatPctNew95 and
        // ipatPctNew97 both give Pct_95.
        patternMap.Add(Ipat.ipatPctNew2, WshdValues.Pct_5);
        patternMap.Add(Ipat.ipatPctNew7, WshdValues.Pct_10);
        patternMap.Add(Ipat.ipatPctNew12, WshdValues.Pct_12);
        patternMap.Add(Ipat.ipatPctNew15, WshdValues.Pct_15);
        patternMap.Add(Ipat.ipatPctNew17, WshdValues.Pct_15);
        patternMap.Add(Ipat.ipatPctNew22, WshdValues.Pct_20);
        patternMap.Add(Ipat.ipatPctNew27, WshdValues.Pct_30);
        patternMap.Add(Ipat.ipatPctNew32, WshdValues.Pct_35);
        patternMap.Add(Ipat.ipatPctNew35, WshdValues.Pct_35);
        patternMap.Add(Ipat.ipatPctNew37, WshdValues.Pct_37);
        patternMap.Add(Ipat.ipatPctNew42, WshdValues.Pct_40);
        patternMap.Add(Ipat.ipatPctNew45, WshdValues.Pct_45);
        patternMap.Add(Ipat.ipatPctNew47, WshdValues.Pct_45);
        patternMap.Add(Ipat.ipatPctNew52, WshdValues.Pct_50);
        patternMap.Add(Ipat.ipatPctNew55, WshdValues.Pct_55);
        patternMap.Add(Ipat.ipatPctNew57, WshdValues.Pct_55);
        patternMap.Add(Ipat.ipatPctNew62, WshdValues.Pct_60);
        patternMap.Add(Ipat.ipatPctNew65, WshdValues.Pct_65);
        patternMap.Add(Ipat.ipatPctNew67, WshdValues.Pct_65);
        patternMap.Add(Ipat.ipatPctNew72, WshdValues.Pct_70);
        patternMap.Add(Ipat.ipatPctNew77, WshdValues.Pct_75);
        patternMap.Add(Ipat.ipatPctNew82, WshdValues.Pct_80);
        patternMap.Add(Ipat.ipatPctNew85, WshdValues.Pct_85);
        patternMap.Add(Ipat.ipatPctNew87, WshdValues.Pct_87);
        patternMap.Add(Ipat.ipatPctNew92, WshdValues.Pct_90);
        patternMap.Add(Ipat.ipatPctNew95, WshdValues.Pct_95);
        patternMap.Add(Ipat.ipatPctNew97, WshdValues.Pct_95);
        patternMap.Add(Ipat.ipatNil, WshdValues.Nil);
    }

    /// <summary>
    /// Pattern values reported by GetProperties. Each Description attribute holds the value's text
    /// form, and NullValue stands for a pattern that was never set.
    /// </summary>
    internal enum WshdValues {
        [Description("nil")]
        Nil = 0,
        [Description("clear")]
        Clear = 1,
        [Description("solid")]
        Solid = 2,
        [Description("horz-stripe")]
        Horz_stripe = 3,
        [Description("vert-stripe")]
        Vert_stripe = 4,
        [Description("reverse-diag-stripe")]
        Reverse_diag_stripe = 5,
        [Description("diag-stripe")]
        Diag_stripe = 6,
        [Description("horz-cross")]
        Horz_cross = 7,
        [Description("diag-cross")]
        Diag_cross = 8,
        [Description("thin-horz-stripe")]
        Thin_horz_stripe = 9,
        [Description("thin-vert-stripe")]
        Thin_vert_stripe = 10,
        [Description("thin-reverse-diag-stripe")]
        Thin_reverse_diag_stripe = 11,
        [Description("thin-diag-stripe")]
        Thin_diag_stripe = 12,
        [Description("thin-horz-cross")]
        Thin_horz_cross = 13,
        [Description("thin-diag-cross")]
        Thin_diag_cross = 14,
        [Description("pct-5")]
        Pct_5 = 15,
        [Description("pct-10")]
        Pct_10 = 0x10,
        [Description("pct-12")]
        Pct_12 = 0x11,
        [Description("pct-15")]
        Pct_15 = 0x12,
        [Description("pct-20")]
        Pct_20 = 0x13,
        [Description("pct-25")]
        Pct_25 = 20,
        [Description("pct-30")]
        Pct_30 = 0x15,
        [Description("pct-35")]
        Pct_35 = 0x16,
        [Description("pct-37")]
        Pct_37 = 0x17,
        [Description("pct-40")]
        Pct_40 = 0x18,
        [Description("pct-45")]
        Pct_45 = 0x19,
        [Description("pct-50")]
        Pct_50 = 0x1a,
        [Description("pct-55")]
        Pct_55 = 0x1b,
        [Description("pct-60")]
        Pct_60 = 0x1c,
        [Description("pct-62")]
        Pct_62 = 0x1d,
        [Description("pct-65")]
        Pct_65 = 30,
        [Description("pct-70")]
        Pct_70 = 0x1f,
        [Description("pct-75")]
        Pct_75 = 0x20,
        [Description("pct-80")]
        Pct_80 = 0x21,
        [Description("pct-85")]
        Pct_85 = 0x22,
        [Description("pct-87")]
        Pct_87 = 0x23,
        [Description("pct-90")]
        Pct_90 = 0x24,
        [Description("pct-95")]
        Pct_95 = 0x25,
        [Description("null value")]
        NullValue = 0x26
    }
}
