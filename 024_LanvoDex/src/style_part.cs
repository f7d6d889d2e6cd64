/*
 * Reads and writes a fixed-layout font record, defines a branch type whose emptiness depends on
 * its kind and count, and builds CSS property classes that turn parsed terms into typed values.
 * FontInfo2.Read takes fields from a reader in a fixed order and rejects input whose two marker
 * fields differ from expected constants. Write emits the same fields in the same order, so the two
 * methods must change together. Most CSS classes follow one pattern: a constructor taking the
 * leading term and term list, a value constructor, a private blank constructor returned by
 * CreateEmpty, and a static property that builds a default. The two PropertyListBuilder subclasses
 * split one term list into several sub-properties and supply a matching default list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal partial class FontInfo2 : spr5439
{
    public FontInfo2()
    {
    }

    /// <summary>
    /// Enabled is stored inverted: an ahgw of 0 reads as enabled, and any other value, not only 1,
    /// reads as disabled.
    /// </summary>
    internal bool Enabled
    {
        get { return ahgw == 0; }

        // Setting true writes 0 and setting false writes 1, so any other stored value is replaced
        // after one assignment.
        set { ahgw = value ? (short)0 : (short)1; }
    }

    /// <summary>
    /// Maps the low three bits of ahgy to System.Drawing.FontStyle flags (Bold 1, Italic 2,
    /// Underline 4), and higher bits are not copied. Example: ahgy = 13 (binary 1101) gives Bold |
    /// Underline, because bit 8 (Strikeout) is dropped.
    /// </summary>
    internal System.Drawing.FontStyle Style
    {
        get
        {
            System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
            style = (System.Drawing.FontStyle)((int)style | ((ahgy & 1) != 0 ? 1 : 0));
            style = (System.Drawing.FontStyle)((int)style | ((ahgy & 2) != 0 ? 2 : 0));
            style = (System.Drawing.FontStyle)((int)style | ((ahgy & 4) != 0 ? 4 : 0));
            return style;
        }
    }

    /// <summary>
    /// The first field must equal 65536 and the fourth must equal 1594834165. Otherwise
    /// NotSupportedException is thrown before the remaining fields are read, so a rejected input
    /// leaves no partly filled instance with the caller.
    /// </summary>
    internal static FontInfo2 Read(spr6580 reader)
    {
        // key goes with an empty string to PdfNamedAction.b, which builds the message for both
        // checks.
        int key = 16;
        FontInfo2 info = new FontInfo2();
        info.ahhd = reader.abgr();
        if (info.ahhd != 65536u)
        {
            throw new System.NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }

        // ahhb and ahgr are read without any check, and only ahgz after them is compared.
        info.ahhb = reader.abgr();
        info.ahgr = reader.abgr();
        info.ahgz = reader.abgr();
        if (info.ahgz != 1594834165u)
        {
            throw new System.NotSupportedException(LanvoDex.Actions.PdfNamedAction.b("", key));
        }

        // The remaining fields use three reader methods, abgt, abgu and abgs. Each must stay
        // paired field by field with the writer's abgm, abgk and abgl in Write.
        info.ahgt = reader.abgt();
        info.ahhc = reader.abgt();
        info.ahgs = reader.abgu();
        info.ahha = reader.abgu();
        info.ahhf = reader.abgs();
        info.ahhh = reader.abgs();
        info.ahhe = reader.abgs();
        info.ahhg = reader.abgs();
        info.ahgy = reader.abgt();
        info.ahgx = reader.abgt();
        info.ahgu = reader.abgs();
        info.ahgw = reader.abgs();
        info.ahgv = reader.abgs();
        return info;
    }

    /// <summary>
    /// Write makes no checks and emits whatever the fields hold, so an instance given other marker
    /// values writes output that Read rejects.
    /// </summary>
    internal override void Write(spr6045 writer)
    {
        writer.abgk(ahhd);
        writer.abgk(ahhb);
        writer.abgk(ahgr);
        writer.abgk(ahgz);
        // ahgt, ahhc, ahgy and ahgx are cast to int for abgm, matching the abgt reads that fill
        // them in Read.
        writer.abgm((int)ahgt);
        writer.abgm((int)ahhc);
        writer.abgk(ahgs);
        writer.abgk(ahha);
        writer.abgl(ahhf);
        writer.abgl(ahhh);
        writer.abgl(ahhe);
        writer.abgl(ahhg);
        writer.abgm((int)ahgy);
        writer.abgm((int)ahgx);
        writer.abgl(ahgu);
        writer.abgl(ahgw);
        writer.abgl(ahgv);
    }
}

internal partial class ConditionalBranch : belsarel23
{
    /// <summary>
    /// kind and count are kept for IsEmpty and CreateBranches, while owner and index go to the
    /// base.
    /// </summary>
    public ConditionalBranch(spr5083 owner, int index, int kind, int count)
        : base(owner, index)
    {
        ahhl = kind;
        ahhk = count;
    }

    /// <summary>
    /// Only kind 3 can be empty, and only when its count is 0. Every other kind reports non-empty
    /// even with a count of 0. Example: kind 3 with count 0 gives true, and kind 2 with count 0
    /// gives false.
    /// </summary>
    public override bool IsEmpty
    {
        get
        {
            if (ahhl == 3)
            {
                return ahhk == 0;
            }
            return false;
        }
    }

    /// <summary>
    /// Each call returns a new one-element array built from the stored kind and count plus the
    /// inherited upn and upm.
    /// </summary>
    protected override spr6091[] CreateBranches()
    {
        return new spr6091[] { new spr724(ahhl, ahhk, upn, upm) };
    }
}

internal class TextSpaceCollapseProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.TextSpaceCollapse>
{
    internal TextSpaceCollapseProperty(CssTerm term, IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextSpaceCollapse, term, terms)
    {
    }

    internal TextSpaceCollapseProperty(LanvoDex.General.Paper.Css.Model.TextSpaceCollapse value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextSpaceCollapse, value)
    {
    }

    private TextSpaceCollapseProperty()
        : base()
    {
    }

    /// <summary>
    /// Gives the base a blank instance of this same concrete type through the private constructor.
    /// </summary>
    protected override CssProperty<CssValue2<LanvoDex.General.Paper.Css.Model.TextSpaceCollapse>> CreateEmpty()
    {
        return new TextSpaceCollapseProperty();
    }

    /// <summary>
    /// Each access builds a new instance, so callers never share one default object.
    /// </summary>
    public static TextSpaceCollapseProperty Collapsed
    {
        get { return new TextSpaceCollapseProperty(LanvoDex.General.Paper.Css.Model.TextSpaceCollapse.Collapse); }
    }
}

internal class BackgroundProperty : PropertyListBuilder
{
    internal BackgroundProperty(CssTerm term, IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, term, terms)
    {
    }

    private BackgroundProperty()
        : base()
    {
    }

    /// <summary>
    /// Sorts each term into one of four groups by token type. Any other token type throws
    /// ParseException naming that term, so one unknown word rejects the whole value. Term order
    /// does not matter, and repeated terms stay together in their group.
    /// </summary>
    protected override ComponentList ParseValues(IList<CssTerm> terms, ComponentList list)
    {
        // An empty list throws with jft(), since there is no term to name.
        if (terms.Count == 0)
        {
            throw new ParseException(jft());
        }

        IList<CssTerm> colors = new System.Collections.Generic.List<CssTerm>();
        IList<CssTerm> lines = new System.Collections.Generic.List<CssTerm>();
        IList<CssTerm> styles = new System.Collections.Generic.List<CssTerm>();
        IList<CssTerm> skips = new System.Collections.Generic.List<CssTerm>();

        for (int i = 0; i < terms.Count; i++)
        {
            CssTerm term = terms[i];
            switch (term.yrz())
            {
                case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Color:
                    colors.Add(term);
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUnderline:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOverline:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLineThrough:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlink:
                    lines.Add(term);
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDotted:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDashed:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSolid:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDouble:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWavy:
                    styles.Add(term);
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordObjects:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpaces:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInk:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEdges:
                    skips.Add(term);
                    break;
                default:
                    throw new ParseException(term);
            }
        }

        // Only non-empty groups produce a sub-property, appended in the fixed order color, line,
        // style, skip. Example: Ident, KeywordUnderline and KeywordWavy give three entries and no
        // skip entry.
        if (colors.Count != 0)
        {
            list.Add(new TextDecorationColorProperty(jft(), colors));
        }

        if (lines.Count != 0)
        {
            list.Add(new spr628(jft(), lines));
        }

        if (styles.Count != 0)
        {
            list.Add(new spr208(jft(), styles));
        }

        if (skips.Count != 0)
        {
            list.Add(new spr2831(jft(), skips));
        }

        return list;
    }

    /// <summary>
    /// Supplies one entry for each of the four groups, in the same order ParseValues uses, with the
    /// color entry set to black.
    /// </summary>
    protected override ComponentList DefaultValues()
    {
        ComponentList list = new ComponentList();
        list.Add(TextDecorationColorProperty.BlackDefault);
        list.Add(spr628.amzo());
        list.Add(spr208.alcq());
        list.Add(spr2831.amzn());
        return list;
    }

    protected override CssProperty<CssParser> CreateEmpty()
    {
        return new BackgroundProperty();
    }
}

internal class TextDecorationColorProperty : CssProperty<spr0>
{
    internal TextDecorationColorProperty(CssTerm term, IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationColor, term, terms)
    {
    }

    private TextDecorationColorProperty()
        : base()
    {
    }

    /// <summary>
    /// Wraps the color in spr0 together with the term from CssTerm.ysb(), so a value built in code
    /// still carries a term like a parsed one.
    /// </summary>
    private TextDecorationColorProperty(System.Drawing.Color color)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationColor, new spr0(CssTerm.ysb(), color))
    {
    }

    protected override CssProperty<spr0> CreateEmpty()
    {
        return new TextDecorationColorProperty();
    }

    /// <summary>
    /// Each access builds a new black instance rather than returning a shared one.
    /// </summary>
    public static TextDecorationColorProperty BlackDefault
    {
        get { return new TextDecorationColorProperty(Color.Black); }
    }
}

internal class RubyPositionProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.RubyPosition>
{
    internal RubyPositionProperty(CssTerm term, IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition, term, terms)
    {
    }

    internal RubyPositionProperty(LanvoDex.General.Paper.Css.Model.RubyPosition value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition, value)
    {
    }

    private RubyPositionProperty()
        : base()
    {
    }

    protected override CssProperty<CssValue2<LanvoDex.General.Paper.Css.Model.RubyPosition>> CreateEmpty()
    {
        return new RubyPositionProperty();
    }

    public static RubyPositionProperty Before
    {
        // Each access builds a new instance holding Before.
        get { return new RubyPositionProperty(LanvoDex.General.Paper.Css.Model.RubyPosition.Before); }
    }
}

internal class OverflowWrapProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.OverflowWrap>
{
    internal OverflowWrapProperty(CssTerm term, IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowWrap, term, terms)
    {
    }

    internal OverflowWrapProperty(LanvoDex.General.Paper.Css.Model.OverflowWrap value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowWrap, value)
    {
    }

    private OverflowWrapProperty()
        : base()
    {
    }

    protected override CssProperty<CssValue2<LanvoDex.General.Paper.Css.Model.OverflowWrap>> CreateEmpty()
    {
        return new OverflowWrapProperty();
    }

    public static OverflowWrapProperty Normal
    {
        // Each access builds a new instance holding Normal.
        get { return new OverflowWrapProperty(LanvoDex.General.Paper.Css.Model.OverflowWrap.Normal); }
    }
}

internal class ObjectPositionProperty : CssProperty<spr2897>
{
    private ObjectPositionProperty()
        : base()
    {
    }

    internal ObjectPositionProperty(CssTerm term, IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.ObjectPosition, term, terms)
    {
    }

    internal ObjectPositionProperty(spr2897 value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.ObjectPosition, value)
    {
    }

    /// <summary>
    /// Empty input throws ParseException with jft(). Otherwise the whole term list goes unchanged
    /// to spr2897, and neither count nor token types are checked here.
    /// </summary>
    internal override spr2897 ParseValue(IList<CssTerm> terms)
    {
        if (terms.Count == 0)
        {
            throw new ParseException(jft());
        }

        return new spr2897(terms);
    }

    protected override CssProperty<spr2897> CreateEmpty()
    {
        return new ObjectPositionProperty();
    }

    public static ObjectPositionProperty Initial
    {
        // Each access builds a new instance around the value from spr2897.ltp().
        get { return new ObjectPositionProperty(spr2897.ltp()); }
    }
}

internal class MaxWidthProperty : CssProperty<spr2515>
{
    internal MaxWidthProperty(CssTerm term, IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth, term, terms)
    {
    }

    internal MaxWidthProperty(spr2515 value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth, value)
    {
    }

    private MaxWidthProperty()
        : base()
    {
    }

    protected override CssProperty<spr2515> CreateEmpty()
    {
        return new MaxWidthProperty();
    }

    public static MaxWidthProperty Initial
    {
        // Each access builds a new instance around the value from spr2515.ysx().
        get { return new MaxWidthProperty(spr2515.ysx()); }
    }
}

internal class LineStackingProperty : PropertyListBuilder
{
    internal LineStackingProperty(CssTerm term, IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineStacking, term, terms)
    {
    }

    private LineStackingProperty()
        : base()
    {
    }

    /// <summary>
    /// Each matching term becomes its own single-term sub-property, so two height keywords add two
    /// entries. Unlike BackgroundProperty, terms of any other token type are skipped without error.
    /// A list made only of such terms returns list unchanged.
    /// </summary>
    protected override ComponentList ParseValues(IList<CssTerm> terms, ComponentList list)
    {
        if (terms.Count == 0)
        {
            throw new ParseException(jft());
        }

        foreach (CssTerm term in terms)
        {
            switch (term.yrz())
            {
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInlineLineHeight:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlockLineHeight:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMaxHeight:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordGridHeight:
                    list.Add(new spr6312(jft(), new CssTerm[] { term }));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordExcludeRuby:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIncludeRuby:
                    list.Add(new spr5129(jft(), new CssTerm[] { term }));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordConsiderShifts:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDisregardShifts:
                    list.Add(new spr3920(jft(), new CssTerm[] { term }));
                    break;
            }
        }

        return list;
    }

    /// <summary>
    /// Adds one default entry for each of the three groups, in the same order ParseValues checks
    /// them: height, ruby, shifts.
    /// </summary>
    protected override ComponentList DefaultValues()
    {
        ComponentList list = new ComponentList();
        list.Add(spr6312.yte());
        list.Add(spr5129.alcu());
        list.Add(spr3920.amzx());
        return list;
    }

    protected override CssProperty<CssParser> CreateEmpty()
    {
        return new LineStackingProperty();
    }
}

internal class HeightProperty : CssProperty<spr5943>
{
    internal HeightProperty(CssTerm term, IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Height, term, terms)
    {
    }

    internal HeightProperty(spr5943 value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Height, value)
    {
    }

    private HeightProperty()
        : base()
    {
    }

    protected override CssProperty<spr5943> CreateEmpty()
    {
        return new HeightProperty();
    }

    public static HeightProperty Initial
    {
        // Each access builds a new instance around the value from spr5943.ltc().
        get { return new HeightProperty(spr5943.ltc()); }
    }
}
