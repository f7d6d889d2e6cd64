/*
 * Parses the background shorthand into a DeclarationList of separate color, position, image,
 * repeat and attachment values. Parse walks the tokens left to right and picks the value kind from
 * each token's type; a position token takes the next token with it when that one is also
 * position-like. After each value, if ValueHelper.IsCommaOrSpaceAfter is true for the next index,
 * the entry found for that property type is marked important and one extra token is skipped. Any
 * other token type, or a run that adds nothing, throws CssParseException. CreateDefaultList
 * supplies a default for each of the five kinds.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// http://www.w3.org/TR/CSS2/colors.html#propdef-background
/// background
/// </summary>
internal class BackgroundProperty : MultiValueProperty
{
    /// <summary>
    /// Binds the declaration name and its raw tokens to PropertyType.Background; the base keeps
    /// them for parsing.
    /// </summary>
    internal BackgroundProperty(ComponentValue name, IList<ComponentValue> origiTokenValues)
        : base(PropertyType.Background, name, origiTokenValues)
    {

    }

    /// <summary>
    /// Bare instance returned by CreateEmpty.
    /// </summary>
    private BackgroundProperty()
    {

    }

    /// <summary>
    /// Appends to the caller's retVal and returns that same list.
    /// </summary>
    protected override DeclarationList Parse(IList<ComponentValue> values, DeclarationList retVal)
    {
        // Cursor into values; each case moves it past every token it used, so the loop always
        // advances or throws.
        int index = 0;

        while (index < values.Count)
        {
            ComponentValue currentValue = values[index];
            TokenType tokenType = currentValue.Type;
            switch (tokenType)
            {
                // Every identifier that is not one of the keyword token types below lands here and
                // becomes a color.
                case TokenType.Ident:
                case TokenType.Hexcolor:
                    retVal.Add(new ColorValue(this.ExpressionToken, new[] { currentValue }));
                    // For tokens [red, X], where the check is true at index 1, red is added, the
                    // color entry is marked important and index ends at 2.
                    if (ValueHelper.IsCommaOrSpaceAfter(values, index + 1))
                    {
                        retVal.Find(PropertyType.BackgroundColor).SetImportant(true);
                        index = index + 1;
                    }
                    index = index + 1;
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
                    // Looking ahead needs a token at index + 1; on the last token only a one-token
                    // position can be built.
                    if (index < values.Count - 1)
                    {
                        #region determin if next value is position y?

                        ComponentValue nextValue = values[index + 1];
                        TokenType nextTokenType = nextValue.Type;
                        switch (nextTokenType)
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
                                // For "left top", both tokens form one PositionValue, and index
                                // moves onto "top" so the shared step below skips past it.
                                retVal.Add(new PositionValue(this.ExpressionToken, new[] { currentValue, nextValue }));
                                index = index + 1;
                                break;
                            default:
                                // The next token is not position-like, so it is left for the outer
                                // loop.
                                retVal.Add(new PositionValue(this.ExpressionToken, new[] { currentValue }));
                                break;
                        }

                        #endregion
                    }
                    else
                    {
                        retVal.Add(new PositionValue(this.ExpressionToken, new[] { currentValue }));
                    }
                    // After a pair, index points at the second token, so this check looks at the
                    // token after the pair.
                    if (ValueHelper.IsCommaOrSpaceAfter(values, index + 1))
                    {
                        retVal.Find(PropertyType.BackgroundPosition).SetImportant(true);
                        index = index + 1;
                    }
                    index = index + 1;
                    break;
                case TokenType.Url:
                case TokenType.KeywordNone:
                    retVal.Add(new ImageValue(this.ExpressionToken, new[] { currentValue }));
                    if (ValueHelper.IsCommaOrSpaceAfter(values, index + 1))
                    {
                        retVal.Find(PropertyType.BackgroundImage).SetImportant(true);
                        index = index + 1;
                    }
                    index = index + 1;
                    break;
                case TokenType.KeywordRepeat:
                case TokenType.KeywordRepeatX:
                case TokenType.KeywordRepeatY:
                case TokenType.KeywordNoRepeat:
                    retVal.Add(new RepeatValue(this.ExpressionToken, new[] { currentValue }));
                    if (ValueHelper.IsCommaOrSpaceAfter(values, index + 1))
                    {
                        retVal.Find(PropertyType.BackgroundRepeat).SetImportant(true);
                        index = index + 1;
                    }
                    index = index + 1;
                    break;
                case TokenType.KeywordScroll:
                case TokenType.KeywordFixed:
                    retVal.Add(new AttachmentValue(this.ExpressionToken, new[] { currentValue }));
                    if (ValueHelper.IsCommaOrSpaceAfter(values, index + 1))
                    {
                        retVal.Find(PropertyType.BackgroundAttachment).SetImportant(true);
                        index = index + 1;
                    }
                    index = index + 1;
                    break;
                // Reports the first token no case accepts, which stops the parse.
                default:
                    throw new CssParseException(currentValue);
            }
        }

        // The loop adds a value or throws for every token, so this fires only when values is empty
        // and retVal started empty.
        if (retVal.Count == 0)
        {
            throw new CssParseException(this.ExpressionToken);
        }
        return retVal;
    }
    /// <summary>
    /// One default for each of the five value kinds, in a fixed order.
    /// </summary>
    protected override DeclarationList CreateDefaultList()
    {
        DeclarationList parsedDeclarations = new DeclarationList();
        parsedDeclarations.Add(AttachmentValue.Default);
        parsedDeclarations.Add(ColorValue.Default);
        parsedDeclarations.Add(ImageValue.Default);
        parsedDeclarations.Add(RepeatValue.Default);
        parsedDeclarations.Add(PositionValue.Default);
        return parsedDeclarations;
    }
    /// <summary>
    /// Returns a bare instance with no name or tokens set.
    /// </summary>
    protected override PropertyBase<BackgroundValue> CreateEmpty()
    {
        return new BackgroundProperty();
    }
}
