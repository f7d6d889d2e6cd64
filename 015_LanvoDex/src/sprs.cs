/*
 * Groups font-table and CSS pieces. One table reads glyph offsets from a binary reader, keeps them
 * as integers and writes them back either halved or in full. Beside it are a character-map subtype
 * keyed by platform and encoding ids, and a serializer that collects glyph ids into a sorted list
 * before passing them to a writer. A document fragment node is bound to its owning document. The
 * CSS side has a position-keyword parser that falls back to a length parser, two nth selectors,
 * color and ruby-position properties with fixed defaults, and the font-variant shorthand, which
 * splits its tokens into six sub-properties. Write's output form depends on Enabled, which Run
 * recomputes from the current offsets, so Run belongs after the offsets change and before Write.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Dom;


/// <summary>
/// Offsets are always held at full size in Buffer; Enabled only selects how Write emits them, so
/// the two formats share one in-memory form.
/// </summary>
internal class LocaTable : EncoderBase{
    /// <summary>
    /// 131070 is twice 65535, so any even offset up to it still fits in 65535 once Write halves it.
    /// </summary>
    private const int MaxShortOffset = 131070;
    private bool enabled;
    private readonly BitReader2 buffer = new BitReader2();

    public LocaTable() {
    }

    public LocaTable(bool enabled) {
        SetEnabled(enabled);
    }

    public bool Enabled {
        get { return enabled; }
    }

    public void SetEnabled(bool value) {
        enabled = value;
    }

    public BitReader2 Buffer {
        get { return buffer; }
    }

    /// <summary>
    /// Reads rather than writes: each stored entry becomes a full offset, and length is a byte
    /// count divided by the entry size.
    /// </summary>
    public static LocaTable Encode(BinaryValueReader reader, uint length, bool shortFormat) {
        LocaTable table = new LocaTable(shortFormat);
        if (shortFormat) {
            // Short entries are two bytes and hold half the offset, so each is doubled on read;
            // for length 8 this reads 4 values, and a stored 10 becomes 20.
            int count = (int)(length / 2u);
            for (int i = 0; i < count; i++) {
                table.Buffer.ᜂ(reader.ReadUnsignedShort() * 2);
            }
        } else {
            // Long entries are four bytes and are kept as read, so length 8 yields 2 offsets.
            int count = (int)(length / 4u);
            for (int i = 0; i < count; i++) {
                table.Buffer.ᜂ(reader.ReadSignedInt());
            }
        }
        return table;
    }

    internal override void Write(BinaryOutput output) {
        for (int i = 0; i < Buffer.ᜆ(); i++) {
            if (Enabled) {
                // Halving mirrors the doubling in Encode, so a round trip in short form returns
                // the same offsets.
                output.ᜃ(Buffer.ᜅ(i) / 2);
            } else {
                output.ᜂ(Buffer.ᜅ(i));
            }
        }
    }

    /// <summary>
    /// Chooses short form only when every offset survives halving: one odd offset forces the long
    /// form at once, since dividing it by two would drop its low bit.
    /// </summary>
    public void Run() {
        int maxOffset = 0;
        for (int i = 0; i < Buffer.ᜆ(); i++) {
            if (Buffer.ᜅ(i) % 2 != 0) {
                SetEnabled(false);
                return;
            }
            maxOffset = Math.Max(maxOffset, Buffer.ᜅ(i));
        }
        // Example: offsets 0, 40 and 131072 are all even, but 131072 exceeds the limit, so the
        // long form is used; an empty buffer leaves maxOffset at 0 and picks short.
        SetEnabled(maxOffset <= MaxShortOffset);
    }
}
/// <summary>
/// Immutable set of four integer edges; values are stored as given, with no ordering check between
/// left and right or top and bottom.
/// </summary>
internal class EdgeBox{
    private readonly int left;
    private readonly int top;
    private readonly int right;
    private readonly int bottom;

    public EdgeBox(int left, int top, int right, int bottom) {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
    }

    public int Left {
        get { return left; }
    }

    public int Top {
        get { return top; }
    }

    public int Right {
        get { return right; }
    }

    public int Bottom {
        get { return bottom; }
    }
}
internal class ConditionalRule : FontCharMap{
    private readonly int encodingId;
    private readonly int platformId;

    public ConditionalRule(SortedIntObjectList map, int format, int platformId, int encodingId) : base(map, format) {
        this.platformId = platformId;
        this.encodingId = encodingId;
    }

    /// <summary>
    /// True only for the exact pair platform 3, encoding 0; every other combination reports no
    /// match.
    /// </summary>
    public override bool Matches {
        get { return platformId == 3 && encodingId == 0; }
    }

    /// <summary>
    /// Always produces exactly one child, carrying the same platform and encoding ids plus two
    /// values inherited from the base.
    /// </summary>
    protected override sprᮁ[] BuildChildren() {
        return new sprᮁ[] { new PackedTable(platformId, encodingId, ᜑ, ᜐ) };
    }
}
internal sealed class StreamSerializer : SettingsStoreBase{
    private readonly bool option;

    public StreamSerializer(FontFace font, bool option) : base(font) {
        // ᜅ() runs before option is stored, so it cannot depend on option.
        ᜅ();
        this.option = option;
    }

    public override bool HasRange {
        get { return false; }
    }

    /// <summary>
    /// Each glyph value becomes both the key and the boxed value of a sorted list, so the writer
    /// receives the ids in key order, whatever order ᜃ() holds them in.
    /// </summary>
    public override void Serialize(Stream stream) {
        SortedIntObjectList glyphs = new SortedIntObjectList();
        for (int i = 0; i < ᜃ().ᜆ(); i++) {
            int glyph = (int)ᜃ().ᜁ(i);
            glyphs.ᜁ(glyph, (object)glyph);
        }
        sprṰ writer = new sprṰ();
        // The stream passed in goes straight to the writer, which also receives the option flag
        // given to the constructor.
        writer.Write(ᜄ(), glyphs, stream, option);
    }

    public override Hashtable ToTable() {
        // This serializer supports no table form; callers must use Serialize instead.
        throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 16));
    }

    protected override int Adjust(int value) {
        return value;
    }
}
internal class DocumentFragmentNode : DomNode{
    protected internal DocumentFragmentNode(DocumentNode document) {
        // A fragment cannot exist without an owning document; null is rejected with
        // ArgumentException, not ArgumentNullException.
        if (document == null) {
            throw new ArgumentException();
        }
        base.ᜈ(document);
    }

    public override string NodeName {
        get { return god().localName; }
    }

    public override NodeType NodeType {
        get { return NodeType.DocumentFragment; }
    }

    public override DomNode CloneNode(bool deep) {
        DocumentFragmentNode clone = god().CreateFragment();
        return clone;
    }
}
internal class PositionLengthParser : Parser2<CssLength>{
    /// <summary>
    /// Edge keywords map to fixed percentages: left and top to 0%, center to 50%, right and bottom
    /// to 100%, so left and top give the same value.
    /// </summary>
    public override bool TryParse(TokenReader token, out CssLength length) {
        switch (token.ᜅ()) {
        case TokenType.KeywordLeft:
        case TokenType.KeywordTop:
            length = new CssLength(0f, CssUnitType.Percent);
            return true;
        case TokenType.KeywordCenter:
            length = new CssLength(50f, CssUnitType.Percent);
            return true;
        case TokenType.KeywordRight:
        case TokenType.KeywordBottom:
            length = new CssLength(100f, CssUnitType.Percent);
            return true;
        default:
            // Any other token, including numbers with units, goes to a freshly created
            // LengthParser, whose result and output become this parser's.
            return new LengthParser().TryParse(token, out length);
        }
    }

    /// <summary>
    /// Throwing variant of TryParse for callers that treat an unparsable token as a syntax error.
    /// </summary>
    public override CssLength Parse(TokenReader token) {
        CssLength length;
        if (!TryParse(token, out length)) {
            throw new CssParseException(token);
        }
        return length;
    }

    public PositionLengthParser() {
    }
}
/// <summary>
/// Counts only siblings of the same type, moving forward from the start; compare NthChildSelector,
/// which counts every sibling.
/// </summary>
internal class NthOfTypeSelector : NthSelectorBase{
    public NthOfTypeSelector(TokenReader token, IList<TokenReader> arguments) : base(token, arguments) {
    }

    internal override bool Matches(ActionContext context) {
        return ᜁ(context.ᜁ(), NthSelectorBase.NthType.Type, NthSelectorBase.Direction.Forward);
    }
}
/// <summary>
/// Counts every sibling regardless of type, moving forward from the start.
/// </summary>
internal class NthChildSelector : NthSelectorBase{
    public NthChildSelector(TokenReader token, IList<TokenReader> arguments) : base(token, arguments) {
    }

    internal override bool Matches(ActionContext context) {
        return ᜁ(context.ᜁ(), NthSelectorBase.NthType.Any, NthSelectorBase.Direction.Forward);
    }
}
internal class TextDecorationColorProperty : TypedStyleProperty<ColorPropertyValue>{
    internal TextDecorationColorProperty(TokenReader token, IList<TokenReader> values) : base(PropertyType.TextDecorationColor, token, values) {
    }

    private TextDecorationColorProperty() {
    }

    private TextDecorationColorProperty(System.Drawing.Color color) : base(PropertyType.TextDecorationColor, new ColorPropertyValue(TokenReader.ᜀ(), color)) {
    }

    /// <summary>
    /// Exactly one token is taken as the color; a token StyleValueReader cannot parse raises
    /// CssParseException before any state is changed.
    /// </summary>
    internal override ColorPropertyValue TypedValue(IList<TokenReader> values) {
        spr᫃ reader = new spr᫃(ᜊ(), values);
        reader.ᜀ();
        TokenReader token = reader.ᜂ();
        sprᾰ color;
        if (!new StyleValueReader().TryParse(token, out color)) {
            throw new CssParseException(token);
        }
        ((spr᷆)this).ᜀ(reader.ᜁ());
        return new ColorPropertyValue(token, color);
    }

    protected override TypedStyleProperty<ColorPropertyValue> CreateInstance() {
        return new TextDecorationColorProperty();
    }

    /// <summary>
    /// Each access builds a new black instance, so callers may change the returned object without
    /// affecting later defaults.
    /// </summary>
    public static TextDecorationColorProperty Default {
        get { return new TextDecorationColorProperty(System.Drawing.Color.Black); }
    }
}
internal class RubyPositionProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.RubyPosition>{
    internal RubyPositionProperty(TokenReader token, IList<TokenReader> values) : base(PropertyType.RubyPosition, token, values) {
    }

    internal RubyPositionProperty(LanvoDex.General.Paper.Css.Model.RubyPosition position) : base(PropertyType.RubyPosition, position) {
    }

    private RubyPositionProperty() {
    }

    protected override TypedStyleProperty<EnumPropertyValue<LanvoDex.General.Paper.Css.Model.RubyPosition>> CreateNew() {
        return new RubyPositionProperty();
    }

    /// <summary>
    /// Like the color default, this returns a new instance set to Before on every access.
    /// </summary>
    public static RubyPositionProperty Default {
        get { return new RubyPositionProperty(LanvoDex.General.Paper.Css.Model.RubyPosition.Before); }
    }
}
internal class FontVariantProperty : ShorthandProperty{
    internal FontVariantProperty(TokenReader token, IList<TokenReader> values) : base(PropertyType.FontVariant, token, values) {
    }

    private FontVariantProperty() {
    }

    /// <summary>
    /// The keywords normal and none are recognised only as the first token; anywhere later they
    /// reach ParseSubProperty's default case and throw.
    /// </summary>
    protected override PropertyList ParseValues(IList<TokenReader> values, PropertyList properties) {
        IEnumerator<TokenReader> enumerator = values.GetEnumerator();
        // An empty value list is a parse error reported against this property's own token.
        if (!enumerator.MoveNext()) {
            throw new CssParseException(ᜊ());
        }
        TokenReader first = enumerator.Current;
        if (first.ᜅ() == TokenType.KeywordNormal) {
            properties.Add(new spr᳭(ᜊ(), new TokenReader[] { first }));
            properties.Add(new sprᩢ(ᜊ(), new TokenReader[] { first }));
            properties.Add(new spr᳟(ᜊ(), new TokenReader[] { first }));
            properties.Add(new sprₛ(ᜊ(), new TokenReader[] { first }));
            properties.Add(new DigitVariant(ᜊ(), new TokenReader[] { first }));
            properties.Add(new FontVariantPositionProperty(ᜊ(), new TokenReader[] { first }));
            return properties;
        }
        // none resets five sub-properties by giving them a new token typed KeywordNormal, built
        // from first.ᜂ().
        if (first.ᜅ() == TokenType.KeywordNone) {
            properties.Add(new spr᳭(ᜊ(), new TokenReader[] { new TokenReader(LanvoDex.Actions.PdfNamedAction.b("", 19), TokenType.KeywordNormal, first.ᜂ()) }));
            properties.Add(new sprᩢ(ᜊ(), new TokenReader[] { new TokenReader(LanvoDex.Actions.PdfNamedAction.b("", 19), TokenType.KeywordNormal, first.ᜂ()) }));
            properties.Add(new spr᳟(ᜊ(), new TokenReader[] { new TokenReader(LanvoDex.Actions.PdfNamedAction.b("", 19), TokenType.KeywordNormal, first.ᜂ()) }));
            // The sub-property that receives the ligature and contextual keywords gets the
            // original none token rather than a normal one.
            properties.Add(new sprₛ(ᜊ(), new TokenReader[] { first }));
            properties.Add(new DigitVariant(ᜊ(), new TokenReader[] { new TokenReader(LanvoDex.Actions.PdfNamedAction.b("", 19), TokenType.KeywordNormal, first.ᜂ()) }));
            properties.Add(new FontVariantPositionProperty(ᜊ(), new TokenReader[] { new TokenReader(LanvoDex.Actions.PdfNamedAction.b("", 19), TokenType.KeywordNormal, first.ᜂ()) }));
            return properties;
        }
        // Each token yields one sub-property, so two keywords from the same group, for example
        // small-caps then unicase, add two entries of the same kind.
        do {
            properties.Add(ParseSubProperty(enumerator.Current));
        } while (enumerator.MoveNext());
        return properties;
    }

    /// <summary>
    /// Sorts one keyword into one of the six sub-properties by its token type; the groups do not
    /// overlap, so each keyword has exactly one target.
    /// </summary>
    private spr᷆ ParseSubProperty(TokenReader token) {
        switch (token.ᜅ()) {
        case TokenType.KeywordSmallCaps:
        case TokenType.KeywordAllSmallCaps:
        case TokenType.KeywordPetiteCaps:
        case TokenType.KeywordAllPetiteCaps:
        case TokenType.KeywordTitlingCaps:
        case TokenType.KeywordUnicase:
            return new sprᩢ(ᜊ(), new TokenReader[] { token });
        case TokenType.KeywordSub:
        case TokenType.KeywordSuper:
            return new FontVariantPositionProperty(ᜊ(), new TokenReader[] { token });
        case TokenType.KeywordStylistic:
        case TokenType.KeywordHistoricalForms:
        case TokenType.KeywordStyleset:
        case TokenType.KeywordCharacterVariant:
        case TokenType.KeywordSwash:
        case TokenType.KeywordOrnaments:
        case TokenType.KeywordAnnotation:
            return new spr᳭(ᜊ(), new TokenReader[] { token });
        case TokenType.KeywordJis78:
        case TokenType.KeywordJis83:
        case TokenType.KeywordJis90:
        case TokenType.KeywordJis04:
        case TokenType.KeywordSimplified:
        case TokenType.KeywordTraditional:
        case TokenType.KeywordFullWidth:
        case TokenType.KeywordProportionalWidth:
        case TokenType.KeywordRuby:
            return new spr᳟(ᜊ(), new TokenReader[] { token });
        case TokenType.KeywordCommonLigatures:
        case TokenType.KeywordNoCommonLigatures:
        case TokenType.KeywordDiscretionaryLigatures:
        case TokenType.KeywordNoDiscretionaryLigatures:
        case TokenType.KeywordHistoricalLigatures:
        case TokenType.KeywordNoHistoricalLigatures:
        case TokenType.KeywordContextual:
        case TokenType.KeywordNoContextual:
            return new sprₛ(ᜊ(), new TokenReader[] { token });
        case TokenType.KeywordLiningNums:
        case TokenType.KeywordOldstyleNums:
        case TokenType.KeywordProportionalNums:
        case TokenType.KeywordTabularNums:
        case TokenType.KeywordDiagonalFractions:
        case TokenType.KeywordStackedFractions:
        case TokenType.KeywordOrdinal:
        case TokenType.KeywordSlashedZero:
            return new DigitVariant(ᜊ(), new TokenReader[] { token });
        // Any keyword outside the six groups makes the whole shorthand invalid.
        default:
            throw new CssParseException(token);
        }
    }

    /// <summary>
    /// Lists the same six sub-properties in the same order that the normal branch adds them, each
    /// at its initial value.
    /// </summary>
    protected override PropertyList GetSubProperties() {
        PropertyList properties = new PropertyList();
        properties.Add(spr᳭.ᜁ());
        properties.Add(sprᩢ.ᜁ());
        properties.Add(spr᳟.ᜁ());
        properties.Add(sprₛ.CreateInitial());
        properties.Add(DigitVariant.ᜁ());
        properties.Add(FontVariantPositionProperty.CreateInitial());
        return properties;
    }

    protected override TypedStyleProperty<DeclarationListText> CreateNew() {
        return new FontVariantProperty();
    }
}
