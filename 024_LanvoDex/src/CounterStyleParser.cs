/*
 * Turns a counter-style at-rule token stream into a CounterContext in two phases. The header phase
 * takes one identifier as the rule name, up to the opening brace. The descriptor phase reads name,
 * colon, values and semicolon groups until the closing brace, and applies each group by looking up
 * its lowercased name. An unexpected token throws CssParseException with that token.
 */
#nullable disable
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;

#nullable disable
internal class CounterStyleParser
{
  /// <summary>
  /// Maps each known descriptor name to its switch branch. It is built on the first descriptor seen
  /// and shared by every parser instance.
  /// </summary>
  private static Dictionary<string, int> descriptorNames;

  public CounterContext ParseCounterStyleRule(TokenStream stream)
  {
    CounterContext rule = (CounterContext) null;
    sprἎ.ᜀ(stream, sprἎ.Use.CounterStyleRule);
    // Tokens that the sprẶ check accepts are skipped. A second identifier, or any token other than
    // an identifier or '{', throws, and '{' ends the header.
    while (stream.ᜁ(true))
    {
      if (sprẶ.ᜂ(stream.ᜃ()))
        continue;
      if (LanvoDex.General.Paper.Css.Parser.TokenType.Ident == stream.ᜃ().ᜅ())
      {
        if (rule != null)
          throw new CssParseException(stream.ᜃ());
        string str = stream.ᜃ().ᜄ();
        rule = new CounterContext(str);
      }
      else if (LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket != stream.ᜃ().ᜅ())
        throw new CssParseException(stream.ᜃ());
      else
        break;
    }
    this.ParseDescriptors(stream, ref rule);
    return rule;
  }

  private void ParseDescriptors(TokenStream stream, ref CounterContext rule)
  {
    // The loop returns on '}'. Every other descriptor must start at an identifier and have at
    // least one value.
    while (stream.ᜁ(true))
    {
      TokenReader current = stream.ᜃ();
      if (sprẶ.ᜂ(current))
        continue;
      if (LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket == current.ᜅ())
        return;
      if (LanvoDex.General.Paper.Css.Parser.TokenType.Ident != current.ᜅ())
        throw new CssParseException(current);
      TokenReader descriptor = current;
      IList<TokenReader> values = CounterStyleParser.ReadDescriptorValues(stream);
      if (values.Count == 0)
        throw new CssParseException(descriptor);
      if (CounterStyleParser.descriptorNames == null)
      {
        Dictionary<string, int> names = new Dictionary<string, int>(7);
        names.Add(LanvoDex.Actions.PdfNamedAction.b("", 3), 0);
        names.Add(LanvoDex.Actions.PdfNamedAction.b("", 3), 1);
        names.Add(LanvoDex.Actions.PdfNamedAction.b("", 3), 2);
        names.Add(LanvoDex.Actions.PdfNamedAction.b("", 3), 3);
        names.Add(LanvoDex.Actions.PdfNamedAction.b("", 3), 4);
        names.Add(LanvoDex.Actions.PdfNamedAction.b("", 3), 5);
        names.Add(LanvoDex.Actions.PdfNamedAction.b("", 3), 6);
        CounterStyleParser.descriptorNames = names;
      }
      int index;
      // The name is lowercased before the lookup, so descriptor names are case-insensitive; an
      // unknown name throws.
      if (!CounterStyleParser.descriptorNames.TryGetValue(descriptor.ᜄ().ToLower(), out index))
        throw new CssParseException(stream.ᜃ());
      switch (index)
      {
        case 0:
          // The first value picks the style type. A second value is read only when exactly two
          // values are given, and its parsed number is truncated to int.
          rule.ᜀ(EnumParser.ᜁ<CounterContext.CounterStyleType>().ᜀ(values[0].ᜄ()));
          if (values.Count == 2)
            rule.ᜀ((int) new LengthParser(true).ᜀ(values[1]).ᜇ());
          break;
        case 1:
          foreach (TokenReader value in values)
          {
            if (LanvoDex.General.Paper.Css.Parser.TokenType.String != value.ᜅ())
              throw new CssParseException(value);
            // Quotes are trimmed from both ends of each value, so 'a' "b" adds a, then b.
            rule.ᜊ().Add(value.ᜄ().Trim('\'', '"'));
          }
          break;
        case 2:
          // Cases 2 and 3 use only the first value, which must be a string token; any later values
          // are ignored.
          if (LanvoDex.General.Paper.Css.Parser.TokenType.String != values[0].ᜅ())
            throw new CssParseException(values[0]);
          rule.ᜃ(values[0].ᜄ().Trim('\'', '"'));
          break;
        case 3:
          if (LanvoDex.General.Paper.Css.Parser.TokenType.String != values[0].ᜅ())
            throw new CssParseException(values[0]);
          rule.ᜁ(values[0].ᜄ().Trim('\'', '"'));
          break;
        case 4:
          IEnumerator<TokenReader> range = values.GetEnumerator();
          range.MoveNext();
          // The keyword dummy, matched case-sensitively, gives negative infinity for the first
          // value and positive infinity for an optional second; any further values are ignored.
          if (range.Current.ᜄ().Equals("dummy"))
            rule.ᜀ(float.NegativeInfinity);
          else
            rule.ᜀ(new LengthParser(true).ᜀ(range.Current).ᜇ());
          if (range.MoveNext())
          {
            if (range.Current.ᜄ().Equals("dummy"))
              rule.ᜁ(float.PositiveInfinity);
            else
              rule.ᜁ(new LengthParser(true).ᜀ(range.Current).ᜇ());
          }
          break;
        case 5:
          IEnumerator<TokenReader> weights = values.GetEnumerator();
          // The values are weight and symbol pairs separated by commas, so 1 'I', 5 'V' adds (1,
          // I) and (5, V). A negative weight, a weight with no symbol, or a separator that is not
          // a comma throws.
          while (weights.MoveNext())
          {
            int weight = (int) new LengthParser(true).ᜀ(weights.Current).ᜇ();
            if (weight < 0)
              throw new CssParseException(weights.Current);
            if (!weights.MoveNext())
              throw new CssParseException(descriptor);
            rule.ᜉ().Add(new CounterContext.CounterEntry(weight, weights.Current.ᜄ().Trim('\'', '"')));
            if (!weights.MoveNext())
              break;
            if (LanvoDex.General.Paper.Css.Parser.TokenType.Comma != weights.Current.ᜅ())
              throw new CssParseException(weights.Current);
          }
          break;
        case 6:
          // The string is stored unchanged, with no quote trimming.
          rule.ᜂ(values[0].ᜄ());
          break;
        default:
          throw new CssParseException(stream.ᜃ());
      }
    }
  }

  private static IList<TokenReader> ReadDescriptorValues(TokenStream stream)
  {
    // The token after the name must be a colon. Values are then collected up to the semicolon,
    // which is left out, or up to the end of the stream.
    stream.ᜁ(true);
    if (LanvoDex.General.Paper.Css.Parser.TokenType.Colon != stream.ᜃ().ᜅ())
      throw new CssParseException(stream.ᜃ());
    List<TokenReader> values = new List<TokenReader>();
    while (stream.ᜁ(true) && LanvoDex.General.Paper.Css.Parser.TokenType.Semicolon != stream.ᜃ().ᜅ())
      values.Add(stream.ᜃ());
    return (IList<TokenReader>) values;
  }
}
