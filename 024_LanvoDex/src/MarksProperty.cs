using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Marks property.
/// </summary>
internal class MarksProperty : StructCssProperty<Marks>
{
    #region constructor
    /// <summary>
    /// Initializes a new instance of the <see cref="MarksProperty"/> class.
    /// </summary>
    /// <param name="source">The source token.</param>
    /// <param name="values">The scanner to get css value.</param>
    internal MarksProperty(CssTokenReader source, IList<CssTokenReader> values)
        : base(PropertyType.Marks, source, values)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MarksProperty"/> class.
    /// </summary>
    /// <param name="value">value</param>
    internal MarksProperty(Marks value)
        : base(PropertyType.Marks, value)
    {
    }

    /// <summary>
    /// Prevents a default instance of the <see cref="MarksProperty"/> class from being created.
    /// </summary>
    private MarksProperty()
    {
    }
    #endregion


    protected override TypedCssProperty<EnumPropertyValue<Marks>> CreateInstance()
    {
        return new MarksProperty();
    }

    #region static method

    public static MarksProperty Default()
    {
        return new MarksProperty(Marks.None);
    }

    #endregion
}
