/*
 * Holds a transform origin as an OriginValue built straight from the whole token argument list,
 * with no token reader; the default wraps OriginValue.Default in a new property object on every
 * access.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TransformOriginProperty : PropertyBase<OriginValue>
{
    internal TransformOriginProperty(CssToken source, IList<CssToken> args)
        : base(PropertyType.TransformOrigin, source, args)
    {
    }

    internal TransformOriginProperty(OriginValue value)
        : base(PropertyType.TransformOrigin, value)
    {
    }

    private TransformOriginProperty()
    {
    }

    internal override OriginValue CreateValue(IList<CssToken> args)
    {
        // All reading of the arguments, including how many there are, is left to the OriginValue
        // constructor.
        return new OriginValue(args);
    }

    protected override PropertyBase<OriginValue> CreateEmpty()
    {
        return new TransformOriginProperty();
    }

    public static TransformOriginProperty DefaultInstance
    {
        get
        {
            return new TransformOriginProperty(OriginValue.Default);
        }
    }
}
