using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class AlignmentAdjust : TypedProperty<AlignmentAdjustValue>
{
    #region Constructors
    /// <summary>
    /// Creates a new AlignmentAdjust instance.
    /// </summary>
    internal AlignmentAdjust(TokenReader term, IList<TokenReader> terms)
        : base(PropertyType.AlignmentAdjust, term, terms)
    { }

    /// <summary>
    /// Creates a new AlignmentAdjust instance.
    /// </summary>
    internal AlignmentAdjust(AlignmentAdjustValue info)
        : base(PropertyType.AlignmentAdjust, info)
    { }

    // <summary>
    // Creates a new AlignmentAdjust instance.
    // </summary>
    private AlignmentAdjust() { }
    #endregion

    internal override AlignmentAdjustValue Header(IList<TokenReader> terms)
    {
        var reader = new ValueParser2(this.Name, terms);
        return new AlignmentAdjustValue(reader.Current);
    }

    /// <summary>
    /// Creates an empty instance of this property.
    /// </summary>
    protected override TypedProperty<AlignmentAdjustValue> CreateEmpty()
    {
        return new AlignmentAdjust();
    }

    #region Static members

    /// <summary>
    /// Gets the initial value of the property.
    /// </summary>
    public static AlignmentAdjust Initial
    {
        get { return new AlignmentAdjust(AlignmentAdjustValue.Auto); }
    }
    #endregion
}
