/// <summary>
/// Holds a transition-property declaration as a PropertyNameList. Header builds it from the first
/// parameter token alone, and CreateDefault uses PropertyNameList.All.
/// </summary>
internal class TransitionPropertyValue : TypedProperty<PropertyNameList>
{
    internal TransitionPropertyValue(
      TokenReader name,
      System.Collections.Generic.IList<TokenReader> parameters)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransitionProperty, name, parameters)
    {
    }

    private TransitionPropertyValue()
    {
    }

    internal TransitionPropertyValue(PropertyNameList value)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransitionProperty, value)
    {
    }

    internal override PropertyNameList Header(System.Collections.Generic.IList<TokenReader> tokens)
    {
      // Only tokens[0] is read, so any later tokens in the list have no effect on the value.
      return new PropertyNameList(tokens[0]);
    }

    protected override TypedProperty<PropertyNameList> CreateEmpty()
    {
      return new TransitionPropertyValue();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static TransitionPropertyValue CreateDefault()
    {
      return new TransitionPropertyValue(PropertyNameList.All());
    }
}
