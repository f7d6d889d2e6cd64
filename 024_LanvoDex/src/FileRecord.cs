using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Drawing;

// The Word binary file record and its property-modifier list (SprmOperation items) belong to the Word model (CSS/Word group, LanvoDex.Layout.props);
// no compiled class means them (062 ForwardingNode's ItemList is another class).
#if LANVODEX_CSS_WORD_GROUP
internal class FileRecord : RecordBase2 {
    private ActivationHeader header;
    private ArrayList items;
    private ArrayList extras;
    private Footer footer;

    public ActivationHeader Header {
        get { return header; }
        set { header = value; }
    }

    public ArrayList Items {
        get { return items; }
        set { items = value; }
    }

    public ArrayList Extras {
        get { return extras; }
        set { extras = value; }
    }

    public Footer Footer {
        get { return footer; }
        set { footer = value; }
    }

    protected override void ReadBody(BinaryReader A_0) {
        header.__n5feceb66ffc86f38d952786c(A_0);
        long num = A_0.BaseStream.Position + header.Channel;
        while (A_0.BaseStream.Position < num) {
            SprmOperation spr = new SprmOperation();
            spr.__n5feceb66ffc86f38d952786c(A_0);
            items.Add(spr);
        }
        num = A_0.BaseStream.Position + header.Status;
        while (A_0.BaseStream.Position < num) {
            SprmOperation spr2 = new SprmOperation();
            spr2.__n5feceb66ffc86f38d952786c(A_0);
            extras.Add(spr2);
        }
        footer.__n5feceb66ffc86f38d952786c(A_0);
    }

    public FileRecord() {
        header = new ActivationHeader();
        items = new ArrayList();
        extras = new ArrayList();
        footer = new Footer();
    }
}

internal class ItemList : RecordBase2 {
    private ArrayList entries;
    private bool countOmitted;
    private int count;
    private int weight;

    internal ArrayList Entries {
        get { return entries; }
    }

    internal int Count {
        get { return count; }
        set { count = value; }
    }

    internal int Weight {
        get { return weight; }
        set { weight = value; }
    }

    protected override void ReadBody(BinaryReader A_0) {
        long num = A_0.BaseStream.Position + this.Weight;
        Count = BinaryHelper.ddd(A_0);
        while (A_0.BaseStream.Position < num) {
            SprmOperation spr = new SprmOperation();
            spr.__n5feceb66ffc86f38d952786c(A_0);
            Entries.Add(spr);
        }
    }

    protected override void WriteBody(BinaryWriter A_0) {
        if (!countOmitted) {
            BinaryHelper.ddb(A_0, Count);
        }
        foreach (SprmOperation spr in this.Entries) {
            spr.__n353767b239099863e13ca954(A_0);
        }
    }

    public override bool Equals(object A_0) {
        if (A_0 is ItemList) {
            ItemList spr = (ItemList)A_0;
            if (this.Entries.Count != spr.Entries.Count) {
                return false;
            }
            if (this.Weight != spr.Weight) {
                return false;
            }
            if (this.Count != spr.Count) {
                return false;
            }
            for (int i = 0; i < Entries.Count; i++) {
                if (!this.Entries[i].Equals(spr.Entries[i])) {
                    return false;
                }
            }
            return true;
        }
        return false;
    }

    internal void Accumulate() {
        Weight = 2;
        foreach (SprmOperation spr in this.Entries) {
            this.Weight = this.Weight + spr.GetSprmSize();
        }
    }

    public ItemList() {
        entries = new ArrayList();
    }
}

#endif
#if LANVODEX_HTML_DOM_GROUP // NodeSet: out with the HTML DOM group (named by nothing the public front reaches)
internal class NodeSet : WriteEntries {
    public override void __n5feceb66ffc86f38d952786c() {
        Container2 container = (Container2)flg;
        if (!container.__n6b51d431df5d7f141cbececc().qdb(Sentinel.svy)) {
            container.__n6b51d431df5d7f141cbececc().Add(Sentinel.svy);
        }
        Collection found = new Collection();
        Collection pending = new Collection();
        foreach (Element node in container.__n6b51d431df5d7f141cbececc()) {
            found.qdb();
            ((Renderer)container.__n3fdba35f04dc8c462986c992()).rex(node, found);
            if (found.qdc() > 0) {
                foreach (Element item in found) {
                    if (!container.__n6b51d431df5d7f141cbececc().qdb(item) && !pending.qdb(item)) {
                        pending.Add(item);
                    }
                }
            }
        }
        foreach (Element item in pending) {
            if (!container.__n6b51d431df5d7f141cbececc().qdb(item)) {
                container.__n6b51d431df5d7f141cbececc().Add(item);
            }
        }
        base.__n5feceb66ffc86f38d952786c();
    }
}
#endif

#if LANVODEX_024_UNNAMED_DECLS // LabeledShape: named by no compiled file; on types or members held nowhere
internal class LabeledShape : ElementBase {
    private ArgbColor alignment;
    private bool visible;
    private float size;

    public LabeledShape(PointF A_0, string A_1, float A_2)
        : this(A_0, A_1, A_2, ArgbColor.lof) {
    }

    public LabeledShape(PointF A_0, string A_1, float A_2, ArgbColor A_3)
        : base(A_0, A_1) {
        Size = A_2;
        alignment = A_3;
    }

    public override RectangleF __nd6d824abba4afde81129c71d() {
        return new RectangleF(this.fop(), new SizeF(Size, Size));
    }

    public bool Visible {
        get { return visible; }
        set { visible = value; }
    }

    public float Size {
        get { return size; }
        set { size = value; }
    }

    public ArgbColor Alignment {
        get { return alignment; }
    }

    public override void __nd6d824abba4afde81129c71d(IElementVisitor A_0) {
        A_0.__n9400f1b21cb527d7fa3d3eab(this);
    }
}
#endif

// Type 3 writer font over another writer rendering (ContextWrapper/XrefTableWriter), named by nothing (LanvoDex.Front.props)
#if LANVODEX_024_TYPE3_WRITER_FONT
internal class GlyphRangeEncoder : FontBase {
    private bool[] usedGlyphs;
    private char firstChar;
    private char lastChar;
    private GlyphMap glyphMap;
    private HeaderBlock headerBlock;

    internal GlyphRangeEncoder(ContextWrapper A_0, string A_1, FontStyle A_2)
        : base(A_0, A_1, A_2, false) {
        usedGlyphs = new bool[257];
        firstChar = 'Ā';
        glyphMap = new GlyphMap(A_0, this);
    }

    internal void MarkUsedGlyphs(string A_0) {
        for (int i = 0; i < A_0.Length; i++) {
            char c = A_0[i];
            usedGlyphs[(int)c] = true;
            if (c < firstChar) {
                firstChar = c;
            }
            if (c > lastChar) {
                lastChar = c;
            }
        }
    }

    public override void __nb17ef6d19c7a5b1ee83b907c(XrefTableWriter A_0) {
        WriteFontObject(A_0);
        headerBlock.__nb17ef6d19c7a5b1ee83b907c(A_0);
        glyphMap.__nb17ef6d19c7a5b1ee83b907c(A_0);
    }

    private void WriteFontObject(XrefTableWriter A_0) {
        A_0.RecordOffset(this);
        A_0.qhq();
        A_0.qhp("10 dict begin", "/FontType 3 def");
        A_0.qhp("/FontMatrix [1 0 0 1 0 0] def", "/FontBBox [0 0 0 0] def");
        A_0.qhp("/Encoding 256 array", string.Format("0 1 255 {{1 index exch /.notdef put }} for", fontName));
        A_0.qhm("dup 48 /zero   put", (int)firstChar);
        A_0.qhm("dup 49 /one    put", (int)lastChar);
        headerBlock = new HeaderBlock(dhj, this.__nb17ef6d19c7a5b1ee83b907c());
        A_0.qhp("/CharStrings", headerBlock.dhn());
        A_0.qhp("/Encoding", glyphMap.dhn());
        A_0.qhp("fontdict begin", "/build { 0 begin /data exch def /width 1 def /height 0 def data aload pop");
        A_0.qho();
        A_0.WriteHeader();
    }

    protected override void __n9400f1b21cb527d7fa3d3eab() {
        StringBuilder stringBuilder = new StringBuilder(GetBaseName());
        if ((liu & (FontStyle.Bold | FontStyle.Italic)) == (FontStyle.Bold | FontStyle.Italic)) {
            stringBuilder.Append(" Bold Italic");
        } else if ((liu & FontStyle.Bold) == FontStyle.Bold) {
            stringBuilder.Append(" Bold");
        } else if ((liu & FontStyle.Italic) == FontStyle.Italic) {
            stringBuilder.Append(" Italic");
        }
        fontName = stringBuilder.ToString();
    }

    internal override string __nb17ef6d19c7a5b1ee83b907c() {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("<< ");
        for (char c = firstChar; c <= lastChar; c++) {
            if (usedGlyphs[(int)c]) {
                Glyph glyph = FontMetrics.uxn().pff((int)c);
                stringBuilder.Append(this.__nb17ef6d19c7a5b1ee83b907c(glyph.abjp()));
            } else {
                stringBuilder.Append("/zero 750 ");
            }
            if (c < lastChar) {
                stringBuilder.Append(">> ");
            }
        }
        stringBuilder.Append("/one 750 ");
        return stringBuilder.ToString();
    }

    private string GetBaseName() {
        string text = FontMetrics.uxk();
        if (text == null) {
            text = FontMetrics.uxh().Replace("AB", "");
        }
        return text;
    }

    internal override bool acyc() {
        return false;
    }

    internal static bool IsEncodable(string A_0) {
        for (int i = 0; i < A_0.Length; i++) {
            if (A_0[i] <= '\u0100') {
                continue;
            }
            return false;
        }
        return true;
    }
}
#endif

#if LANVODEX_024_COLOR_COPY // ScaleTransform2: a colour effect (scales one channel of a colour through MatrixBuilder, held nowhere) on ColorTransform; named by no compiled file (the compiled ScaleTransform2 names are PdfGraphicsAdapter/renderer methods)
internal class ScaleTransform2 : ColorTransform {
    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor A_0) {
        MatrixBuilder obj = new MatrixBuilder(A_0);
        obj.gjd(obj.gjd() * this.fqs().urz());
        return new ArgbColor(A_0.ltn(), obj.gjb());
    }

    protected override ColorEffect __n4e07408562bedb8b60ce05c1() {
        return new ScaleTransform2();
    }
}
#endif

// 024's rendering of the DrawingML scheme colour on Fill2 (held nowhere); the compiled copy is 015 ThemeColorFill.cs on ItemGroup (LanvoDex.Graphics.props).
#if LANVODEX_024_COLOR_COPY
internal class ThemeColorFill : Fill2 {
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor themeColor;

    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor Color {
        get { return themeColor; }
        set { themeColor = value; }
    }

    protected override ArgbColor ResolveColor(IThemeResolver A_0) {
        ColorValue2 obj = A_0.__n5feceb66ffc86f38d952786c(this.Color);
        return obj.__n6b86b273ff34fce19d6b804e(A_0, (IConverter)null);
    }

    public override ColorValue2 __n8527a891e224136950ff32ca() {
        ThemeColorFill spr = new ThemeColorFill();
        spr.Color = this.Color;
        this.__nef2d127de37b942baad06145(spr);
        return spr;
    }
}
#endif
