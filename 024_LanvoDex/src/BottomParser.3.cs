/*
 * Declares the Bottom property as holding a CssHeightValue, built either from a token with its
 * token list or from an existing value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BottomParser : PropertyBase<CssHeightValue>
{
    internal BottomParser(ComponentValue2 token, IList<ComponentValue2> tokens)
        : base(PropertyType.Bottom, token, tokens) { }
    internal BottomParser(CssHeightValue value) : base(PropertyType.Bottom, value) { }
    private BottomParser() { }

    protected override PropertyBase<CssHeightValue> CreateEmpty()
    {
        return new BottomParser();
    }

    /// <summary>
    /// The default wraps the instance returned by CssHeightValue.GetInstance.
    /// </summary>
    public static BottomParser CreateDefault()
    {
        return new BottomParser(CssHeightValue.GetInstance());
    }
}
