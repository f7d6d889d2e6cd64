using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

internal class DeclarationNode : DomNode2
{
    private string _prefix;
    private string _value;
    private string _content;

    protected internal DeclarationNode(string content, string prefix, string value, DomDocument owner)
        : base(owner)
    {
        this.SetPrefix2(prefix);
        this.SetValue(value);
        this.SetContent(content);
    }

    public string GetPrefix2()
    {
        return this._prefix;
    }

    public void SetPrefix2(string prefix)
    {
        this._prefix = prefix ?? string.Empty;
    }

    public override DomNode2 CloneNode(bool deep)
    {
        return this.GetOwnerDocument().CreateNamedActionNode(this.GetContent(), this.GetPrefix2(), this.GetValue());
    }

    public override string Identifier()
    {
        return this.NodeName();
    }

    public override string NodeName()
    {
        return LanvoDex.Actions.PdfNamedAction.b("", 0);
    }

    public override LanvoDex.General.Paper.Dom.NodeType GetNodeType2()
    {
        return LanvoDex.General.Paper.Dom.NodeType.Declaration;
    }

    public string GetValue()
    {
        return this._value;
    }

    public void SetValue(string value)
    {
        if (value == null)
        {
            this._value = string.Empty;
            return;
        }
        if (value.Length != 0
            && value != LanvoDex.Actions.PdfNamedAction.b("", 7)
            && value != LanvoDex.Actions.PdfNamedAction.b("", 7))
        {
            throw new System.ArgumentException();
        }
        this._value = value;
    }

    public string GetContent()
    {
        return this._content;
    }

    internal void SetContent(string content)
    {
        this._content = content;
    }
}
internal class MultiplyExpression : BinaryExpression
{
    public MultiplyExpression(ValueExpression left, ValueExpression right)
        : base(left, right)
    {
    }

    protected internal override double Evaluate(ItemCollection5 items)
    {
        return this.Left().Evaluate(items) * this.Right().Evaluate(items);
    }

    public override string ToString()
    {
        return string.Concat(this.Left(), LanvoDex.Actions.PdfNamedAction.b("", 4), this.Right());
    }
}
#if LANVODEX_CSS_WORD_GROUP
internal class TextAlignProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.CSSTextAlign>
{
    internal TextAlignProperty(Token token, System.Collections.Generic.IList<Token> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.WritingMode, token, tokens)
    {
    }

    internal TextAlignProperty(LanvoDex.General.Paper.Css.Model.CSSTextAlign value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.WritingMode, value)
    {
    }

    private TextAlignProperty()
    {
    }

    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.CSSTextAlign>> CreateInstance()
    {
        return new TextAlignProperty();
    }

    public static TextAlignProperty CreateDefault()
    {
        return new TextAlignProperty(LanvoDex.General.Paper.Css.Model.CSSTextAlign.HTb);
    }
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class GridLine : CssExpression
{
    private GridLine.GridValue _first;
    private GridLine.GridValue _second;
    private bool _isAuto;

    internal GridLine()
        : base(Token.CreateEmpty())
    {
    }

    internal GridLine(System.Collections.Generic.IList<Token> tokens)
        : base(tokens[0])
    {
        if (tokens.Count == 1)
        {
            Token token = tokens[0];
            if (token.Kind != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)
            {
                this._first = GridLine.ParseValue(token);
            }
            else
            {
                this._isAuto = true;
            }
            return;
        }
        if (tokens.Count != 2)
        {
            throw new UnexpectedTokenException(tokens[2]);
        }
        this._first = GridLine.ParseValue(tokens[0]);
        this._second = GridLine.ParseValue(tokens[1]);
    }

    private static GridLine.GridValue ParseValue(Token token)
    {
        LanvoDex.General.Paper.Css.Parser.TokenType kind = token.Kind;
        if (kind == LanvoDex.General.Paper.Css.Parser.TokenType.String)
        {
            return new GridLine.GridValue(token.Value.Trim(new char[] { '\'', '\"' }));
        }
        if (kind == LanvoDex.General.Paper.Css.Parser.TokenType.Integer)
        {
            return new GridLine.GridValue((int)new CssValueParser(true).Parse(token).ToNumber());
        }
        switch (kind)
        {
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEnd:
            return GridLine.GridValue.CreateEnd();
        case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordStart:
            return GridLine.GridValue.CreateStart();
        }
        throw new UnexpectedTokenException(token);
    }

    protected override string BuildText()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        if (this.IsAuto())
        {
            builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 13));
            return builder.ToString();
        }
        builder.Append(this.GetFirst());
        if (this.GetSecond() != null)
        {
            builder.Append(this.GetSecond());
        }
        return builder.ToString();
    }

    public bool IsAuto()
    {
        return this._isAuto;
    }

    public GridLine.GridValue GetFirst()
    {
        return this._first;
    }

    public GridLine.GridValue GetSecond()
    {
        return this._second;
    }

    internal static GridLine CreateAuto()
    {
        GridLine line = new GridLine();
        line._isAuto = true;
        return line;
    }

    internal class GridValue
    {
        private string _text;
        private int _integer;
        private bool _isStart;
        private bool _isEnd;
        private bool _isText;
        private bool _isInteger;

        private GridValue()
        {
        }

        internal GridValue(string text)
        {
            this._text = text;
            this._isText = true;
        }

        internal GridValue(int integer)
        {
            this._integer = integer;
            this._isInteger = true;
        }

        public bool IsInteger()
        {
            return this._isInteger;
        }

        public bool IsText()
        {
            return this._isText;
        }

        public bool IsEnd()
        {
            return this._isEnd;
        }

        public bool IsStart()
        {
            return this._isStart;
        }

        public int GetInteger()
        {
            return this._integer;
        }

        public string GetText()
        {
            return this._text;
        }

        public override string ToString()
        {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            if (this.IsInteger())
            {
                builder.Append(this.GetInteger());
            }
            else if (this.IsText())
            {
                builder.Append(this.GetText());
            }
            else if (this.IsStart())
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 5));
            }
            else
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 5));
            }
            return builder.ToString();
        }

        internal static GridLine.GridValue CreateStart()
        {
            GridLine.GridValue value = new GridLine.GridValue();
            value._isStart = true;
            return value;
        }

        internal static GridLine.GridValue CreateEnd()
        {
            GridLine.GridValue value = new GridLine.GridValue();
            value._isEnd = true;
            return value;
        }
    }
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class PageBreakProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.PageBreak>
{
    internal PageBreakProperty(Token token, System.Collections.Generic.IList<Token> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.PageBreakInside, token, tokens)
    {
    }

    internal PageBreakProperty(LanvoDex.General.Paper.Css.Model.PageBreak value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.PageBreakInside, value)
    {
    }

    private PageBreakProperty()
    {
    }

    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.PageBreak>> CreateInstance()
    {
        return new PageBreakProperty();
    }

    public static PageBreakProperty CreateAuto()
    {
        return new PageBreakProperty(LanvoDex.General.Paper.Css.Model.PageBreak.Auto);
    }
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class GridRowProperty : CssPropertyValue<GridLine>
{
    internal GridRowProperty(Token token, System.Collections.Generic.IList<Token> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridRow, token, tokens)
    {
    }

    private GridRowProperty(GridLine value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridRow, value)
    {
    }

    private GridRowProperty()
    {
    }

    internal override GridLine ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        return new GridLine(tokens);
    }

    protected override CssPropertyValue<GridLine> CreateInstance()
    {
        return new GridRowProperty();
    }

    internal static GridRowProperty CreateDefault()
    {
        return new GridRowProperty(GridLine.CreateAuto());
    }
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class GridRowAlignProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.GridAlign>
{
    internal GridRowAlignProperty(Token token, System.Collections.Generic.IList<Token> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridRowAlign, token, tokens)
    {
    }

    private GridRowAlignProperty(LanvoDex.General.Paper.Css.Model.GridAlign value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridRowAlign, value)
    {
    }

    private GridRowAlignProperty()
    {
    }

    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.GridAlign>> CreateInstance()
    {
        return new GridRowAlignProperty();
    }

    internal static GridRowAlignProperty CreateDefault()
    {
        return new GridRowAlignProperty(LanvoDex.General.Paper.Css.Model.GridAlign.Stretch);
    }
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class GridColumnProperty : CssPropertyValue<GridLine>
{
    internal GridColumnProperty(Token token, System.Collections.Generic.IList<Token> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridColumn, token, tokens)
    {
    }

    private GridColumnProperty(GridLine value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridColumn, value)
    {
    }

    private GridColumnProperty()
    {
    }

    internal override GridLine ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        return new GridLine(tokens);
    }

    protected override CssPropertyValue<GridLine> CreateInstance()
    {
        return new GridColumnProperty();
    }

    internal static GridColumnProperty CreateDefault()
    {
        return new GridColumnProperty(GridLine.CreateAuto());
    }
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class GridCellProperty : CssPropertyValue<TextValue>
{
    internal GridCellProperty(Token token, System.Collections.Generic.IList<Token> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridCell, token, tokens)
    {
    }

    private GridCellProperty(TextValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridCell, value)
    {
    }

    private GridCellProperty()
    {
    }

    internal override TextValue ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(this.Reader(), tokens);
        values.Validate();
        if (values.IsImportant)
        {
            return TextValue.CreateNone();
        }
        return new TextValue(values.FirstValue);
    }

    protected override CssPropertyValue<TextValue> CreateInstance()
    {
        return new GridCellProperty();
    }

    internal static GridCellProperty CreateDefault()
    {
        return new GridCellProperty(TextValue.CreateNone());
    }
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class FontWeightProperty : CssPropertyValue<FontWeightValue>
{
    internal FontWeightProperty(Token token, System.Collections.Generic.IList<Token> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontWeight, token, tokens)
    {
    }

    internal FontWeightProperty(FontWeightValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontWeight, value)
    {
    }

    private FontWeightProperty()
    {
    }

    /// <summary>
    /// A font-weight keyword, or one of the numbers 100 to 900 in steps of 100.
    /// </summary>
    internal override FontWeightValue ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(this.Reader(), tokens);
        values.Validate();
        Token token = values.FirstValue;
        LanvoDex.General.Paper.Css.Model.FontWeight keyword;
        if (CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.FontWeight>().TryParse(token, out keyword))
        {
            return new FontWeightValue(token, keyword);
        }
        int number;
        if (token.Kind != LanvoDex.General.Paper.Css.Parser.TokenType.Number || !int.TryParse(token.Value, out number))
        {
            throw new UnexpectedTokenException(token);
        }
        switch (number)
        {
            case 100:
            case 200:
            case 300:
            case 400:
            case 500:
            case 600:
            case 700:
            case 800:
            case 900:
                return new FontWeightValue(token, number);
        }
        throw new UnexpectedTokenException(token);
    }

    protected override CssPropertyValue<FontWeightValue> CreateInstance()
    {
        return new FontWeightProperty();
    }

    public static FontWeightProperty CreateDefault()
    {
        return new FontWeightProperty(FontWeightValue.CreateNormal());
    }
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class DropInitialSizeProperty : CssPropertyValue<LengthProperty>
{
    internal DropInitialSizeProperty(Token token, System.Collections.Generic.IList<Token> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialSize, token, tokens)
    {
    }

    internal DropInitialSizeProperty(LengthProperty value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialSize, value)
    {
    }

    private DropInitialSizeProperty()
    {
    }

    internal override LengthProperty ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(this.Reader(), tokens);
        return new LengthProperty(values.FirstValue);
    }

    protected override CssPropertyValue<LengthProperty> CreateInstance()
    {
        return new DropInitialSizeProperty();
    }

    public static DropInitialSizeProperty CreateDefault()
    {
        return new DropInitialSizeProperty(LengthProperty.CreateDefault());
    }
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class BorderRightColorProperty : CssPropertyValue<ColorPropertyValue>
{
    internal BorderRightColorProperty(Token token, System.Collections.Generic.IList<Token> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderRightColor, token, tokens)
    {
    }

    internal BorderRightColorProperty(System.Drawing.Color color)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderRightColor, new ColorPropertyValue(Token.CreateEmpty(), color))
    {
    }

    internal BorderRightColorProperty(ColorValue color)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderRightColor, new ColorPropertyValue(Token.CreateEmpty(), color))
    {
    }

    private BorderRightColorProperty()
    {
    }

    internal override ColorPropertyValue ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(this.Reader(), tokens);
        values.Validate();
        ColorValue color;
        if (!new SelectorParser().TryParse(values.FirstValue, out color))
        {
            throw new UnexpectedTokenException(values.FirstValue);
        }
        return new ColorPropertyValue(values.FirstValue, color);
    }

    protected override CssPropertyValue<ColorPropertyValue> CreateInstance()
    {
        return new BorderRightColorProperty();
    }

    internal static BorderRightColorProperty CreateDefault()
    {
        return new BorderRightColorProperty(new ColorValue());
    }
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class BorderImageSourceProperty : CssPropertyValue<UrlValue>
{
    private BorderImageSourceProperty()
    {
    }

    internal BorderImageSourceProperty(Token token, System.Collections.Generic.IList<Token> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSource, token, tokens)
    {
    }

    internal BorderImageSourceProperty(UrlValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSource, value)
    {
    }

    internal override UrlValue ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(this.Reader(), tokens);
        values.Validate();
        return new UrlValue(values.FirstValue);
    }

    protected override CssPropertyValue<UrlValue> CreateInstance()
    {
        return new BorderImageSourceProperty();
    }

    public static BorderImageSourceProperty CreateDefault()
    {
        return new BorderImageSourceProperty(UrlValue.CreateEmpty());
    }
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class BaselineShiftProperty : CssPropertyValue<BaselineShiftValue>
{
    internal BaselineShiftProperty(Token token, System.Collections.Generic.IList<Token> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BaselineShift, token, tokens)
    {
    }

    internal BaselineShiftProperty(BaselineShiftValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BaselineShift, value)
    {
    }

    private BaselineShiftProperty()
    {
    }

    internal override BaselineShiftValue ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(this.Reader(), tokens);
        return new BaselineShiftValue(values.FirstValue);
    }

    protected override CssPropertyValue<BaselineShiftValue> CreateInstance()
    {
        return new BaselineShiftProperty();
    }

    public static BaselineShiftProperty CreateDefault()
    {
        return new BaselineShiftProperty(BaselineShiftValue.CreateDefault());
    }
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class BackgroundColorProperty : CssPropertyValue<ColorPropertyValue>
{
    internal BackgroundColorProperty(Token token, System.Collections.Generic.IList<Token> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor, token, tokens)
    {
    }

    private BackgroundColorProperty()
    {
    }

    private BackgroundColorProperty(System.Drawing.Color color)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor, new ColorPropertyValue(Token.CreateEmpty(), color))
    {
    }

    internal override ColorPropertyValue ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        DeclarationValues values = new DeclarationValues(this.Reader(), tokens);
        values.Validate();
        ColorValue color;
        if (!new SelectorParser().TryParse(values.FirstValue, out color))
        {
            throw new UnexpectedTokenException(values.FirstValue);
        }
        return new ColorPropertyValue(values.FirstValue, color);
    }

    protected override CssPropertyValue<ColorPropertyValue> CreateInstance()
    {
        return new BackgroundColorProperty();
    }

    public static BackgroundColorProperty CreateDefault()
    {
        return new BackgroundColorProperty(System.Drawing.Color.Transparent);
    }
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class AnimationPlayStateProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.AnimationPlayState>
{
    internal AnimationPlayStateProperty(Token token, System.Collections.Generic.IList<Token> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationPlayState, token, tokens)
    {
    }

    private AnimationPlayStateProperty()
    {
    }

    internal AnimationPlayStateProperty(LanvoDex.General.Paper.Css.Model.AnimationPlayState value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationPlayState, value)
    {
    }

    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.AnimationPlayState>> CreateInstance()
    {
        return new AnimationPlayStateProperty();
    }

    public static AnimationPlayStateProperty CreateDefault()
    {
        return new AnimationPlayStateProperty(LanvoDex.General.Paper.Css.Model.AnimationPlayState.Running);
    }
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class AnimationDelayProperty : CssPropertyValue<AuralTime>
{
    internal AnimationDelayProperty(Token token, System.Collections.Generic.IList<Token> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDelay, token, tokens)
    {
    }

    private AnimationDelayProperty()
    {
    }

    internal AnimationDelayProperty(AuralTime value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDelay, value)
    {
    }

    internal override AuralTime ParseValue(System.Collections.Generic.IList<Token> tokens)
    {
        return new AuralTime(tokens[0]);
    }

    protected override CssPropertyValue<AuralTime> CreateInstance()
    {
        return new AnimationDelayProperty();
    }

    public static AnimationDelayProperty CreateDefault()
    {
        return new AnimationDelayProperty(AuralTime.CreateZero());
    }
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class NegatedCondition : CssCondition, ICondition
{
    private ICondition _condition;

    public NegatedCondition(ICondition condition)
    {
        this._condition = condition;
    }

    public override bool Matches(MediaContext context)
    {
        return !this._condition.Matches(context);
    }

    public override string ToString()
    {
        return LanvoDex.Actions.PdfNamedAction.b("", 2) + this._condition;
    }
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class FitsWidthCondition : WidthEqualsCondition
{
    public FitsWidthCondition(Token name, Token value)
        : base(name, value)
    {
    }

    public override bool IsMatch(MediaContext context)
    {
        return this.GetLength().ToNumber() <= context.PaperSize.Width;
    }
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class FitsPrintWidthCondition : AltWidthEqualsCondition
{
    public FitsPrintWidthCondition(Token name, Token value)
        : base(name, value)
    {
    }

    public override bool IsMatch(MediaContext context)
    {
        return this.GetLength().ToNumber() <= context.ScreenSize.Width;
    }
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class FitsViewWidthCondition : WidthCondition
{
    public FitsViewWidthCondition(Token name, Token value)
        : base(name, value)
    {
    }

    public override bool IsMatch(MediaContext context)
    {
        return this.GetLength().ToNumber() <= context.ScreenSize.Width;
    }
}
#endif
