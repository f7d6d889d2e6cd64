/*
 * Represents font-size-adjust over FontSizeAdjustValue. Parsing hands the tokens and ResolveAt to
 * a FontSizeAdjustParser and wraps its Result, and the default is FontSizeAdjustValue.NONE.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

internal class FontSizeAdjustProperty
    : PropertyBase<FontSizeAdjustValue>
{
    #region Constructors and Destructor

    internal FontSizeAdjustProperty(ComponentValue resolveAt, IList<ComponentValue> tokens)
        : base(PropertyType.FontSizeAdjust, resolveAt, tokens)
    {
    }

    internal FontSizeAdjustProperty(FontSizeAdjustValue result)
        : base(PropertyType.FontSizeAdjust, result)
    {
    }

    private FontSizeAdjustProperty()
        : base()
    {
    }

    #endregion // Constructors and Destructor

    #region Instance methods

    /// <summary>
    /// No checks happen here: the Result read from the parser is wrapped in a new
    /// FontSizeAdjustValue, so any handling of bad tokens lies with the parser or the value type.
    /// </summary>
    internal override FontSizeAdjustValue ParseValue(IList<ComponentValue> tokens)
    {
        FontSizeAdjustParser resolver =
            new FontSizeAdjustParser(this.ResolveAt, tokens);
        return new FontSizeAdjustValue(resolver.Result);
    }

    #endregion // Instance methods

    #region Class methods

    protected override PropertyBase<FontSizeAdjustValue> CreateEmpty()
    {
        return new FontSizeAdjustProperty();
    }

    public static FontSizeAdjustProperty CreateDefault()
    {
        return new FontSizeAdjustProperty(
            FontSizeAdjustValue.NONE
            );
    }

    #endregion // Class methods
}
