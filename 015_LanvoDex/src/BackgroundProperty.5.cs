/*
 * Splits a background shorthand into separate component declarations. ParseValue walks the tokens
 * in order, picks a component type from each token's kind (and, for numeric tokens, from its
 * position), and appends it to the given DeclarationList. CreateDefaultList supplies one default
 * per component kind, and CreateProperty gives the base class a blank instance.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundProperty : CompositeProperty
{
    internal BackgroundProperty(CssToken A_0, IList<CssToken> A_1)
      : base(PropertyType.Background, A_0, A_1)
    {
    }

    private BackgroundProperty()
    {
    }

    protected override DeclarationList ParseValue(
      IList<CssToken> A_0,
      DeclarationList A_1)
    {
        // position counts every token, including ones that add nothing, so a number's slot depends
        // on all tokens before it: for tokens [none, 5, 10] the 5 sits at position 1 and becomes a
        // BorderImageSliceProperty, the 10 at position 2 a RepeatLayer.
        int position = 0;
        foreach (CssToken c in A_0)
        {
            switch (c.Type())
            {
                case TokenType.Number:
                case TokenType.ValueEms:
                case TokenType.ValueExs:
                case TokenType.ValuePx:
                case TokenType.ValueCm:
                case TokenType.ValueMm:
                case TokenType.ValueIn:
                case TokenType.ValuePt:
                case TokenType.ValuePc:
                case TokenType.ValuePercent:
                    // A numeric token at position 0, or at position 4 and beyond, matches no
                    // branch and is dropped without error.
                    if (position == 1)
                        A_1.Add(new BorderImageSliceProperty(this.GetOwner(), new CssToken[1] { c }));
                    else if (position == 2)
                        A_1.Add(new RepeatLayer(this.GetOwner(), new CssToken[1] { c }));
                    else if (position == 3)
                        A_1.Add(new ImageLayer(this.GetOwner(), new CssToken[1] { c }));
                    break;
                // A url and the none keyword both map to the same NoneLayer component.
                case TokenType.Url:
                case TokenType.KeywordNone:
                    A_1.Add(new NoneLayer(this.GetOwner(), new CssToken[1] { c }));
                    break;
                case TokenType.KeywordRepeat:
                case TokenType.KeywordStretch:
                case TokenType.KeywordRound:
                case TokenType.KeywordSpace:
                    A_1.Add(new BorderImageRepeatProperty(this.GetOwner(), new CssToken[1] { c }));
                    break;
                case TokenType.KeywordAuto:
                    A_1.Add(new RepeatLayer(this.GetOwner(), new CssToken[1] { c }));
                    break;
                case TokenType.KeywordFill:
                    A_1.Add(new BorderImageSliceProperty(this.GetOwner(), new CssToken[1] { c }));
                    break;
            }
            // Incremented after the switch, so during the switch position is the zero-based index
            // of the current token.
            position++;
        }
        // GetCount covers the whole list, so entries already present in A_1 also prevent the
        // throw; unrecognised tokens next to recognised ones are silently dropped.
        if (A_1.GetCount() == 0)
            throw new CssUnexpectedTokenException(this.GetOwner());
        return A_1;
    }

    protected override DeclarationList CreateDefaultList()
    {
        // Five defaults, one for each component kind ParseValue can add.
        return new DeclarationList()
        {
      NoneLayer.CreateDefault(),
      BorderImageSliceProperty.CreateInitial(),
      ImageLayer.CreateDefault(),
      RepeatLayer.CreateDefault(),
      BorderImageRepeatProperty.CreateDefault()
        };
    }

    protected override PropertyBase<PropertyValue> CreateProperty()
    {
        return new BackgroundProperty();
    }
}
