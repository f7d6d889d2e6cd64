/// <summary>
/// Represents line-stacking-shift as one keyword from the LineStackingShift enum.
/// KeywordPropertyBase parses it from tokens or the value constructor sets it directly, and
/// CreateDefault picks ConsiderShifts.
/// </summary>
internal class LineStackingShiftProperty : KeywordPropertyBase<LanvoDex.General.Paper.Css.Model.LineStackingShift>
{
    internal LineStackingShiftProperty(
      TokenReader name,
      System.Collections.Generic.IList<TokenReader> parameters)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineStackingShift, name, parameters)
    {
    }

    internal LineStackingShiftProperty(LanvoDex.General.Paper.Css.Model.LineStackingShift value)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineStackingShift, value)
    {
    }

    private LineStackingShiftProperty()
    {
    }

    /// <summary>
    /// Returns a blank instance through the private constructor; neither property type nor value is
    /// set here.
    /// </summary>
    protected override TypedProperty<KeywordValue<LanvoDex.General.Paper.Css.Model.LineStackingShift>> CreateEmpty()
    {
      return new LineStackingShiftProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static LineStackingShiftProperty CreateDefault()
    {
      return new LineStackingShiftProperty(LanvoDex.General.Paper.Css.Model.LineStackingShift.ConsiderShifts);
    }
}
