using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal sealed class ChildNodeEnumerator : System.Collections.Generic.IEnumerator<DomNode2>
{
    internal DomNode2 CurrentNode;
    internal DomNode2 Parent;
    internal bool AtStart;

    internal ChildNodeEnumerator(DomNode2 parent)
    {
        this.Parent = parent;
        this.CurrentNode = parent.GetFirstChild();
        this.AtStart = true;
    }
    internal bool Advance()
    {
        if (this.AtStart)
        {
            this.CurrentNode = this.Parent.GetFirstChild();
            this.AtStart = false;
        }
        else
        {
            if (this.CurrentNode == null)
            {
                return false;
            }
            this.CurrentNode = this.CurrentNode.FindNextSibling();
        }
        return this.CurrentNode != null;
    }
    bool System.Collections.IEnumerator.MoveNext()
    {
        return this.Advance();
    }
    void System.Collections.IEnumerator.Reset()
    {
        this.AtStart = true;
        this.CurrentNode = this.Parent.GetFirstChild();
    }
    DomNode2 System.Collections.Generic.IEnumerator<DomNode2>.Current
    {
        get
        {
            if (this.AtStart || this.CurrentNode == null)
            {
                throw new System.InvalidOperationException();
            }
            return this.CurrentNode;
        }
    }
    object System.Collections.IEnumerator.Current
    {
        get
        {
            return ((System.Collections.Generic.IEnumerator<DomNode2>)this).Current;
        }
    }
    public void Dispose()
    {
        this.Parent = null;
        this.CurrentNode = null;
    }
}

#if LANVODEX_CSS_WORD_GROUP
internal class RuleBlockParser
{

    private ReportDocument document;

    public RuleBlockParser(ReportDocument document)
    {
        this.document = document;
    }

    public IFontDescriptor ParseBlock(CssTokenizer tokenizer)
    {
        Token current;
        ComplexSelectorParser parser;
        System.Collections.Generic.IList<CssProperty> properties;
        CascadedStyleSet styles;

        current = tokenizer.Current;
        if (!tokenizer.MoveNextToken(true))
        {
            throw new UnexpectedTokenException(current);
        }
        if (tokenizer.Current.Kind != LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket)
        {
            throw new UnexpectedTokenException(tokenizer.Current);
        }
        parser = new ComplexSelectorParser(this.document, true);
        properties = parser.ParseDeclarations(tokenizer);

        styles = new CascadedStyleSet();
        styles.Store(properties);
        return new FontFaceRule2(styles);
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class NthChildCondition : PseudoClassSelector
{

    private ValueExpression expression;

    public NthChildCondition(Token name, IList<Token> arguments) : base(name, arguments)
    {

        Token argument;
        int stringKey = 11;

        if (arguments.Count == 1)
        {
            argument = arguments[0];
        }
        else
        {
            throw new UnexpectedTokenException(name);
        }
        if (!(argument.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.NthChildExp
            || argument.Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", stringKey), System.StringComparison.OrdinalIgnoreCase)
            || argument.Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", stringKey), System.StringComparison.OrdinalIgnoreCase)
            || argument.Value.Equals(LanvoDex.Actions.PdfNamedAction.b("", stringKey), System.StringComparison.OrdinalIgnoreCase)))
        {
            throw new UnexpectedTokenException(name);
        }
    }

    internal override bool Matches(MatchContext context)
    {
        return this.MatchesNode(context.afst(), NthType.Any, Direction.Forward);
    }

    protected bool MatchesNode(DomElement element, NthType nthType, Direction direction)
    {
        string expressionText;
        int position;
        double result;
        NamedNumber variable;
        int stringKey = 19;

        if (element.GetParentNode() == null || element.GetParentNode().GetNodeType() != LanvoDex.General.Paper.Dom.NodeType.Element)
        {
            return false;
        }
        if (this.expression == null)
        {
            if (this.GetSelectorNames()[0].Equals(LanvoDex.Actions.PdfNamedAction.b("", stringKey), System.StringComparison.OrdinalIgnoreCase))
            {
                expressionText = LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            }
            else if (this.GetSelectorNames()[0].Equals(LanvoDex.Actions.PdfNamedAction.b("", stringKey), System.StringComparison.OrdinalIgnoreCase))
            {
                expressionText = LanvoDex.Actions.PdfNamedAction.b("", stringKey);
            }
            else
            {
                expressionText = this.GetSelectorNames()[0];
            }
            this.expression = ExpressionParser.ParseTerm(expressionText);
        }
        position = CountPosition(element, nthType, direction);
        if (this.expression is IntegerConstant)
        {
            return position == this.expression.EvaluateWithoutArgs();
        }
        if (this.expression is NameMatchEvaluator)
        {
            return true;
        }

        variable = new NamedNumber(LanvoDex.Actions.PdfNamedAction.b("", stringKey), position);
        result = this.expression.Evaluate(new NamedNumber[] { variable });

        if (result < 0.0)
        {
            return false;
        }
        return (result - (int)result) == 0;
    }

    private static int CountPosition(DomElement element, NthType nthType, Direction direction)
    {
        int position;
        DomNode2 previous;
        DomNode2 next;

        position = 1;
        if (direction == Direction.Forward)
        {
            previous = element;
            while (previous.FindPreviousSibling() != null)
            {
                previous = previous.FindPreviousSibling();
                if (nthType == NthType.Any || element.GetBaseUri().Equals(previous.GetBaseUri()))
                {
                    position++;
                }
            }
        }
        else
        {
            next = element.FindNextSibling();
            while (next != null)
            {
                if (nthType == NthType.Any || element.GetBaseUri().Equals(next.GetBaseUri()))
                {
                    position++;
                }
                next = next.FindNextSibling();
            }
        }
        return position;
    }

    protected enum Direction
    {
        Forward = 0,
        Backward = 1,
    }

    protected enum NthType
    {
        Any = 0,
        Type = 1,
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class NthLastChildCondition : NthChildCondition
{
    public NthLastChildCondition(Token name, IList<Token> arguments) : base(name, arguments)
    {
    }

    internal override bool Matches(MatchContext context)
    {
        return this.MatchesNode(context.afst(), NthType.Any, Direction.Backward);
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class DropInitialBeforeAdjustValue : CssExpression
{

    private LanvoDex.General.Paper.Css.Model.DropInitialBeforeAdjust adjust;
    private LengthOrKeyword expression;
    private bool usesExpression;

    internal DropInitialBeforeAdjustValue()
        : base(Token.CreateEmpty())
    {
        this.SetAdjust(LanvoDex.General.Paper.Css.Model.DropInitialBeforeAdjust.TextBeforeEdge);
    }
    internal DropInitialBeforeAdjustValue(Token token)
        : base(token)
    {
        switch (token.Kind)
        {
            default:
                this.SetExpression(LengthOrKeyword.FromLength(new CssValueParser(true).__n5feceb66ffc86f38d952786c(token)));
                return;
            case TokenType.KeywordHanging:
            case TokenType.KeywordMathematical:
            case TokenType.KeywordCentral:
            case TokenType.KeywordTextBeforeEdge:
            case TokenType.KeywordMiddle:
            case TokenType.KeywordBeforeEdge:
                this.SetAdjust(CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.DropInitialBeforeAdjust>().Parse(token));
                return;
        }
    }
    protected override string BuildText()
    {
        StringBuilder text;

        text = new StringBuilder();
        if (this.UsesExpression())
        {
            text.Append(this.Expression());
        }
        else
        {
            text.Append(CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.DropInitialBeforeAdjust>().Format(this.Adjust()));
        }
        return text.ToString();
    }
    internal static DropInitialBeforeAdjustValue CreateDefault()
    {
        return new DropInitialBeforeAdjustValue();
    }
    public LengthOrKeyword Expression()
    {
        return this.expression;
    }
    private void SetExpression(LengthOrKeyword value)
    {
        this.expression = value;
        this.usesExpression = true;
    }
    public LanvoDex.General.Paper.Css.Model.DropInitialBeforeAdjust Adjust()
    {
        return this.adjust;
    }
    private void SetAdjust(LanvoDex.General.Paper.Css.Model.DropInitialBeforeAdjust value)
    {
        this.adjust = value;
        this.usesExpression = false;
    }
    public bool UsesExpression()
    {
        return this.usesExpression;
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class BaselineShiftValue : CssExpression
{
    private LanvoDex.General.Paper.Css.Model.BaselineShift shift;
    private LengthOrKeyword expression;
    private bool usesExpression;

    internal BaselineShiftValue()
        : base(Token.CreateEmpty())
    {
        this.SetShift(LanvoDex.General.Paper.Css.Model.BaselineShift.Baseline);
    }
    internal BaselineShiftValue(Token token)
        : base(token)
    {
        switch (token.Kind)
        {
            default:
                this.SetExpression(LengthOrKeyword.FromLength(new CssValueParser(true).__n5feceb66ffc86f38d952786c(token)));
                return;
            case TokenType.KeywordSub:
            case TokenType.KeywordBaseline:
            case TokenType.KeywordSuper:
                this.SetShift(CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.BaselineShift>().Parse(token));
                return;
        }
    }
    protected override string BuildText()
    {
        StringBuilder text;

        text = new StringBuilder();
        if (this.UsesExpression())
        {
            text.Append(this.Expression());
        }
        else
        {
            text.Append(CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.BaselineShift>().Format(this.Shift()));
        }

        return text.ToString();
    }
    internal static BaselineShiftValue CreateDefault()
    {
        return new BaselineShiftValue();
    }
    public LengthOrKeyword Expression()
    {
        return this.expression;
    }
    private void SetExpression(LengthOrKeyword value)
    {
        this.usesExpression = true;
        this.expression = value;
    }
    public LanvoDex.General.Paper.Css.Model.BaselineShift Shift()
    {
        return this.shift;
    }
    private void SetShift(LanvoDex.General.Paper.Css.Model.BaselineShift value)
    {
        this.usesExpression = false;
        this.shift = value;
    }
    public bool UsesExpression()
    {
        return this.usesExpression;
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class BackgroundSizeValue : CssExpression
{

    private LengthOrAuto width;
    private LengthOrAuto height;
    private bool cover;
    private bool contain;

    internal BackgroundSizeValue(System.Collections.Generic.IList<Token> tokens) : base(tokens[0])
    {
        Token first;
        first = tokens[0];
        if (tokens.Count != 1)
        {
            if (tokens.Count != 2)
            {
                throw new UnexpectedTokenException(tokens[2]);
            }
            this.width = new LengthOrAuto(tokens[0]);
            this.height = new LengthOrAuto(tokens[1]);
        }
        else if (first.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCover)
        {
            this.cover = true;
        }
        else if (first.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordContain)
        {
            this.contain = true;
        }
        else
        {
            this.width = new LengthOrAuto(tokens[0]);
            this.height = LengthOrAuto.Auto();
        }
    }
    internal BackgroundSizeValue(LengthOrAuto width, LengthOrAuto height) : base(Token.CreateEmpty())
    {
        this.width = width;
        this.height = height;
    }
    protected override string BuildText()
    {
        StringBuilder text;
        int stringKey = 6;

        text = new StringBuilder();
        if (this.IsCover())
        {
            text.Append(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }
        else
        {
            if (this.IsContain())
            {
                text.Append(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
            }
            else
            {
                text.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", stringKey), this.Width(), this.Height());
            }
        }
        return text.ToString();
    }
    public static BackgroundSizeValue CreateDefault()
    {
        return new BackgroundSizeValue(LengthOrAuto.Auto(), LengthOrAuto.Auto());
    }
    public LengthOrAuto Width()
    {
        return this.width;
    }
    public LengthOrAuto Height()
    {
        return this.height;
    }
    public bool IsCover()
    {
        return this.cover;
    }
    public bool IsContain()
    {
        return this.contain;
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class AzimuthValue : CssExpression
{
    private readonly bool withSuffix;
    private readonly CssLength angle;
    private bool leftward;
    private bool rightward;

    internal AzimuthValue(Token token, CssLength angle) : this(token, angle, false)
    {
    }
    internal AzimuthValue(Token token, CssLength angle, bool withSuffix) : base(token)
    {
        this.angle = angle;
        this.withSuffix = withSuffix;
    }
    public CssLength Angle()
    {
        return this.angle;
    }
    public bool IsLeftward()
    {
        return this.leftward;
    }
    public bool IsRightward()
    {
        return this.rightward;
    }
    protected override string BuildText()
    {
        System.Text.StringBuilder text;
        int stringKey = 12;

        if (this.IsLeftward())
        {
            return CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.Azimuth>().Format(LanvoDex.General.Paper.Css.Model.Azimuth.Leftwards);
        }
        if (this.IsRightward())
        {
            return CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.Azimuth>().Format(LanvoDex.General.Paper.Css.Model.Azimuth.Rightwards);
        }
        text = new System.Text.StringBuilder();
        text.Append(this.angle);
        if (this.withSuffix)
        {
            text.Append(LanvoDex.Actions.PdfNamedAction.b("", stringKey));
        }
        return text.ToString();
    }
    public static AzimuthValue CreateDefault()
    {
        return new AzimuthValue(Token.CreateEmpty(), new CssLength(0.0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Deg), false);
    }
    public static AzimuthValue CreateLeftward()
    {
        AzimuthValue value;
        value = AzimuthValue.CreateDefault();
        value.leftward = true;
        return value;
    }
    public static AzimuthValue CreateRightward()
    {
        AzimuthValue value;
        value = AzimuthValue.CreateDefault();
        value.rightward = true;
        return value;
    }
}
#endif
