/// <summary>
/// Represents a rotation-point CSS property whose typed value is a RotationPoint, built either from
/// a parsed CssValue with its component values or from a ready RotationPoint; the Create overrides
/// supply the typed value from component values and a blank instance.
/// </summary>
internal class RotationPointProperty : CssProperty2<RotationPoint>
{
    internal RotationPointProperty(CssValue value, System.Collections.Generic.IList<CssValue> values)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.RotationPoint, value, values)
    {
    }

    /// <summary>
    /// Within this class, only the parameterless Create override calls this constructor.
    /// </summary>
    private RotationPointProperty()
    { }

    internal RotationPointProperty(RotationPoint value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.RotationPoint, value)
    { }

    internal override RotationPoint Create(System.Collections.Generic.IList<CssValue> values)
    { return new RotationPoint(values); }

    protected override CssProperty2<RotationPoint> Create()
    { return new RotationPointProperty(); }

    [System.Runtime.CompilerServices.SpecialName]
    public static RotationPointProperty CreateDefault()
    {
        // Wraps the value returned by RotationPoint.nzh(), tagged with the RotationPoint property
        // type.
        return new RotationPointProperty(RotationPoint.nzh());
    }

}
