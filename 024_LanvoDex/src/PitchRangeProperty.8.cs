using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents a pitch-range property.
/// </summary>
internal class PitchRangeProperty : CssProperty<CssPerspective>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PitchRangeProperty"/> class.
    /// </summary>
    /// <param name="term">The term.</param>
    /// <param name="inherit">Inherited terms.</param>
    internal PitchRangeProperty(CssTerm term, IList<CssTerm> inherit)
        : base(PropertyType.PitchRange, term, inherit)
    {
    }

    /// <summary>
    /// Prevents a default instance of the <see cref="PitchRangeProperty"/> class from being created.
    /// </summary>
    private PitchRangeProperty()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PitchRangeProperty"/> class.
    /// </summary>
    /// <param name="value">The value.</param>
    internal PitchRangeProperty(CssPerspective value)
        : base(PropertyType.PitchRange, value)
    {
    }

    /// <summary>
    /// Creates an empty instance of the property.
    /// </summary>
    /// <returns>A new empty instance.</returns>
    protected override CssProperty<CssPerspective> CreateEmpty()
    {
        // Uses the private constructor so the empty copy keeps this concrete type; it sets no
        // term, inherited list or value itself.
        return new PitchRangeProperty();
    }

    /// <summary>
    /// Creates the default property.
    /// </summary>
    /// <returns>The default.</returns>
    public static PitchRangeProperty CreateDefault()
    {
        // The default pairs an inherit term with 50 as a unitless number, not a percentage or
        // length, so consumers must read it with CssUnitType.Number.
        return new PitchRangeProperty(new CssPerspective(CssTerm.Inherit(),
            new CssLength(50f, CssUnitType.Number)));
    }
}
