/*
 * Defines the border-image-slice CSS property on the generic CssProperty base, tagging instances
 * with the BorderImageSlice property type and building a BorderImageSliceValue from parsed terms.
 */
#region Used namespaces

using System.Collections.Generic;

#endregion

internal class BorderImageSliceFactory : CssProperty<BorderImageSliceValue>
{
  internal BorderImageSliceFactory(CssTerm term, IList<CssTerm> terms) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSlice, term, terms)
  {
  }

  internal BorderImageSliceFactory(BorderImageSliceValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSlice, value)
  {
  }

  private BorderImageSliceFactory()
  {
  }

  internal override BorderImageSliceValue __n6b86b273ff34fce19d6b804e(IList<CssTerm> terms)
  {
    // An empty term list is rejected with a ParseException instead of producing an empty value.
    if (terms.Count == 0)
      throw new ParseException(this.jft());
    return new BorderImageSliceValue(terms);
  }

  protected override CssProperty<BorderImageSliceValue> __n6b86b273ff34fce19d6b804e()
  {
    // Builds a new instance through the private parameterless constructor.
    return new BorderImageSliceFactory();
  }

  [global::System.Runtime.CompilerServices.SpecialName]
  public static BorderImageSliceFactory uus()
  {
    // Wraps the value returned by BorderImageSliceValue.uuz() in a new property.
    return new BorderImageSliceFactory(BorderImageSliceValue.uuz());
  }
}
