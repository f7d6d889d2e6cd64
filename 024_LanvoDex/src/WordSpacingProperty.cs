/*
 * Declares the word-spacing property; it reads its token values with ValueParser2 and wraps the
 * parsed result in a SpacingValue.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class WordSpacingProperty : TypedProperty<SpacingValue>
{
  internal WordSpacingProperty(TokenReader token, IList<TokenReader> values) : base(PropertyType.WordSpacing, token, values)
  {
  }

  internal WordSpacingProperty(SpacingValue value) : base(PropertyType.WordSpacing, value)
  {
  }

  private WordSpacingProperty()
  {
  }

  internal override SpacingValue Header(IList<TokenReader> values)
  {
    // Parses under this property's own name, then copies the parser's important flag onto the
    // declaration before returning the value.
    ValueParser2 parser = new ValueParser2(this.GetPropertyName(), values);
    parser.Parse();
    ((Declaration) this).SetImportant(parser.IsImportant());
    return new SpacingValue(parser.GetValue());
  }

  protected override TypedProperty<SpacingValue> CreateEmpty()
  {
    return (TypedProperty<SpacingValue>) new WordSpacingProperty();
  }

  /// <summary>
  /// The initial value comes from SpacingValue.Initial instead of from parsed tokens.
  /// </summary>
  public static WordSpacingProperty Initial()
  {
    return new WordSpacingProperty(SpacingValue.Initial());
  }
}
