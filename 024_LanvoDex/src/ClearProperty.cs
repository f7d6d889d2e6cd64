/*
 * Wraps the clear value as an enum property, built from parsed tokens or from a ClearType value.
 * CreateNone gives the None instance, and CreateProperty gives the base class an empty one.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ClearProperty : PropertyBase<ClearType>
{
    internal ClearProperty(CssToken token, IList<CssToken> combinedTokens) : base(PropertyType.Clear, token, combinedTokens)
    {

    }

    internal ClearProperty(ClearType clearType) : base(PropertyType.Clear, clearType)
    {

    }

    private ClearProperty()
    {

    }

    protected override PropertyBase2<EnumValue<ClearType>> CreateProperty()
    {
        return new ClearProperty();
    }

    public static ClearProperty CreateNone()
    {
        return new ClearProperty(ClearType.None);
    }
}
