using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

/// <summary>
/// Implements the transform origin property.
/// </summary>
internal class TransformOriginProperty : PropertyBase<TransformOriginValue>
{
    #region ctor

    /// <summary>
    /// Creates a new instance based on the given input.
    /// </summary>
    /// <param name="owner">The token the property belongs to.</param>
    /// <param name="input">The tokens for the values.</param>
    internal TransformOriginProperty(CssToken owner, IList<CssToken> input)
        : base(PropertyType.TransformOrigin, owner, input)
    { }

    /// <summary>
    /// Creates a transform origin with the given value.
    /// </summary>
    /// <param name="origin">The origin to use.</param>
    internal TransformOriginProperty(TransformOriginValue origin)
        : base(PropertyType.TransformOrigin, origin)
    { }

    /// <summary>
    /// Creates an empty transform origin.
    /// </summary>
    private TransformOriginProperty()
    { }

    #endregion

    #region Methods

    /// <summary>
    /// Every input token is handed over, so the value type must handle one, two or three components
    /// itself.
    /// </summary>
    internal override TransformOriginValue CreateValue(IList<CssToken> input)
    {
        return new TransformOriginValue(input);
    }

    protected override PropertyBase<TransformOriginValue> CreateInstance()
    {
        return new TransformOriginProperty();
    }

    /// <summary>
    /// Creates a new origin with center values for 2D space.
    /// </summary>
    public static TransformOriginProperty CreateInitial()
    {
        // The initial origin is the centre of the element in both axes.
        return new TransformOriginProperty(TransformOriginValue.CreateCenter());
    }

    #endregion
}
