/*
 * Reads and writes fixed-layout binary records, and opens a file path as a fresh read stream.
 * Defines CSS property classes that each bind one PropertyType and can be built either from a name
 * token plus raw value tokens or from an already parsed value. Each property class has a private
 * parameterless constructor that its protected factory override uses to return an empty instance
 * of the same class, plus a CreateDefault or similar helper for the initial value. The two
 * shorthand classes, pause and padding, split their tokens into longhand declarations and throw
 * CssParseException when the value count does not fit.
 */
using System.Collections.Generic;
using System.IO;

internal partial class BlockRecord : RecordBase2 {
	internal RecordHeader Header() {
		// Hands back the header object made in the constructor, which ReadBody fills and WriteBody
		// serializes.
		return agfh;
	}
	protected override void ReadBody(BinaryReader reader) {
		// The body is a 16-bit value followed by the header's own encoding; WriteBody emits the
		// same two parts in the same order, so a change to one side must be mirrored on the other
		// or a round trip misaligns.
		agfg = reader.ReadUInt16();
		agfh.__n19581e27de7ced00ff1ce50b(reader);
	}
	protected override void WriteBody(BinaryWriter writer) {
		writer.Write(agfg);
		agfh.__n19581e27de7ced00ff1ce50b(writer);
	}
	public BlockRecord() {
		// Created up front so ReadBody and WriteBody always have a header to read into or write
		// from.
		agfh = new RecordHeader();
	}
}
internal partial class StyleFlagsRecord : RecordBase2 {
	internal static bool TestBit(uint value, int bit) {
		// For example, value 5 (binary 101) with bit 2 gives 5 & 4 = 4, which is nonzero, so true.
		return (value & (1u << bit)) != 0;
	}
	internal static long ExtractBits(uint value, int shift, int count) {
		// Shifts the wanted field down, then masks its low count bits; value 0x68 (binary 1101000)
		// with shift 3 and count 2 gives 13 & 3 = 1.
		return (value >> shift) & ((1 << count) - 1);
	}
	protected override void ReadFields(BinaryReader reader) {
		// Consumes a fixed 84-byte layout in one pass, so every read must stay in this order and
		// width. In this first word bits 0 to 2 are flags and bits 3-4 and 5-6 are two-bit fields;
		// bits 7 to 15 are not read.
		uint bits = reader.ReadUInt16();
		agfj = TestBit(bits, 0);
		agfk = TestBit(bits, 1);
		agfl = TestBit(bits, 2);
		agfm = (short)ExtractBits(bits, 3, 2);
		agfn = (short)ExtractBits(bits, 5, 2);
		bits = reader.ReadUInt16();
		// A 2-bit field and a 14-bit field together cover all 16 bits; for example 0x0007 gives
		// agfo = 3 and agfp = 1.
		agfo = (short)ExtractBits(bits, 0, 2);
		agfp = (int)ExtractBits(bits, 2, 14);
		bits = reader.ReadUInt16();
		// Bit 0, then bits 8 to 15; bits 1 to 7 of this word are not read.
		agfq = TestBit(bits, 0);
		agfr = TestBit(bits, 8);
		agfs = TestBit(bits, 9);
		agft = TestBit(bits, 10);
		agfu = TestBit(bits, 11);
		agfv = TestBit(bits, 12);
		agfw = TestBit(bits, 13);
		agfx = TestBit(bits, 14);
		agfy = TestBit(bits, 15);
		bits = reader.ReadUInt16();
		// Bits 6, 12 and 13 of this word are skipped.
		agfz = TestBit(bits, 0);
		agga = TestBit(bits, 1);
		aggb = TestBit(bits, 2);
		aggc = TestBit(bits, 3);
		aggd = TestBit(bits, 4);
		agge = TestBit(bits, 5);
		aggf = TestBit(bits, 7);
		aggg = TestBit(bits, 8);
		aggh = TestBit(bits, 9);
		aggi = TestBit(bits, 10);
		aggj = TestBit(bits, 11);
		aggk = TestBit(bits, 14);
		aggl = TestBit(bits, 15);
		bits = reader.ReadUInt16();
		// Only bits 0 to 11 are read; bits 12 to 15 are ignored.
		aggm = TestBit(bits, 0);
		aggn = TestBit(bits, 1);
		aggo = TestBit(bits, 2);
		aggp = TestBit(bits, 3);
		aggq = TestBit(bits, 4);
		aggr = TestBit(bits, 5);
		aggs = TestBit(bits, 6);
		aggt = TestBit(bits, 7);
		aggu = TestBit(bits, 8);
		aggv = TestBit(bits, 9);
		aggw = TestBit(bits, 10);
		aggx = TestBit(bits, 11);
		aggy = reader.ReadUInt16();
		// Read and dropped so the stream position stays aligned with the fields that follow.
		reader.ReadUInt16();
		aggz = reader.ReadUInt16();
		agha = reader.ReadUInt16();
		// Another discarded 16-bit value that keeps the following byte arrays at their offsets.
		reader.ReadUInt16();
		// Three 4-byte blocks are stored raw, without interpretation.
		aghb = reader.ReadBytes(4);
		aghc = reader.ReadBytes(4);
		aghd = reader.ReadBytes(4);
		aghe = reader.ReadInt16();
		aghf = reader.ReadInt32();
		aghg = reader.ReadInt32();
		aghh = reader.ReadInt32();
		aghi = reader.ReadInt16();
		aghj = reader.ReadInt32();
		bits = reader.ReadUInt16();
		// Same 2-bit plus 14-bit split as the second word.
		aghk = (short)ExtractBits(bits, 0, 2);
		aghl = (int)ExtractBits(bits, 2, 14);
		bits = reader.ReadUInt16();
		aghm = (short)ExtractBits(bits, 0, 2);
		// Fields of 2, 4 and 4 bits, then flags at bits 10, 11, 12 and 15; bits 13 and 14 are left
		// unread.
		aghn = (short)ExtractBits(bits, 2, 4);
		agho = (short)ExtractBits(bits, 6, 4);
		aghp = TestBit(bits, 10);
		aghq = TestBit(bits, 11);
		aghr = TestBit(bits, 12);
		aghs = TestBit(bits, 15);
		aght = reader.ReadInt32();
		aghu = reader.ReadInt32();
		aghv = reader.ReadInt32();
		aghw = reader.ReadInt16();
		aghx = reader.ReadInt32();
		aghy = reader.ReadInt32();
		aghz = reader.ReadInt32();
		bits = reader.ReadUInt16();
		// Splits the last word into 3, 9 and 2 bits plus flags 14 and 15, covering all 16 bits;
		// for example 0x0019 gives agia = 1 and agib = 3.
		agia = (short)ExtractBits(bits, 0, 3);
		agib = (short)ExtractBits(bits, 3, 9);
		agic = (short)ExtractBits(bits, 12, 2);
		agid = TestBit(bits, 14);
		agie = TestBit(bits, 15);
	}
	public StyleFlagsRecord() {
	}
}
internal partial class FileSource : StreamSource {
	/// <summary>
	/// Leaves the path unset; only code inside the class can create an instance this way.
	/// </summary>
	private FileSource() {
	}
	public FileSource(string path) {
		agpu = path;
	}
	public string GetFilePath() {
		return agpu;
	}
	public void SetFilePath(string path) {
		agpu = path;
	}
	public override Stream OpenStream() {
		// Opens a new read-only stream on every call, which the caller owns and must dispose; a
		// missing file surfaces as the usual file-open exception at this point, not at
		// construction.
		return File.OpenRead(agpu);
	}
	public override object Clone() {
		// Copies only the path, so the clone opens its own independent streams.
		return new FileSource(agpu);
	}
}
internal class SelectorMatcher : ElementMatcherBase {
	public SelectorMatcher(ComponentValue2 selector) : base(selector) {
	}
	internal override bool __n5feceb66ffc86f38d952786c(ElementContext2 context) {
		// Passes the value from the context's afse() together with the context itself to the
		// inherited nnh, whose result decides the match.
		return nnh(context.afse(), context);
	}
}
internal class WidthProperty : CssProperty<LengthValue> {
	/// <summary>
	/// Builds the property from its name token and the raw value tokens, which the base class
	/// parses.
	/// </summary>
	internal WidthProperty(ComponentValue2 name, IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Width, name, values) {
	}
	/// <summary>
	/// Builds the property around an already parsed length, bypassing token parsing.
	/// </summary>
	internal WidthProperty(LengthValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Width, value) {
	}
	private WidthProperty() {
	}
	protected override CssProperty<LengthValue> __n5feceb66ffc86f38d952786c() {
		// Returns an empty instance of the same class through the private constructor.
		return new WidthProperty();
	}
	public static WidthProperty CreateDefault() {
		// The initial width is whatever LengthValue.kww() produces.
		return new WidthProperty(LengthValue.kww());
	}
}
/// <summary>
/// Keyword-valued property whose default is Normal.
/// </summary>
internal class UnicodeBidiProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.UnicodeBidi> {
	internal UnicodeBidiProperty(ComponentValue2 name, IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.UnicodeBidi, name, values) {
	}
	internal UnicodeBidiProperty(LanvoDex.General.Paper.Css.Model.UnicodeBidi value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.UnicodeBidi, value) {
	}
	private UnicodeBidiProperty() {
	}
	protected override CssProperty<CssValue2<LanvoDex.General.Paper.Css.Model.UnicodeBidi>> __n5feceb66ffc86f38d952786c() {
		return new UnicodeBidiProperty();
	}
	public static UnicodeBidiProperty CreateDefault() {
		return new UnicodeBidiProperty(LanvoDex.General.Paper.Css.Model.UnicodeBidi.Normal);
	}
}
/// <summary>
/// Keyword-valued property whose default is Normal.
/// </summary>
internal class TextWrapProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.TextWrap> {
	internal TextWrapProperty(ComponentValue2 name, IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextWrap, name, values) {
	}
	internal TextWrapProperty(LanvoDex.General.Paper.Css.Model.TextWrap value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextWrap, value) {
	}
	private TextWrapProperty() {
	}
	protected override CssProperty<CssValue2<LanvoDex.General.Paper.Css.Model.TextWrap>> __n5feceb66ffc86f38d952786c() {
		return new TextWrapProperty();
	}
	public static TextWrapProperty CreateDefault() {
		return new TextWrapProperty(LanvoDex.General.Paper.Css.Model.TextWrap.Normal);
	}
}
/// <summary>
/// Keyword-valued property whose default is Solid.
/// </summary>
internal class TextDecorationStyleProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.TextDecorationStyle> {
	internal TextDecorationStyleProperty(ComponentValue2 name, IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationStyle, name, values) {
	}
	internal TextDecorationStyleProperty(LanvoDex.General.Paper.Css.Model.TextDecorationStyle value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationStyle, value) {
	}
	private TextDecorationStyleProperty() {
	}
	protected override CssProperty<CssValue2<LanvoDex.General.Paper.Css.Model.TextDecorationStyle>> __n5feceb66ffc86f38d952786c() {
		return new TextDecorationStyleProperty();
	}
	public static TextDecorationStyleProperty CreateDefault() {
		return new TextDecorationStyleProperty(LanvoDex.General.Paper.Css.Model.TextDecorationStyle.Solid);
	}
}
internal class PauseProperty : ShorthandPropertyBase {
	internal PauseProperty(ComponentValue2 name, IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Pause, name, values) {
	}
	private PauseProperty() {
	}
	/// <summary>
	/// Expands the shorthand into separate before and after declarations appended to the given
	/// list, which is also returned. One value sets both sides; two values go in order, so 1s 2s
	/// gives before 1s and after 2s. Zero values or more than two throw CssParseException carrying
	/// the property name.
	/// </summary>
	protected override DeclarationList __n5feceb66ffc86f38d952786c(IList<ComponentValue2> values, DeclarationList declarations) {
		if (values.Count == 1) {
			declarations.Add(new PauseBeforeDeclaration(ilz(), new ComponentValue2[] { values[0] }));
			declarations.Add(new PauseAfterProperty(ilz(), new ComponentValue2[] { values[0] }));
		} else if (values.Count == 2) {
			declarations.Add(new PauseBeforeDeclaration(ilz(), new ComponentValue2[] { values[0] }));
			declarations.Add(new PauseAfterProperty(ilz(), new ComponentValue2[] { values[1] }));
		} else {
			throw new CssParseException(ilz());
		}
		return declarations;
	}
	protected override DeclarationList CreateDefaultValues() {
		// Defaults are one before and one after declaration, each built by its own longhand's
		// factory.
		DeclarationList list = new DeclarationList();
		list.Add(PauseBeforeDeclaration.akkf());
		list.Add(PauseAfterProperty.CreateDefault());
		return list;
	}
	protected override CssProperty<BorderWidthValue2> __n5feceb66ffc86f38d952786c() {
		return new PauseProperty();
	}
}
/// <summary>
/// Keyword-valued property whose default is Start.
/// </summary>
internal class PagePolicyProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.PagePolicy> {
	internal PagePolicyProperty(ComponentValue2 name, IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PagePolicy, name, values) {
	}
	internal PagePolicyProperty(LanvoDex.General.Paper.Css.Model.PagePolicy value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PagePolicy, value) {
	}
	private PagePolicyProperty() {
	}
	protected override CssProperty<CssValue2<LanvoDex.General.Paper.Css.Model.PagePolicy>> __n5feceb66ffc86f38d952786c() {
		return new PagePolicyProperty();
	}
	public static PagePolicyProperty CreateDefault() {
		return new PagePolicyProperty(LanvoDex.General.Paper.Css.Model.PagePolicy.Start);
	}
}
/// <summary>
/// Keyword-valued property whose default is Auto.
/// </summary>
internal class PageBreakBeforeProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.PageBreak> {
	internal PageBreakBeforeProperty(ComponentValue2 name, IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PageBreakBefore, name, values) {
	}
	internal PageBreakBeforeProperty(LanvoDex.General.Paper.Css.Model.PageBreak value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PageBreakBefore, value) {
	}
	private PageBreakBeforeProperty() {
	}
	protected override CssProperty<CssValue2<LanvoDex.General.Paper.Css.Model.PageBreak>> __n5feceb66ffc86f38d952786c() {
		return new PageBreakBeforeProperty();
	}
	public static PageBreakBeforeProperty CreateDefault() {
		return new PageBreakBeforeProperty(LanvoDex.General.Paper.Css.Model.PageBreak.Auto);
	}
}
internal class PaddingProperty : ShorthandPropertyBase {
	internal PaddingProperty(ComponentValue2 name, IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Padding, name, values) {
	}
	private PaddingProperty() {
	}
	protected override DeclarationList __n5feceb66ffc86f38d952786c(IList<ComponentValue2> values, DeclarationList declarations) {
		// An empty value list is rejected before grouping, so TokenGroups.unt never sees it.
		if (values.Count == 0) {
			throw new CssParseException(ilz());
		}
		// Works on token groups rather than raw tokens, so one side's value can span several
		// tokens.
		IList<IList<ComponentValue2>> groups = TokenGroups.unt(values);
		// Groups map to sides by count: one sets all four; two give top/bottom then left/right;
		// three give top, left/right, bottom; four go clockwise as top, right, bottom, left. For
		// example 1px 2px 3px yields top 1px, left and right 2px, bottom 3px, and five or more
		// groups throw.
		if (groups.Count == 1) {
			declarations.Add(new PaddingTopProperty(ilz(), groups[0]));
			declarations.Add(new PaddingBottomDeclaration(ilz(), groups[0]));
			declarations.Add(new PaddingLeftProperty(ilz(), groups[0]));
			declarations.Add(new PaddingRightDeclaration(ilz(), groups[0]));
		} else if (groups.Count == 2) {
			declarations.Add(new PaddingTopProperty(ilz(), groups[0]));
			declarations.Add(new PaddingBottomDeclaration(ilz(), groups[0]));
			declarations.Add(new PaddingLeftProperty(ilz(), groups[1]));
			declarations.Add(new PaddingRightDeclaration(ilz(), groups[1]));
		} else if (groups.Count == 3) {
			declarations.Add(new PaddingTopProperty(ilz(), groups[0]));
			declarations.Add(new PaddingBottomDeclaration(ilz(), groups[2]));
			declarations.Add(new PaddingLeftProperty(ilz(), groups[1]));
			declarations.Add(new PaddingRightDeclaration(ilz(), groups[1]));
		} else if (groups.Count == 4) {
			declarations.Add(new PaddingTopProperty(ilz(), groups[0]));
			declarations.Add(new PaddingBottomDeclaration(ilz(), groups[2]));
			declarations.Add(new PaddingLeftProperty(ilz(), groups[3]));
			declarations.Add(new PaddingRightDeclaration(ilz(), groups[1]));
		} else {
			throw new CssParseException(ilz());
		}
		return declarations;
	}
	protected override DeclarationList CreateDefaultValues() {
		// One default declaration per side, each taken from its longhand's own factory.
		DeclarationList list = new DeclarationList();
		list.Add(PaddingTopProperty.CreateDefault());
		list.Add(PaddingBottomDeclaration.sve());
		list.Add(PaddingLeftProperty.CreateDefault());
		list.Add(PaddingRightDeclaration.akkg());
		return list;
	}
	protected override CssProperty<BorderWidthValue2> __n5feceb66ffc86f38d952786c() {
		return new PaddingProperty();
	}
}
/// <summary>
/// Keyword-valued property whose default is ExcludeRuby.
/// </summary>
internal class LineStackingRubyProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.LineStackingRuby> {
	internal LineStackingRubyProperty(ComponentValue2 name, IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineStackingRuby, name, values) {
	}
	internal LineStackingRubyProperty(LanvoDex.General.Paper.Css.Model.LineStackingRuby value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineStackingRuby, value) {
	}
	private LineStackingRubyProperty() {
	}
	protected override CssProperty<CssValue2<LanvoDex.General.Paper.Css.Model.LineStackingRuby>> __n5feceb66ffc86f38d952786c() {
		return new LineStackingRubyProperty();
	}
	public static LineStackingRubyProperty CreateDefault() {
		return new LineStackingRubyProperty(LanvoDex.General.Paper.Css.Model.LineStackingRuby.ExcludeRuby);
	}
}
internal class LineHeightProperty : CssProperty<LineHeightValue> {
	internal LineHeightProperty(ComponentValue2 name, IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineHeight, name, values) {
	}
	internal LineHeightProperty(LineHeightValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineHeight, value) {
	}
	private LineHeightProperty() {
	}
	protected override CssProperty<LineHeightValue> __n5feceb66ffc86f38d952786c() {
		return new LineHeightProperty();
	}
	public static LineHeightProperty CreateDefault() {
		// The initial line height is whatever LineHeightValue.aamp() produces.
		return new LineHeightProperty(LineHeightValue.aamp());
	}
}
/// <summary>
/// Keyword-valued property whose default is Auto.
/// </summary>
internal class LineBreakProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.LineBreak> {
	internal LineBreakProperty(ComponentValue2 name, IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineBreak, name, values) {
	}
	internal LineBreakProperty(LanvoDex.General.Paper.Css.Model.LineBreak value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineBreak, value) {
	}
	private LineBreakProperty() {
	}
	protected override CssProperty<CssValue2<LanvoDex.General.Paper.Css.Model.LineBreak>> __n5feceb66ffc86f38d952786c() {
		return new LineBreakProperty();
	}
	public static LineBreakProperty CreateDefault() {
		return new LineBreakProperty(LanvoDex.General.Paper.Css.Model.LineBreak.Auto);
	}
}
/// <summary>
/// Keyword-valued property whose default is Nowrap.
/// </summary>
internal class FlexWrapProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.FlexWrap> {
	internal FlexWrapProperty(ComponentValue2 name, IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FlexWrap, name, values) {
	}
	internal FlexWrapProperty(LanvoDex.General.Paper.Css.Model.FlexWrap value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FlexWrap, value) {
	}
	private FlexWrapProperty() {
	}
	protected override CssProperty<CssValue2<LanvoDex.General.Paper.Css.Model.FlexWrap>> __n5feceb66ffc86f38d952786c() {
		return new FlexWrapProperty();
	}
	public static FlexWrapProperty CreateDefault() {
		return new FlexWrapProperty(LanvoDex.General.Paper.Css.Model.FlexWrap.Nowrap);
	}
}
internal class DropInitialValueProperty : CssProperty<DropInitialValue> {
	internal DropInitialValueProperty(ComponentValue2 name, IList<ComponentValue2> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialValue, name, values) {
	}
	internal DropInitialValueProperty(DropInitialValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialValue, value) {
	}
	private DropInitialValueProperty() {
	}
	internal override DropInitialValue __n5feceb66ffc86f38d952786c(IList<ComponentValue2> values) {
		// Overrides value parsing: a token reader over this property's name and the tokens yields
		// the result of aaow(), which is wrapped in a DropInitialValue; any parse failure comes
		// from the reader.
		CssTokenReader reader = new CssTokenReader(ilz(), values);
		return new DropInitialValue(reader.aaow());
	}
	protected override CssProperty<DropInitialValue> __n5feceb66ffc86f38d952786c() {
		return new DropInitialValueProperty();
	}
	public static DropInitialValueProperty CreateDefault() {
		// The initial value is whatever DropInitialValue.wjl() produces.
		return new DropInitialValueProperty(DropInitialValue.wjl());
	}
}
