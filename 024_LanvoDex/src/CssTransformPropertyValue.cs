/*
 * Wraps a CssTransformList as the Transform property type of CssPropertyBase. Create gives a value
 * holding CssTransformList.CreateNone(). CreateValue builds the list from tokens and CreateEmpty
 * supplies a bare instance, both as overrides the base class can call.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;


/// <summary>
/// Represents Css property value 'transform'. 
/// </summary>
class CssTransformPropertyValue : CssPropertyBase<CssTransformList>
{
    #region Static methods & variables.
    /// <summary>
    /// A new instance is built on each access.
    /// </summary>
    public static CssTransformPropertyValue Create
    {
        get { return new CssTransformPropertyValue(CssTransformList.CreateNone()); }
    }

    #endregion

    #region Internal constructors

    internal CssTransformPropertyValue(CssToken2 keyword, IList<CssToken2> tokenList)
        : base(PropertyType.Transform, keyword, tokenList)
    {
    }

    internal CssTransformPropertyValue(CssTransformList value)
        : base(PropertyType.Transform, value)
    {
    }

    /// <summary>
    /// Reachable only through CreateEmpty.
    /// </summary>
    private CssTransformPropertyValue()
    {
    }

    #endregion

    #region Other methods.
    internal override CssTransformList CreateValue(IList<CssToken2> tokenList)
    {
        return new CssTransformList(tokenList); 
    }

    protected override CssPropertyBase<CssTransformList> CreateEmpty()
    {
        return new CssTransformPropertyValue();
    }
    #endregion
}
