using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Represents border-image-slice.
/// </summary>
internal class BorderImageSliceProperty : CssPropertyBase<BorderImageSliceValue>
{
    /// <summary>
    /// Initializes a new instance of <see cref="BorderImageSliceProperty"/> class.
    /// </summary>
    /// <param name="token">Exception info.</param>
    /// <param name="tokens">6.4.4. Value Definition Syntax.</param>
    internal BorderImageSliceProperty(CssToken2 token, IList<CssToken2> tokens)
        : base(PropertyType.BorderImageSlice, token, tokens)
    {
    }

    /// <summary>
    /// Initializes a new instance of <see cref="BorderImageSliceProperty"/> class.
    /// </summary>
    /// <param name="slice"><see cref="BorderImageSliceValue"/></param>
    internal BorderImageSliceProperty(BorderImageSliceValue slice)
        : base(PropertyType.BorderImageSlice, slice)
    {
    }

    /// <summary>
    /// Initializes a new instance of <see cref="BorderImageSliceProperty"/> class.
    /// </summary>
    private BorderImageSliceProperty()
    {
    }

    #region override

    /// <summary>
    /// Called when instance is initializing.
    /// </summary>
    /// <param name="tokens">6.4.4 Value Defination Syntax</param>
    /// <returns><see cref="BorderImageSliceValue"/>.</returns>
    internal override BorderImageSliceValue CreateValue(IList<CssToken2> tokens)
    {
        if (tokens.Count == 0)
        {
            throw new CssSyntaxException(jtl());
        }

        return new BorderImageSliceValue(tokens);
    }

    protected override CssPropertyBase<BorderImageSliceValue> CreateFactory()
    {
        return new BorderImageSliceProperty();
    }

    #endregion

    #region statics

    public static BorderImageSliceProperty Default()
    {
        return new BorderImageSliceProperty(BorderImageSliceValue.CreateDefault());
    }

    #endregion
}
