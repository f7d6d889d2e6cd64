/// <summary>
/// Represents an animation fill mode declaration as one keyword from the AnimationFillMode enum.
/// KeywordPropertyBase parses the keyword from tokens, or the value constructor sets the enum
/// directly.
/// </summary>
internal class AnimationFillModeProperty : KeywordPropertyBase<LanvoDex.General.Paper.Css.Model.AnimationFillMode>
{
    internal AnimationFillModeProperty(
      TokenReader name,
      System.Collections.Generic.IList<TokenReader> parameters)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationFillMode, name, parameters)
    {
    }

    /// <summary>
    /// Reached only through CreateEmpty, which hands the base class an instance with nothing set.
    /// </summary>
    private AnimationFillModeProperty()
    {
    }

    internal AnimationFillModeProperty(LanvoDex.General.Paper.Css.Model.AnimationFillMode value)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationFillMode, value)
    {
    }

    protected override TypedProperty<KeywordValue<LanvoDex.General.Paper.Css.Model.AnimationFillMode>> CreateEmpty()
    {
      return new AnimationFillModeProperty();
    }

    /// <summary>
    /// Builds the fallback straight from the enum value, so no tokens are parsed.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static AnimationFillModeProperty CreateDefault()
    {
      return new AnimationFillModeProperty(LanvoDex.General.Paper.Css.Model.AnimationFillMode.None);
    }
}
