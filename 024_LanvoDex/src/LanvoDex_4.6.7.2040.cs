/// <summary>
/// Holds several independent helpers. ValueRecord exposes one unsigned flag word as a single
/// formatted field with no children, and NumberParser tests bytes and strings for numeric content.
/// FontObject fills its font fields from either a 16-bit or a 32-bit record layout, then derives a
/// size and style from them to request a font handle. RecordSerializer walks a keyed element stream
/// held in its oky field and copies named numeric values into node setters. TableReader scans a
/// sequence of length-prefixed subtables and gathers value pairs from the accepted ones into one
/// shared Hashtable.
/// </summary>
internal class ValueRecord : RecordBase3, IValueRecord {
    private uint flags;
    public uint Flags {
        get { return this.flags; }
        set { this.flags = value; }
    }
    internal ValueRecord() {
    }
    
    internal ValueRecord(uint flags) {
        this.flags = flags;
    }
    
    public string FormatFlags() {
        return string.Format(LanvoDex.Actions.PdfNamedAction.b("ėҘټਲᵲᑴ셲즸同\udfe8⃪⅜⃛ⰕⰝⰏⲁⰔϦだー\u3041㈫㈭㈪㈮〼㄰㘺㘺㈰㐲㠴㤶", 15), this.flags);
    }
    
    public FieldEntry[] BuildItems() {
        return new FieldEntry[] { new FieldEntry(LanvoDex.Actions.PdfNamedAction.b("䰘ᘚĜ", 7), this.FormatFlags()) };
    }
    
    public ChildRecord[] GetChildren() {
        return new ChildRecord[] { };
    }
}
internal class NumberParser {
    
    /// <summary>
    /// Byte 45 is ASCII '-'; a minus sign counts only when a numeric byte follows it, so a '-' in
    /// the last slot returns false. The index must already be within the array.
    /// </summary>
    public static bool IsNumberStart(byte[] data, int index) {
        if (data[index] == 45) {
            if (index + 1 > data.Length - 1) {
                return false;
            }
            return NumberParser.IsNumberByte(data[index + 1]);
        }
        return NumberParser.IsNumberByte(data[index]);
    }
    
    public static string NormalizeDecimal(string value) {
        return value.Replace(LanvoDex.Actions.PdfNamedAction.b("堜", 3), System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator).Replace(LanvoDex.Actions.PdfNamedAction.b("堜", 3), System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
    }
    
    /// <summary>
    /// The starting value is never returned: double.TryParse writes 0 into result when parsing
    /// fails, so an unparsable string yields 0.
    /// </summary>
    public static double ParseNumber(string value) {
        double result = -1.7976931348623157E+308;
        double.TryParse(NumberParser.NormalizeDecimal(value.ToString()), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);
        return result;
    }
    
    /// <summary>
    /// Decodes the single byte as ASCII and parses it with the current culture, so a digit such as
    /// '7' passes while a lone '-' does not.
    /// </summary>
    private static bool IsNumberByte(byte value) {
        double num = default(double);
        return double.TryParse(System.Text.Encoding.ASCII.GetString(new byte[] { value }), out num);
    }
}
internal class FontObject : MetaObject {
    public const string DefaultFontName = "Microsoft Sans Serif";
    public const float DefaultFontSize = 12f;
    /// <summary>
    /// The fields below are filled only by the two Read overloads; the default constructor leaves
    /// the numeric ones at zero and the style Regular.
    /// </summary>
    private int charSet;
    private int escapement;
    private string faceName;
    private System.Drawing.FontStyle style;
    private int height;
    private int fontHeight;
    private bool italic;
    private bool strikeout;
    private bool underline;
    private int weight;
    internal FontObject() {
        this.fontHeight = 0;
        this.escapement = 0;
        this.weight = 0;
        this.style = System.Drawing.FontStyle.Regular;
        this.italic = false;
        this.underline = false;
        this.strikeout = false;
        this.faceName = LanvoDex.Actions.PdfNamedAction.b("杖᱗Șᑚᱜ౞ɠד㍦㍘㜪㌬㍮㥰㜲㜴㔶㝸㙺㉼㡾㉢崴ᝆ刊挬榮烰䙲爴猶紸盺譼百＀くŀԂ正䛆崈供楌、ㄾ唀健奂射堆", 17);
    }
    
    /// <summary>
    /// The charset is passed with 1252 as the second argument to spr1029.abeh, and the returned
    /// number is used as the code page. It therefore depends on charSet having been read first.
    /// </summary>
    internal System.Text.Encoding Encoding {
        get {
            int num = spr1029.abeh(this.CharSet, 1252);
            return System.Text.Encoding.GetEncoding(num);
        }
    }
    
    /// <summary>
    /// Derived from escapement divided by ten, so an escapement of 120 gives 12.
    /// </summary>
    internal float Size {
        get { return (float)this.escapement / 10f; }
    }
    
    internal string FaceName {
        get { return this.faceName; }
        set { this.faceName = value; }
    }
    
    internal int CharSet {
        get { return this.charSet; }
    }
    
    LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType MetaObject.ObjectType {
        get { return LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfGdiObjectType.Font; }
    }
    
    public int Height {
        get { return this.height; }
        set { this.height = value; }
    }
    
    /// <summary>
    /// Reads the 16-bit layout. The discarded reads keep the stream aligned with the skipped
    /// fields. The charset must be stored before the face name is read, because the name is decoded
    /// through Encoding, which depends on it.
    /// </summary>
    internal void Read(CompactReader reader) {
        this.fontHeight = reader.ReadInt16();
        reader.ReadInt16();
        this.escapement = reader.ReadInt16();
        reader.ReadInt16();
        this.weight = (int)reader.ReadInt16();
        this.italic = reader.ReadBoolean();
        this.underline = reader.ReadBoolean();
        this.strikeout = reader.ReadBoolean();
        this.charSet = (int)reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        this.SetFaceName(reader.oaw(32, this.Encoding));
    }
    
    /// <summary>
    /// Reads the 32-bit layout, which also carries Height. The same fields are skipped as in the
    /// 16-bit reader, and the face name is read with 32 passed and no encoding.
    /// </summary>
    internal void Read(ExtendedReader reader) {
        this.height = reader.ReadInt32();
        this.fontHeight = reader.ReadInt32();
        reader.ReadInt32();
        this.escapement = reader.ReadInt32();
        reader.ReadInt32();
        this.weight = reader.ReadInt32();
        this.italic = reader.ReadBoolean();
        this.underline = reader.ReadBoolean();
        this.strikeout = reader.ReadBoolean();
        this.charSet = (int)reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        reader.ReadByte();
        this.SetFaceName(reader.aofm(32));
    }
    
    /// <summary>
    /// The raw name is passed through two converters before the prefix check, so the check sees the
    /// converted text.
    /// </summary>
    private void SetFaceName(string name) {
        name = StreamConverter.abcs(name);
        name = NameUnescaper.aexe(name);
        this.faceName = name;
        this.AdjustForPrefix();
    }
    
    /// <summary>
    /// When the name starts with the one-character prefix, the height is scaled to 80 percent and
    /// the prefix is removed. For example, a fontHeight of 20 becomes MathUtil.ajev(16.0) and the
    /// name loses its first character. Calling it again on a name that still starts with the prefix
    /// would scale the height again.
    /// </summary>
    private void AdjustForPrefix() {
        if (this.faceName.StartsWith(LanvoDex.Actions.PdfNamedAction.b("䘖", 15))) {
            this.fontHeight = MathUtil.ajev((double)this.fontHeight * 0.8);
            this.faceName = this.faceName.Substring(1, this.faceName.Length - 1);
        }
    }
    
    internal FontHandle CreateFont() {
        return FontFactory.wnk().__n5feceb66ffc86f38d952786c(this.faceName, this.GetFontSize(), this.GetStyle(), LanvoDex.Actions.PdfNamedAction.b("夨怪歲ŭ㗂綄ͦ㷈孊禌", 6));
    }
    
    /// <summary>
    /// Once any flag has been set, the computed style is cached in the field and returned unchanged
    /// on later calls. A weight of 700 or more counts as bold, so a weight of 700 with italic set
    /// yields Bold | Italic. When no flag applies, the style stays Regular and is recomputed on
    /// each call.
    /// </summary>
    private System.Drawing.FontStyle GetStyle() {
        if (this.style != System.Drawing.FontStyle.Regular) {
            return this.style;
        }
        if (this.weight >= 700) {
            this.style |= System.Drawing.FontStyle.Bold;
        }
        if (this.strikeout) {
            this.style |= System.Drawing.FontStyle.Strikeout;
        }
        if (this.underline) {
            this.style |= System.Drawing.FontStyle.Underline;
        }
        if (this.italic) {
            this.style |= System.Drawing.FontStyle.Italic;
        }
        return this.style;
    }
    
    /// <summary>
    /// Negative heights are made positive, so -16 gives 16. A height of zero falls back to the
    /// 12-point default.
    /// </summary>
    private float GetFontSize() {
        if (this.fontHeight != 0) {
            return (float)System.Math.Abs(this.fontHeight);
        }
        return 12f;
    }
}
internal class RecordSerializer : SerializerBase, ISerializer {
    public RecordSerializer(ParseContext context) : 
            base(context) {
    }
    
    /// <summary>
    /// Returns null without touching the key unless the current element name matches. Otherwise the
    /// key is stored in oky, and the read helpers take all their input from that stored key.
    /// </summary>
    public ItemNode ReadItem(LookupKey key) {
        if (key.ofi() != LanvoDex.Actions.PdfNamedAction.b("夨扪欬橮", 12)) {
            return null;
        }
        this.oky = key;
        ItemNode node = new ItemNode();
        this.ReadItemContent(node);
        return node;
    }
    
    public StyledNode ReadBlock(LookupKey key) {
        if (key.ofi() != LanvoDex.Actions.PdfNamedAction.b("夨扪欬", 10)) {
            return null;
        }
        this.oky = key;
        StyledNode node = new StyledNode();
        this.ReadStyledContent(node);
        return node;
    }
    
    /// <summary>
    /// The transform is read from the opening element before the loop. The loop then runs while ofn
    /// reports that the closing name has not been reached. Unnamed entries and unmatched names are
    /// both passed to old, so each pass consumes input.
    /// </summary>
    private void ReadItemContent(ItemNode node) {
        this.ReadTransform(node);
        while (this.oky.ofn(LanvoDex.Actions.PdfNamedAction.b("夨扪欬橮", 16))) {
            string text = this.oky.ofi();
            if (text == null) {
                this.old();
            }
            else if (text == LanvoDex.Actions.PdfNamedAction.b("夨扪欬橮", 16)) {
                this.ReadPosition((StyledNode)node);
            }
            else if (text == LanvoDex.Actions.PdfNamedAction.b("夨扪欬橮", 16)) {
                this.ReadExtent((StyledNode)node);
            }
            else if (text == LanvoDex.Actions.PdfNamedAction.b("夨扪欬橮", 16)) {
                node.amrm(this.oky.ofj(LanvoDex.Actions.PdfNamedAction.b("夨扪欬橮", 16), 0.0));
                node.amro(this.oky.ofj(LanvoDex.Actions.PdfNamedAction.b("夨扪欬橮", 16), 0.0));
            }
            else if (text == LanvoDex.Actions.PdfNamedAction.b("夨扪欬橮", 16)) {
                node.amrq(this.oky.ofj(LanvoDex.Actions.PdfNamedAction.b("夨扪欬橮", 16), 0.0));
                node.amrt(this.oky.ofj(LanvoDex.Actions.PdfNamedAction.b("夨扪欬橮", 16), 0.0));
            }
            else {
                this.old();
            }
        }
    }
    
    /// <summary>
    /// The end name is captured before ReadTransform, so the loop stops at the end of the same
    /// element it started on, whatever the transform read consumes.
    /// </summary>
    private void ReadStyledContent(StyledNode node) {
        string endName = this.oky.ofi();
        this.ReadTransform(node);
        while (this.oky.ofn(endName)) {
            string text = this.oky.ofi();
            if (text == null) {
                this.old();
            }
            else if (text == LanvoDex.Actions.PdfNamedAction.b("夨扪欬橮", 5)) {
                this.ReadPosition(node);
            }
            else if (text == LanvoDex.Actions.PdfNamedAction.b("夨扪欬橮", 5)) {
                this.ReadExtent(node);
            }
            else {
                this.old();
            }
        }
    }
    
    /// <summary>
    /// The first value is read with false as its default. The third value is run through Angle.aojz
    /// before it is stored.
    /// </summary>
    private void ReadTransform(StyledNode node) {
        node.amqs(this.oky.ofj(LanvoDex.Actions.PdfNamedAction.b("䈨喪嘬娮㈰嬲櫴䚶礸㠺㜼刾⸀㜂㜄崆㌈㰊㰌𤎎倐㔒尔ᔖ嬘的儜吞尠. 䰢.䤠ᠤ䠦岨⠪䌬刮唰۲", 13), false));
        node.amqu(this.oky.ofj(LanvoDex.Actions.PdfNamedAction.b("䈨喪嘬娮㈰嬲櫴䚶礸㠺㜼刾⸀㜂㜄崆㌈㰊㰌𤎎倐㔒尔ᔖ嬘的儜吞尠. 䰢.䤠ᠤ䠦岨⠪䌬刮唰۲", 13), false));
        node.amqu(Angle.aojz(this.oky.ofj(LanvoDex.Actions.PdfNamedAction.b("䈨喪嘬娮㈰嬲櫴䚶礸㠺㜼刾⸀㜂㜄崆㌈㰊㰌𤎎倐㔒尔ᔖ嬘的儜吞尠. 䰢.䤠ᠤ䠦岨⠪䌬刮唰۲", 13), 0.0)));
    }
    
    /// <summary>
    /// Both extent values default to 0.0 when absent.
    /// </summary>
    private void ReadExtent(StyledNode node) {
        node.amrb(this.oky.ofj(LanvoDex.Actions.PdfNamedAction.b("䈨喪嘬娮㈰嬲櫴䚶礸㠺㜼刾⸀㜂㜄崆㌈㰊㰌𤎎倐㔒尔ᔖ嬘的儜吞尠. 䰢.䤠ᠤ䠦岨(", 3), 0.0));
        node.amrd(this.oky.ofj(LanvoDex.Actions.PdfNamedAction.b("䈨喪嘬娮㈰嬲櫴䚶礸㠺㜼刾⸀㜂㜄崆㌈㰊㰌𤎎倐㔒尔ᔖ嬘的儜吞尠. 䰢.䤠ᠤ䠦岨(", 3), 0.0));
    }
    
    /// <summary>
    /// Both position values default to 0.0 when absent.
    /// </summary>
    private void ReadPosition(StyledNode node) {
        node.amqx(this.oky.ofj(LanvoDex.Actions.PdfNamedAction.b("䈨喪嘬娮㈰嬲櫴䚶礸㠺㜼刾⸀㜂㜄崆㌈㰊㰌𤎎倐㔒尔ᔖ嬘的儜吞尠. 䰢.䤠ᠤ䠦岨⠪", 13), 0.0));
        node.amqz(this.oky.ofj(LanvoDex.Actions.PdfNamedAction.b("䈨喪嘬娮㈰嬲櫴䚶礸㠺㜼刾⸀㜂㜄崆㌈㰊㰌𤎎倐㔒尔ᔖ嬘的儜吞尠. 䰢.䤠ᠤ䠦岨⠪", 13), 0.0));
    }
}
internal class TableReader {
    /// <summary>
    /// Bit masks tested on a subtable's coverage word. The format number is stored separately in
    /// the high byte.
    /// </summary>
    private const int CoverageHorizontal = 1;
    private const int CoverageMinimum = 2;
    private const int CoverageCrossStream = 4;
    private readonly System.Collections.Hashtable table;
    public TableReader(System.Collections.Hashtable table) {
        this.table = table;
    }
    
    public TableReader() : 
            this(new System.Collections.Hashtable()) {
    }
    
    public System.Collections.Hashtable Table {
        get { return this.table; }
    }
    
    /// <summary>
    /// The first header value is discarded and the second gives the subtable count. Each subtable's
    /// start position is saved before its header is read. The stream is then set to start plus
    /// length, whether or not the subtable was parsed, so unsupported subtables are skipped and the
    /// declared length includes the header. For example, coverage 0x0001 means format 0 and
    /// horizontal, so its pairs are read, while coverage 0x0201 means format 2 and is skipped.
    /// </summary>
    public static TableReader Read(ByteSource source) {
        source.abfg();
        int num = source.abfg();
        System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
        for (int i = 0; i < num; i++) {
            long position = source.abfb().Position;
            source.abfg();
            int length = source.abfg();
            int coverage = source.abfg();
            bool horizontal = FlagHelper.abet(coverage, CoverageHorizontal);
            bool minimum = FlagHelper.abet(coverage, CoverageMinimum);
            bool crossStream = FlagHelper.abet(coverage, CoverageCrossStream);
            int format = (coverage & 65280) >> 8;
            if (format == 0 && horizontal && !minimum && !crossStream) {
                TableReader.ReadPairs(source, hashtable);
            }
            source.abfb().Position = position + (long)length;
        }
        return new TableReader(hashtable);
    }
    
    /// <summary>
    /// Reads the pair count, skips three header values, then reads each pair as left, right and
    /// value. The Hashtable is shared across subtables, so a repeated pair keeps the last value
    /// stored for it.
    /// </summary>
    private static void ReadPairs(ByteSource source, System.Collections.Hashtable pairs) {
        int count = source.abfg();
        source.abfg();
        source.abfg();
        source.abfg();
        for (int i = 0; i < count; i++) {
            int left = source.abfg();
            int right = source.abfg();
            int value = (int)source.abff();
            pairs[new PairKey(left, right)] = value;
        }
    }
}
