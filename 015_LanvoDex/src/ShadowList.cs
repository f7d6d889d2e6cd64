using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using CssUnitType = LanvoDex.General.Paper.Css.Model.CssUnitType;
#if LANVODEX_CSS_WORD_GROUP
using PropertyType = LanvoDex.General.Paper.Css.Model.PropertyType;
#endif
using TokenType = LanvoDex.General.Paper.Css.Parser.TokenType;

#if LANVODEX_CSS_WORD_GROUP
internal class ShadowList : CssExpression
{
    private bool isNone;
    private IList<ShadowList.Shadow> shadows = new List<ShadowList.Shadow>();

    internal ShadowList(IList<Token> tokens) : base(tokens[0])
    {
        if (tokens.Count == 1)
        {
            if (tokens[0].Kind == TokenType.KeywordNone)
            {
                isNone = true;
                return;
            }
            throw new UnexpectedTokenException(tokens[0]);
        }

        int position = 1;
        Shadow shadow = new Shadow();
        foreach (Token token in tokens)
        {
            if (token.Kind == TokenType.KeywordInset)
            {
                shadow.SetInset(true);
                continue;
            }

            if (IsLengthToken(token))
            {
                CssLength length = new CssValueParser(false).__n5feceb66ffc86f38d952786c(token);
                switch (position)
                {
                    case 1:
                        shadow.SetOffsetX(length);
                        break;
                    case 2:
                        shadow.SetOffsetY(length);
                        break;
                    case 3:
                        shadow.SetBlurRadius(length);
                        break;
                    case 4:
                        shadow.SetSpreadRadius(length);
                        break;
                    default:
                        throw new UnexpectedTokenException(token);
                }
                position++;
                continue;
            }

            if (IsColorToken(token))
            {
                ColorValue color = new SelectorParser().__n5feceb66ffc86f38d952786c(token);
                shadow.SetColor(new ColorPropertyValue(token, color));
                continue;
            }

            if (token.Kind != TokenType.Comma)
            {
                throw new UnexpectedTokenException(token);
            }

            if (shadow.GetOffsetX() == null || shadow.GetOffsetY() == null)
            {
                throw new UnexpectedTokenException(token);
            }

            shadows.Add(shadow);
            shadow = new Shadow();
            position = 1;
        }

        if (shadow.GetOffsetX() == null || shadow.GetOffsetY() == null)
        {
            throw new UnexpectedTokenException(tokens[tokens.Count - 1]);
        }

        shadows.Add(shadow);
    }

    internal ShadowList() : base(Token.CreateEmpty())
    {
        isNone = true;
    }

    protected override string BuildText()
    {
        int key = 12;
        StringBuilder text = new StringBuilder();
        for (int index = 0; index < Shadows().Count; index++)
        {
            Shadow shadow = Shadows()[index];
            if (shadow.GetInset())
            {
                text.AppendFormat(PdfNamedAction.b("", key), text.Length == 0 ? "" : PdfNamedAction.b("", key));
            }

            text.AppendFormat(PdfNamedAction.b("", key), shadow.GetOffsetX(), shadow.GetOffsetY(), text.Length == 0 ? "" : PdfNamedAction.b("", key));

            if (shadow.GetBlurRadius() != null)
            {
                text.AppendFormat(PdfNamedAction.b("", key), shadow.GetBlurRadius(), text.Length == 0 ? "" : PdfNamedAction.b("", key));
            }

            if (shadow.GetSpreadRadius() != null)
            {
                text.AppendFormat(PdfNamedAction.b("", key), shadow.GetSpreadRadius(), text.Length == 0 ? "" : PdfNamedAction.b("", key));
            }

            if (shadow.GetColor() != null)
            {
                text.AppendFormat(PdfNamedAction.b("", key), shadow.GetColor(), text.Length == 0 ? "" : PdfNamedAction.b("", key));
            }

            if (index != Shadows().Count - 1)
            {
                text.Append(PdfNamedAction.b("", key));
            }
        }

        return text.ToString();
    }

    public static ShadowList CreateNone()
    {
        return new ShadowList();
    }

    public bool IsNone()
    {
        return isNone;
    }

    public IList<ShadowList.Shadow> Shadows()
    {
        return shadows;
    }

    private static bool IsColorToken(Token token)
    {
        return token.Kind == TokenType.Hexcolor
            || token.Kind == TokenType.Color
            || token.Kind == TokenType.Ident;
    }

    private static bool IsLengthToken(Token token)
    {
        return token.Kind == TokenType.ValueEms
            || token.Kind == TokenType.ValueExs
            || token.Kind == TokenType.ValuePx
            || token.Kind == TokenType.ValueCm
            || token.Kind == TokenType.ValueMm
            || token.Kind == TokenType.ValueIn
            || token.Kind == TokenType.ValuePt
            || token.Kind == TokenType.ValuePc;
    }

    internal class Shadow
    {
        private CssLength offsetX;
        private CssLength offsetY;
        private CssLength blurRadius;
        private CssLength spreadRadius;
        private ColorPropertyValue color;
        private bool inset;

        public CssLength GetOffsetX()
        {
            return offsetX;
        }

        internal void SetOffsetX(CssLength value)
        {
            offsetX = value;
        }

        public CssLength GetOffsetY()
        {
            return offsetY;
        }

        internal void SetOffsetY(CssLength value)
        {
            offsetY = value;
        }

        public CssLength GetBlurRadius()
        {
            return blurRadius;
        }

        internal void SetBlurRadius(CssLength value)
        {
            blurRadius = value;
        }

        public CssLength GetSpreadRadius()
        {
            return spreadRadius;
        }

        internal void SetSpreadRadius(CssLength value)
        {
            spreadRadius = value;
        }

        public ColorPropertyValue GetColor()
        {
            return color;
        }

        internal void SetColor(ColorPropertyValue value)
        {
            color = value;
        }

        public bool GetInset()
        {
            return inset;
        }

        internal void SetInset(bool value)
        {
            inset = value;
        }
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class ValuePair : CssExpression
{
    private CssLength first;
    private CssLength second;

    internal ValuePair(IList<Token> tokens) : base(tokens[0])
    {
        if (tokens.Count == 1)
        {
            first = second = new CssValueParser(true).__n5feceb66ffc86f38d952786c(tokens[0]);
            return;
        }

        if (tokens.Count == 2)
        {
            first = new CssValueParser(true).__n5feceb66ffc86f38d952786c(tokens[0]);
            second = new CssValueParser(true).__n5feceb66ffc86f38d952786c(tokens[1]);
            return;
        }

        throw new UnexpectedTokenException(tokens[2]);
    }

    internal ValuePair(CssLength value) : base(Token.CreateEmpty())
    {
        second = first = value;
    }

    protected override string BuildText()
    {
        int key = 10;
        StringBuilder text = new StringBuilder();
        if (first.Equals(second))
        {
            text.Append(first);
        }
        else
        {
            text.AppendFormat(PdfNamedAction.b("", key), first, second);
        }
        return text.ToString();
    }

    public static ValuePair CreateZero()
    {
        return new ValuePair(new CssLength(0f, CssUnitType.Number));
    }

    public CssLength First()
    {
        return first;
    }

    public CssLength Second()
    {
        return second;
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class AndMatcher<T> : IPredicate<T>
{
    private IPredicate<T> left;
    private IPredicate<T> right;

    public AndMatcher(IPredicate<T> left, IPredicate<T> right)
    {
        this.left = left;
        this.right = right;
    }

    public bool Matches(T item)
    {
        return left.Matches(item) && right.Matches(item);
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal abstract class Matcher<T> : IPredicate<T>
{
    public abstract bool Matches(T item);

    public static IPredicate<T> And(Matcher<T> left, Matcher<T> right)
    {
        return left.And(right);
    }

    public static IPredicate<T> Or(Matcher<T> left, Matcher<T> right)
    {
        return left.Or(right);
    }

    public static IPredicate<T> Not(Matcher<T> matcher)
    {
        return matcher.Not();
    }

    public static bool IsFalse(Matcher<T> matcher)
    {
        return false;
    }

    public static bool IsTrue(Matcher<T> matcher)
    {
        return false;
    }

    public IPredicate<T> And(IPredicate<T> other)
    {
        return new AndMatcher<T>(this, other);
    }

    public IPredicate<T> Or(IPredicate<T> other)
    {
        return new OrMatcher<T>(this, other);
    }

    public IPredicate<T> Not()
    {
        return new NegatedSelector<T>(this);
    }
}
#endif

internal class ColorValue
{
    private System.Drawing.Color color;
    private System.Drawing.Color overrideColor;
    private Token token;
    private bool isDefault;

    public ColorValue()
    {
        isDefault = true;
    }

    public ColorValue(System.Drawing.Color color)
    {
        this.color = color;
    }

    public ColorValue(System.Drawing.Color color, Token token)
    {
        this.color = color;
        this.token = token;
    }

    public bool IsDefault()
    {
        return isDefault;
    }

    internal void SetOverrideColor(System.Drawing.Color value)
    {
        overrideColor = value;
    }

    public System.Drawing.Color GetEffectiveColor()
    {
        if (IsDefault())
        {
            return overrideColor;
        }
        return color;
    }

    public override string ToString()
    {
        if (IsDefault())
        {
            return "Arc";
        }

        if (token == null)
        {
            return color.ToString();
        }

        return token.Value;
    }
}

#if LANVODEX_CSS_WORD_GROUP
internal class MarqueeValues : PropertyResolverBase
{
    internal MarqueeValues(ElementStyle style)
        : base(style)
    {
    }

    public LanvoDex.General.Paper.Css.Model.MarqueeDirection MarqueeDirection()
    {
        return this.Resolve<MarqueeDirectionDeclaration>(PropertyType.MarqueeDirection, MarqueeDirectionDeclaration.CreateDefault()).Value().ilz();
    }

    public LanvoDex.General.Paper.Css.Model.MarqueeSpeed MarqueeSpeed()
    {
        return this.Resolve<MarqueeSpeedProperty>(PropertyType.MarqueeSpeed, MarqueeSpeedProperty.CreateDefault()).Value().ilz();
    }

    public LanvoDex.General.Paper.Css.Model.MarqueeStyle MarqueeStyle()
    {
        return this.Resolve<MarqueeStyleProperty>(PropertyType.MarqueeStyle, MarqueeStyleProperty.CreateDefault()).Value().ilz();
    }

    public int MarqueeLoopCount()
    {
        float value = this.Resolve<MarqueeLoopProperty>(PropertyType.MarqueeLoop, MarqueeLoopProperty.Create()).Value().inh().Value();

        if (float.IsPositiveInfinity(value))
        {
            return int.MaxValue;
        }
        return (int)value;
    }

    public float MarqueePlayCount()
    {
        return this.Resolve<MarqueePlayCountProperty>(PropertyType.MarqueePlayCount, MarqueePlayCountProperty.CreateDefault()).Value().inh().Value();
    }
}
#endif

internal class StringStyleSource : StyleSource
{
    private string location;

    public StringStyleSource(string location)
        : base(string.Empty)
    {
        this.location = location;
    }

    public override string Location()
    {
        return location;
    }

    public override StyleSource.SourceType Kind()
    {
        return StyleSource.SourceType.User;
    }
}

internal class IndexedStyleSource : StyleSource
{
    private int index;
    private StyleSource source;

    public IndexedStyleSource(StyleSource source, int index)
        : base(source.Text())
    {
        this.source = source;
        this.index = index;
    }

    public StyleSource Source()
    {
        return source;
    }

    public int Index()
    {
        return index;
    }

    public override string Location()
    {
        return source.Location();
    }

    public override StyleSource.SourceType Kind()
    {
        return StyleSource.SourceType.Indexed;
    }
}
