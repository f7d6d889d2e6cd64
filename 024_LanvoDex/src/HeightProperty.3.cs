/*
 * Defines the height property over a LengthValueBase, built either from CSS tokens or from a ready
 * value. Its default holds LengthValueBase.Null().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// 属性 ：高
/// </summary>
internal class HeightProperty : PropertyBase2<LengthValueBase>
{
    internal HeightProperty(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.Height, token, tokens)
    {
    }

    internal HeightProperty(LengthValueBase measurement)
        : base(PropertyType.Height, measurement)
    {
    }

    private HeightProperty()
    {
    }

    /// <summary>
    /// Uses the private constructor so that cloning keeps this exact type.
    /// </summary>
    protected override PropertyBase2<LengthValueBase> CreateEmpty()
    {
        return new HeightProperty();
    }

    public static HeightProperty CreateDefault()
    {
        return new HeightProperty(LengthValueBase.Null());
    }
}
