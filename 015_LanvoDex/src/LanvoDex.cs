using System;
using System.Text;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Model.Functions;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;


#if LANVODEX_CSS_WORD_GROUP
internal class LengthValue : CssExpression
{
    private readonly CssLength position;
    internal LengthValue(Token token)
        : base(token)
    {
        if (token.Kind == TokenType.KeywordTop)
        {
            position = (new CssLength(0, CssUnitType.Percent));
        }
        else if (token.Kind == TokenType.KeywordRight)
        {
            position = (new CssLength(100, CssUnitType.Percent));
        }
        else if (token.Kind == TokenType.KeywordLeft)
        {
            position = (new CssLength(0, CssUnitType.Percent));
        }
        else if (token.Kind == TokenType.KeywordBottom)
        {
            position = (new CssLength(100, CssUnitType.Percent));
        }
        else if (token.Kind == TokenType.KeywordCenter)
        {
            position = (new CssLength(50, CssUnitType.Percent));
        }
        else position = new CssValueParser(false).__n5feceb66ffc86f38d952786c(token);
    }

    private LengthValue(CssLength length)
        : base(Token.CreateEmpty())
    {
        position = length;
    }


    [System.Runtime.CompilerServices.SpecialName]
    public CssLength GetPosition() { return position; }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildText()
    {
        StringBuilder builder = new StringBuilder();
        builder.AppendFormat(PdfNamedAction.b("", 3), GetPosition());
        return builder.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static LengthValue Start()
    {
        return new LengthValue(new CssLength(0, CssUnitType.Percent));
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static LengthValue Center()
    {
        return new LengthValue(new CssLength(50, CssUnitType.Percent));
    }
}
#endif



#if LANVODEX_CSS_WORD_GROUP
internal class FloatOffsetValue : CssExpression
{
    private CssLength horizontal;
    private CssLength vertical;

    internal FloatOffsetValue(IList<Token> tokens)
        : base(tokens[0])
    {
        ValueParser<CssLength> parser = new CssValueParser(true);
        if (tokens.Count == 1)
        {
            horizontal = parser.__n5feceb66ffc86f38d952786c(tokens[0]);
            vertical = new CssLength(0, CssUnitType.Number);
        }
        else if (tokens.Count == 2)
        {
            horizontal = parser.__n5feceb66ffc86f38d952786c(tokens[0]);
            vertical = parser.__n5feceb66ffc86f38d952786c(tokens[1]);
        }
        else throw new UnexpectedTokenException(tokens[2]);
    }

    internal FloatOffsetValue()
        : base(Token.CreateEmpty())
    {
        horizontal = vertical = new CssLength(0, CssUnitType.Number);
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildText()
    {
        return string.Format(PdfNamedAction.b("", 16),
                             GetHorizontal(),
                             GetVertical());
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static FloatOffsetValue Default()
    {
        return new FloatOffsetValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssLength GetVertical() { return vertical; }

    [System.Runtime.CompilerServices.SpecialName]
    public CssLength GetHorizontal() { return horizontal; }
}
#endif


#if LANVODEX_CSS_WORD_GROUP
internal class OrMatcher<T0> : IPredicate<T0>
{
    private IPredicate<T0> first;
    private IPredicate<T0> second;

    internal OrMatcher(IPredicate<T0> first, IPredicate<T0> second)
    {
        this.first = first;
        this.second = second;
    }

    public bool Matches(T0 item)
    {
        if (first.Matches(item))
        {
            return true;
        }

        return second.Matches(item);
    }
}
#endif

// Named only by the CSS engine (015 CssStyleContext/ElementStyle/ReportDocument, out): its node is the @keyframes rule (GetName/GetStyles), not the element-tree ContentNode.
#if LANVODEX_CSS_WORD_GROUP
internal class LayoutSettings : IEnumerable<ContentNode>, System.Collections.ICollection
{
    private Dictionary<string, ContentNode> nodes = new Dictionary<string, ContentNode>();
    internal void AddOrReplace(ContentNode node)
    {
        if (nodes.ContainsKey(node.__nd4735e3a265e16eee03f5971()))
        {
            nodes[node.__nd4735e3a265e16eee03f5971()] = node;
        }
        else nodes.Add(node.__nd4735e3a265e16eee03f5971(), node);
    }

    [System.Runtime.CompilerServices.IndexerName("atrl")]
    public ContentNode this[string name]
    {
        get
        {
            if (nodes.ContainsKey(name))
            {
                return nodes[name];
            }
            return null;
        }
    }

    public IEnumerator<ContentNode> GetEnumerator()
    {
        return nodes.Values.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    public void CopyTo(Array array, int index)
    {
        ContentNode[] items = new ContentNode[nodes.Count];
        nodes.Values.CopyTo(items, 0);
        items.CopyTo(array, index);
    }

    int System.Collections.ICollection.Count
    {
        get { return nodes.Count; }
    }

    object System.Collections.ICollection.SyncRoot
    {
        get { return nodes; }
    }

    bool System.Collections.ICollection.IsSynchronized
    {
        get { return true; }
    }

    public override string ToString()
    {
        if (((System.Collections.ICollection)this).Count == 0)
        {
            return string.Empty;
        }
        StringBuilder builder = new StringBuilder();
        foreach (KeyValuePair<string, ContentNode> pair in nodes)
        {
            builder.AppendFormat(PdfNamedAction.b("", 6), pair.Value);
        }
        return builder.ToString(0, builder.Length - 1);
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal abstract class FlagPropertyBase<T0> : CssStructValue<T0> where T0 : struct
{
    internal FlagPropertyBase(PropertyType type, Token token, IList<Token> tokens)
        : base(type, token, tokens)
    {

    }

    internal FlagPropertyBase(PropertyType type, StructValue<T0> value)
        : base(type, value)
    {

    }

    internal FlagPropertyBase(PropertyType type, T0 value)
        : this(type, new StructValue<T0>(Token.CreateEmpty(), value))
    {

    }

    protected FlagPropertyBase() { }

    private static bool TryReadFlag(Token token, out int result)
    {
        T0 value;
        if (!new ValueReader<T0>().__n5feceb66ffc86f38d952786c(token, out value))
        {
            result = 0;
            return false;
        }
        result = Convert.ToInt32(value);
        return true;
    }
}
#endif

[System.Reflection.DefaultMember("Item")]
internal class StyleVisitor : IEnumerable<CssCounter>
{
    private Dictionary<string, CssCounter> counters;
    internal StyleVisitor()
    {
        counters = new Dictionary<string, CssCounter>();
    }
    internal void AddCounter(string name)
    {
        AddCounter(name, 0);
    }

    internal void AddCounter(string name, int value)
    {
        counters.Add(name, new CssCounter(name, value));
    }

    public bool HasCounter(string name)
    {
        return counters.ContainsKey(name);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssCounter GetCounter(string name)
    {
        return counters[name];
    }

    internal CssCounter GetOrCreateCounter(string name)
    {
        if (!HasCounter(name))
        {
            AddCounter(name);
        }
        return GetCounter(name);
    }

    internal virtual StyleVisitor Clone()
    {
        StyleVisitor copy = new StyleVisitor();
        copy.counters = new Dictionary<string, CssCounter>();
        foreach (CssCounter counter in counters.Values)
        {
            copy.counters.Add(counter.GetName(), counter.Copy());
        }
        return copy;
    }

    public IEnumerator<CssCounter> GetEnumerator()
    {
        return counters.Values.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }
}

internal sealed class CssCounter : ICloneable
{
    private readonly string name;
    private int value;

    internal CssCounter(string name, int value)
    {
        this.name = name;
        this.value = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetName() { return name; }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetValue() { return value; }

    internal void Reset()
    {
        this.SetValue(0);
    }

    internal void SetValue(int value)
    {
        this.value = value;
    }

    internal void Increment()
    {
        this.Increment(1);
    }

    internal void Increment(int amount)
    {
        this.value += amount;
    }

    object ICloneable.Clone()
    {
        return this.Copy();
    }

    internal CssCounter Copy()
    {
        return new CssCounter(name, value);
    }
}

#if LANVODEX_CSS_WORD_GROUP
internal class CssPause : PropertyResolverBase
{
    internal CssPause(ElementStyle style)
        : base(style)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssLength GetPauseAfter()
    {
        return Resolve<PauseAfterProperty>(PropertyType.PauseAfter, PauseAfterProperty.CreateDefault())
            .ilv()
            .inh();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssLength GetPauseBefore()
    {
        return Resolve<PauseBeforeProperty>(PropertyType.PauseBefore, PauseBeforeProperty.Initial())
            .ilv()
            .inh();
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class CssTransition : PropertyResolverBase
{
    internal CssTransition(ElementStyle style)
        : base(style)
    {
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LengthOrKeyword GetTransitionDelay()
    {
        return Resolve<TransitionDelayProperty>(PropertyType.TransitionDelay, TransitionDelayProperty.CreateInitial())
            .ilv()
            .qxs();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LengthOrKeyword GetTransitionDuration()
    {
        return Resolve<TransitionDurationProperty>(PropertyType.TransitionDuration, TransitionDurationProperty.CreateDefault())
            .ilv()
            .qxs();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TimingFunctionValue GetTransitionTimingFunction()
    {
        return Resolve<TransitionTimingFunctionProperty>(PropertyType.TransitionTimingFunction, TransitionTimingFunctionProperty.CreateDefault())
            .ilv();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public AnimationSet GetTransitionProperty()
    {
        return Resolve<TransitionPropertyValue>(PropertyType.TransitionProperty, TransitionPropertyValue.CreateDefault())
            .ilv();
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class SkewYCommand : CssFunction
{
    private float angle;

    public SkewYCommand(float angle)
        : base(FunctionType.SKEWY)
    {
        this.angle = angle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetAngle() { return angle; }

    public override string ToString()
    {
        return string.Format(CssLength.Culture,
            PdfNamedAction.b("", 18), angle);
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class RotateZCommand : CssFunction
{
    private float angle;

    public RotateZCommand(float angle)
        : base(FunctionType.ROTATEZ)
    {
        this.angle = angle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetAngle() { return angle; }

    public override string ToString()
    {
        return string.Format(CssLength.Culture,
            PdfNamedAction.b("", 15), this.GetAngle());
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class RotateXCommand : CssFunction
{
    private float angle;

    public RotateXCommand(float angle)
        : base(FunctionType.ROTATEX)
    {
        this.angle = angle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetAngle() { return angle; }

    public override string ToString()
    {
        return string.Format(CssLength.Culture,
            PdfNamedAction.b("", 18), this.GetAngle());
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class Rotate3DCommand : CssFunction
{
    private float angle;
    private float x;
    private float y;
    private float z;

    public Rotate3DCommand(float x, float y, float z, float angle)
        : base(FunctionType.ROTATE3D)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.angle = angle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetAngle() { return angle; }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetX() { return x; }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetY() { return y; }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetZ() { return z; }

    public override string ToString()
    {
        return string.Format(CssLength.Culture,
            PdfNamedAction.b("", 7),
                             GetX(),
                             GetY(),
                             GetZ(),
                             GetAngle());
    }
}
#endif
