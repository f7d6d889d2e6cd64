using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Outline style property.
/// </summary>
internal class OutlineStyleProperty : StructCssProperty<BorderStyle>
{
    #region constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="OutlineStyleProperty"/> class.
    /// </summary>
    /// <param name="source">Source token.</param>
    /// <param name="values">The scanner to get css value.</param>
    internal OutlineStyleProperty(CssTokenReader source, IList<CssTokenReader> values) : base(PropertyType.OutlineStyle, source, values)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="OutlineStyleProperty"/> class.
    /// </summary>
    /// <param name="value">value.</param>
    internal OutlineStyleProperty(BorderStyle value) : base(PropertyType.OutlineStyle, value)
    {
    }

    /// <summary>
    /// Prevents a default instance of the <see cref="OutlineStyleProperty"/> class from being created.
    /// </summary>
    private OutlineStyleProperty()
    {
    }

    #endregion

    #region prototype
    protected override TypedCssProperty<EnumPropertyValue<BorderStyle>> CreateInstance()
    {
        return new OutlineStyleProperty();
    }
    #endregion

    #region static method

    public static OutlineStyleProperty Default()
    {
        return new OutlineStyleProperty(BorderStyle.None);
    }

    #endregion
}
