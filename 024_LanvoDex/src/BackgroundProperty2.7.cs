/*
 * Parses the tokens of a shorthand background declaration into an AnimationList of per-aspect
 * components (color, image, position, repeat, attachment). It also gives the ListProperty base a
 * default component list and an empty instance. ParseBackground walks the tokens once and picks a
 * component type from each token's wpa() type. CreateComponents and CreateEmpty are overrides the
 * base calls.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
internal class BackgroundProperty2 : ListProperty
{
    internal BackgroundProperty2(ComponentValue token, IList<ComponentValue> values)
        : base(PropertyType.Background, token, values)
    {

    }
    private BackgroundProperty2()
    {

    }
    protected override AnimationList ParseBackground(IList<ComponentValue> values, AnimationList result)
    {
        // The cursor and the current and next token and type are declared once and reused by every
        // pass of the loop.
        int index = 0;
        ComponentValue token = default(ComponentValue);
        ComponentValue next = default(ComponentValue);
        TokenType type = default(TokenType);
        TokenType nextType = default(TokenType);
        while (index < values.Count)
        {
            token = values[index];
            type = token.wpa();
            switch (type)
            {
                // Ident and Hexcolor both yield a ColorComponent, so any identifier that has no
                // keyword token type of its own is read as a color.
                case TokenType.Ident:
                case TokenType.Hexcolor:
                    result.Add(new ColorComponent(ine(), new ComponentValue[] { token }));
                    // When rav holds at index + 1, the BackgroundColor entry of result is flagged
                    // with true and index is advanced here. Together with the increment at the
                    // loop's end, this steps over the following token; for tokens [red, t, url]
                    // with rav true at 1, the url is read next at index 2.
                    if (TokenLookahead.rav(values, index + 1))
                    {
                        result.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundColor).__n6b86b273ff34fce19d6b804e(true);
                        index++;
                    }
                    break;
                case TokenType.Url:
                case TokenType.KeywordNone:
                    result.Add(new UrlComponent(ine(), new ComponentValue[] { token }));
                    if (TokenLookahead.rav(values, index + 1))
                    {
                        result.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundImage).__n6b86b273ff34fce19d6b804e(true);
                        index++;
                    }
                    break;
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
                case TokenType.KeywordLeft:
                case TokenType.KeywordCenter:
                case TokenType.KeywordRight:
                case TokenType.KeywordTop:
                case TokenType.KeywordBottom:
                    // A position token in last place has no partner, so it becomes a single-token
                    // ValueComponent, and the break also skips the rav lookahead.
                    if (index >= values.Count - 1)
                    {
                        result.Add(new ValueComponent(ine(), new ComponentValue[] { token }));
                        break;
                    }
                    next = values[index + 1];
                    nextType = next.wpa();
                    switch (nextType)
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
                        case TokenType.KeywordLeft:
                        case TokenType.KeywordCenter:
                        case TokenType.KeywordRight:
                        case TokenType.KeywordTop:
                        case TokenType.KeywordBottom:
                            // Two position tokens in a row, such as left top, form one
                            // ValueComponent, and index moves onto the second so it is not parsed
                            // again.
                            result.Add(new ValueComponent(ine(), new ComponentValue[] { token, next }));
                            index++;
                            break;
                        default:
                            result.Add(new ValueComponent(ine(), new ComponentValue[] { token }));
                            break;
                    }
                    // The lookahead comes after any pairing, so it checks the token after the last
                    // one consumed.
                    if (TokenLookahead.rav(values, index + 1))
                    {
                        result.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundPosition).__n6b86b273ff34fce19d6b804e(true);
                        index++;
                    }
                    break;
                case TokenType.KeywordRepeat:
                case TokenType.KeywordRepeatX:
                case TokenType.KeywordRepeatY:
                case TokenType.KeywordNoRepeat:
                    result.Add(new RepeatComponent(ine(), new ComponentValue[] { token }));
                    if (TokenLookahead.rav(values, index + 1))
                    {
                        result.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundRepeat).__n6b86b273ff34fce19d6b804e(true);
                        index++;
                    }
                    break;
                case TokenType.KeywordScroll:
                case TokenType.KeywordFixed:
                    result.Add(new BackgroundAttachmentProperty(ine(), new ComponentValue[] { token }));
                    if (TokenLookahead.rav(values, index + 1))
                    {
                        result.__n4e07408562bedb8b60ce05c1(PropertyType.BackgroundAttachment).__n6b86b273ff34fce19d6b804e(true);
                        index++;
                    }
                    break;
                default:
                    // Any token type outside the listed cases aborts the whole parse with that
                    // token.
                    throw new CssParseException(token);
            }
            index++;
        }
        // After the loop, a zero from result.__n4b227777d4dd1fc61c6f884f() fails the parse with
        // ine() instead of returning the list.
        if (result.__n4b227777d4dd1fc61c6f884f() == 0)
        {
            throw new CssParseException(ine());
        }
        return result;
    }
    protected override AnimationList CreateComponents()
    {
        // Builds the default list in this order: scroll attachment, then the defaults from the
        // static factories of ColorComponent, UrlComponent, RepeatComponent and ValueComponent.
        AnimationList program = new AnimationList();
        program.Add(BackgroundAttachmentProperty.CreateScroll());
        program.Add(ColorComponent.aokg());
        program.Add(UrlComponent.aatz());
        program.Add(RepeatComponent.akqu());
        program.Add(ValueComponent.accj());
        return program;
    }
    protected override PropertyBase<AnimationValue> CreateEmpty()
    {
        // Returns an instance built by the private parameterless constructor, which passes nothing
        // to the base.
        return new BackgroundProperty2();
    }
}
