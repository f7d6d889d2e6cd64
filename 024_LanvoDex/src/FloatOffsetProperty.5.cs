using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Float-offset.
/// </summary>
internal class FloatOffsetProperty : PropertyBase<FloatOffsetValue>
{

    #region Constructors

    /// <summary>
    /// Constructor with parse action.
    /// </summary>
    /// <param name="tokens">
    /// Tokens contain float-offset value.
    /// </param>
    internal FloatOffsetProperty(CssTerm term, IList<CssTerm> tokens)
        : base(PropertyType.FloatOffset, term, tokens)
    { }

    /// <summary>
    /// Constructor with value.
    /// </summary>
    /// <param name="value">float-offset value.</param>
    internal FloatOffsetProperty(FloatOffsetValue value)
        : base(PropertyType.FloatOffset, value)
    { }

    private FloatOffsetProperty()
    { }

    #endregion

    internal override FloatOffsetValue ParseValue(IList<CssTerm> tokens)
    {
        return new FloatOffsetValue(tokens);
    }

    protected override PropertyBase<FloatOffsetValue> CreateProperty()
    {
        return new FloatOffsetProperty();
    }

    public static FloatOffsetProperty CreateDefault()
    {
        return new FloatOffsetProperty(FloatOffsetValue.wim());
    }
}
