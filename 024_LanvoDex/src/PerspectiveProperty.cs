/*
 * Models perspective by reusing FlexBasisValue as its value type: Header runs ValueParser2 over
 * the source token and the value tokens and wraps the parsed result, while CreateAuto starts from
 * the value's initial state.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

//http://dev.w3.org/csswg/css3-transforms/#propdef-perspective
internal class PerspectiveProperty : TypedProperty<FlexBasisValue>
{
    internal PerspectiveProperty(
        TokenReader sourceToken,
        IList<TokenReader> tokens
        )
        : base(PropertyType.Perspective, sourceToken, tokens)
    { }

    internal PerspectiveProperty(FlexBasisValue value)
        : base(PropertyType.Perspective, value)
    { }

    private PerspectiveProperty()
    { }

    internal override FlexBasisValue Header(IList<TokenReader> tokens)
    {
        var i = new ValueParser2(SourceToken, tokens);
        return new FlexBasisValue(i.Value);
    }

    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
        return new PerspectiveProperty();
    }

    /// <summary>
    /// Starts the property from FlexBasisValue.Initial() rather than from parsed tokens.
    /// </summary>
    public static PerspectiveProperty CreateAuto()
    {
        return new PerspectiveProperty(FlexBasisValue.Initial());
    }
}
