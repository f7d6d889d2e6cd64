/*
 * Parses a counter-style rule from a CSS token stream into a CounterStyle2. ParseCounterStyle
 * reads the identifier that names the style up to the opening brace. ParseDescriptors then reads
 * "name: values;" pairs until the closing brace, and ReadDescriptorValues collects each pair's
 * value tokens. Names are lower-cased and looked up in a table kept in SymbolTables.aqul, built on
 * first use and shared by later calls. The table's integer picks the switch branch that fills the
 * style. Unknown names, wrong token kinds and missing values throw UnexpectedTokenException.
 */
using System;
using System.Collections.Generic;

internal class CounterStyleParser
{
    public CounterStyle2 ParseCounterStyle(CssTokenizer tokenizer)
    {
        CounterStyle2 result = null;
        CssGrammar.ParseByUse(tokenizer, CssGrammar.Use.CounterStyleRule);
        // Comments are skipped and one identifier is taken as the style name. A second identifier,
        // or any token other than "{", throws; the loop stops at the brace. If the stream ends
        // first, the loop simply ends and descriptor parsing still runs.
        while (tokenizer.MoveNextToken(true))
        {
            if (CssParsingHelper.IsCommentToken(tokenizer.Current))
            {
                continue;
            }
            if (LanvoDex.General.Paper.Css.Parser.TokenType.Ident == tokenizer.Current.Kind)
            {
                if (result != null)
                {
                    throw new UnexpectedTokenException(tokenizer.Current);
                }
                result = new CounterStyle2(tokenizer.Current.Value);
                continue;
            }
            if (LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket != tokenizer.Current.Kind)
            {
                throw new UnexpectedTokenException(tokenizer.Current);
            }
            break;
        }
        ParseDescriptors(tokenizer, ref result);
        return result;
    }

    private void ParseDescriptors(CssTokenizer tokenizer, ref CounterStyle2 style)
    {
        int dividend = 6;
        // Returns at "}" or when the tokenizer runs out. Every other non-comment token must be an
        // identifier that starts a descriptor.
        while (tokenizer.MoveNextToken(true))
        {
            if (CssParsingHelper.IsCommentToken(tokenizer.Current))
            {
                continue;
            }
            if (tokenizer.Current.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket)
            {
                return;
            }
            if (tokenizer.Current.Kind != LanvoDex.General.Paper.Css.Parser.TokenType.Ident)
            {
                throw new UnexpectedTokenException(tokenizer.Current);
            }

            Token nameToken = tokenizer.Current;
            // This call consumes the colon and every token up to the semicolon. A descriptor with
            // nothing between them throws, reporting the name token.
            IList<Token> list = ReadDescriptorValues(tokenizer);
            if (list.Count == 0)
            {
                throw new UnexpectedTokenException(nameToken);
            }

            // Lower-casing makes descriptor names case-insensitive. It uses the current culture.
            string text = nameToken.Value.ToLower();
            // The table is built only when the shared field is still null, so later descriptors
            // and later parses reuse it.
            if (SymbolTables.aqul == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("\u0004\t\f\u000f", dividend), 0);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("\u0003\b\u000b\u000e", dividend), 1);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("\u0004\t\f\u000b", dividend), 2);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("\u0002\u0007\n\r", dividend), 3);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("\u0002\u0007\n\r", dividend), 4);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("\u0003\b\t\u000e", dividend), 5);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("\u0005\n\u000b\f", dividend), 6);
                SymbolTables.aqul = dictionary;
            }

            int descriptor;
            if (!SymbolTables.aqul.TryGetValue(text, out descriptor))
            {
                // After ReadDescriptorValues, tokenizer.Current is the semicolon or last token
                // read, so that token is reported, not the name.
                throw new UnexpectedTokenException(tokenizer.Current);
            }

            switch (descriptor)
            {
                case 0:
                    {
                        // The first value becomes the style type through the registered converter.
                        // StartValue is set only when exactly two values follow; the number is
                        // truncated to int. Three or more values leave it unset.
                        style.Style = CssConverterRegistry.GetConverter<CounterStyle2.CounterStyleType>().__n6b86b273ff34fce19d6b804e(list[0].Value);
                        if (list.Count == 2)
                        {
                            style.StartValue = (int)new CssValueParser(true).__n5feceb66ffc86f38d952786c(list[1]).iwd();
                        }
                        break;
                    }
                case 1:
                    {
                        // Every value must be a string token. Leading and trailing quote
                        // characters are trimmed, so 'a' becomes a. Symbols are appended, so a
                        // repeated descriptor adds to the list rather than replacing it.
                        foreach (Token symbol in list)
                        {
                            if (symbol.Kind != LanvoDex.General.Paper.Css.Parser.TokenType.String)
                            {
                                throw new UnexpectedTokenException(symbol);
                            }
                            style.Symbols.Add(symbol.Value.Trim(new char[]
                            {
                                '\'',
                                '"'
                            }));
                        }
                        break;
                    }
                case 2:
                    {
                        // Only the first value is used; any further tokens are ignored.
                        if (list[0].Kind != LanvoDex.General.Paper.Css.Parser.TokenType.String)
                        {
                            throw new UnexpectedTokenException(list[0]);
                        }
                        style.Prefix = list[0].Value.Trim(new char[]
                        {
                            '\'',
                            '"'
                        });
                        break;
                    }
                case 3:
                    {
                        // Same handling as the prefix branch: the first token must be a string,
                        // and its quotes are trimmed.
                        if (list[0].Kind != LanvoDex.General.Paper.Css.Parser.TokenType.String)
                        {
                            throw new UnexpectedTokenException(list[0]);
                        }
                        style.Suffix = list[0].Value.Trim(new char[]
                        {
                            '\'',
                            '"'
                        });
                        break;
                    }
                case 4:
                    {
                        IEnumerator<Token> enumerator = list.GetEnumerator();
                        enumerator.MoveNext();
                        // The first token is either the keyword from PdfNamedAction.b, giving
                        // negative infinity, or a number. For example, values 1 and 10 give
                        // RangeLower 1 and RangeUpper 10. With a single value only RangeLower is
                        // set.
                        if (enumerator.Current.Value.Equals(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0008\u000b\u000e", dividend)))
                        {
                            style.RangeLower = float.NegativeInfinity;
                        }
                        else
                        {
                            style.RangeLower = new CssValueParser(true).__n5feceb66ffc86f38d952786c(enumerator.Current).iwd();
                        }
                        if (enumerator.MoveNext())
                        {
                            if (enumerator.Current.Value.Equals(LanvoDex.Actions.PdfNamedAction.b("\u0003\u0008\u000b\u000e", dividend)))
                            {
                                style.RangeUpper = float.PositiveInfinity;
                            }
                            else
                            {
                                style.RangeUpper = new CssValueParser(true).__n5feceb66ffc86f38d952786c(enumerator.Current).iwd();
                            }
                        }
                        break;
                    }
                case 5:
                    {
                        IEnumerator<Token> enumerator2 = list.GetEnumerator();
                        // Values are read as weight, symbol, optional comma. For example, 5 'V' ,
                        // 1 'I' adds (5, "V") and then (1, "I"). A negative weight throws, and so
                        // does a weight with no symbol after it, reporting the name. Any token
                        // other than a comma after a pair throws.
                        while (enumerator2.MoveNext())
                        {
                            int weight = (int)new CssValueParser(true).__n5feceb66ffc86f38d952786c(enumerator2.Current).iwd();
                            if (weight < 0)
                            {
                                throw new UnexpectedTokenException(enumerator2.Current);
                            }
                            if (!enumerator2.MoveNext())
                            {
                                throw new UnexpectedTokenException(nameToken);
                            }
                            // The symbol token's kind is not checked here; only its quotes are
                            // trimmed.
                            style.Additives.Add(new CounterStyle2.AdditiveSymbol(weight, enumerator2.Current.Value.Trim(new char[]
                            {
                                '\'',
                                '"'
                            })));
                            if (enumerator2.MoveNext() && enumerator2.Current.Kind != LanvoDex.General.Paper.Css.Parser.TokenType.Comma)
                            {
                                throw new UnexpectedTokenException(enumerator2.Current);
                            }
                        }
                        break;
                    }
                case 6:
                    {
                        // The raw text of the first value is stored as is.
                        style.Destination = list[0].Value;
                        break;
                    }
                default:
                    throw new UnexpectedTokenException(tokenizer.Current);
            }
        }
    }

    private static IList<Token> ReadDescriptorValues(CssTokenizer tokenizer)
    {
        // The token right after the descriptor name must be a colon; anything else throws.
        tokenizer.MoveNextToken(true);
        if (tokenizer.Current.Kind != LanvoDex.General.Paper.Css.Parser.TokenType.Colon)
        {
            throw new UnexpectedTokenException(tokenizer.Current);
        }
        List<Token> values = new List<Token>();
        // The terminating semicolon is consumed but not returned. If the stream ends first,
        // whatever was collected is returned.
        while (tokenizer.MoveNextToken(true))
        {
            if (tokenizer.Current.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.Semicolon)
            {
                break;
            }
            values.Add(tokenizer.Current);
        }
        return values;
    }
}
