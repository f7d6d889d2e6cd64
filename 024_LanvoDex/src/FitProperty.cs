/// <summary>
/// Represents the fit declaration as one keyword from the Fit enum. KeywordPropertyBase parses it
/// from tokens, or the value constructor sets it directly; the default is Fill.
/// </summary>
internal class FitProperty : KeywordPropertyBase<LanvoDex.General.Paper.Css.Model.Fit>
{
    internal FitProperty(
      TokenReader name,
      System.Collections.Generic.IList<TokenReader> parameters)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.Fit, name, parameters)
    {
    }

    internal FitProperty(LanvoDex.General.Paper.Css.Model.Fit value)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.Fit, value)
    {
    }

    private FitProperty()
    {
    }

    /// <summary>
    /// Gives the base class a blank instance, built through the private constructor.
    /// </summary>
    protected override TypedProperty<KeywordValue<LanvoDex.General.Paper.Css.Model.Fit>> CreateEmpty()
    {
      return new FitProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static FitProperty CreateDefault()
    {
      return new FitProperty(LanvoDex.General.Paper.Css.Model.Fit.Fill);
    }
}
