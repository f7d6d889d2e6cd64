using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;

class FloatOffsetProperty: TypedStyleProperty<FloatOffsetValue>
{
    /// <summary>
    /// Constructor using a <see cref="IList{TokenReader}"/> as a list of values.
    /// </summary>
    internal FloatOffsetProperty(TokenReader A_0, IList<TokenReader> A_1)
        : base(PropertyType.FloatOffset, A_0, A_1)
    {
    }

    /// <summary>
    /// Constructor using the <see cref="FloatOffsetValue"/> as a semantic value.
    /// </summary>
    internal FloatOffsetProperty(FloatOffsetValue A_0)
        : base(PropertyType.FloatOffset, A_0)
    {
    }

    private FloatOffsetProperty()
    {
    }

    /// <summary>
    /// Converts the list of values into a <see cref="FloatOffsetValue"/>.
    /// </summary>
    /// <param name="A_0">
    /// The list of <see cref="TokenReader"/>
    /// </param>
    /// <returns>
    /// The <see cref="FloatOffsetValue"/>.
    /// </returns>
    internal override FloatOffsetValue TypedValue(IList<TokenReader> A_0)
    {
        return new FloatOffsetValue(A_0);
    }

    /// <summary>
    /// Returns an uninitialized <see cref="FloatOffsetProperty"/> used to generate the default value.
    /// </summary>
    protected override TypedStyleProperty<FloatOffsetValue> CreateInstance()
    {
        return new FloatOffsetProperty();
    }

    /// <summary>
    /// Returns an <see cref="FloatOffsetProperty"/> whose the semantic value equals (0, 0).
    /// </summary>
    public static FloatOffsetProperty Initial()
    {
        return new FloatOffsetProperty(FloatOffsetValue.Default());
    }
}
