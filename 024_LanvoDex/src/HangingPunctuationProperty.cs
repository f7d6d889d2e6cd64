using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

#region HangingPunctuationProperty

internal class HangingPunctuationProperty : StructCssProperty<HangingPunctuation>
{
    #region constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="HangingPunctuationProperty"/> class.
    /// </summary>
    /// <param name="source">Source token.</param>
    /// <param name="values">The scanner.</param>
    internal HangingPunctuationProperty(CssTokenReader source, IList<CssTokenReader> values)
        : base(PropertyType.HangingPunctuation, source, values)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="HangingPunctuationProperty"/> class.
    /// </summary>
    /// <param name="value">value.</param>
    internal HangingPunctuationProperty(HangingPunctuation value)
        : base(PropertyType.HangingPunctuation, value)
    {
    }

    /// <summary>
    /// Prevents a default instance of the <see cref="HangingPunctuationProperty"/> class from being created.
    /// </summary>
    private HangingPunctuationProperty()
    {
    }
    #endregion

    #region prototype

    protected override TypedCssProperty<EnumPropertyValue<HangingPunctuation>> CreateInstance()
    {
        return new HangingPunctuationProperty();
    }

    #endregion

    #region static method

    public static HangingPunctuationProperty Default()
    {
        return new HangingPunctuationProperty(HangingPunctuation.None);
    }

    #endregion


}

#endregion
