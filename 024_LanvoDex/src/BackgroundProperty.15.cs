/*
 * Splits a background shorthand into typed component values in one left-to-right pass over its
 * terms. The token type of each term picks the component kind: identifiers and hex colors;
 * lengths, numbers, percentages and position keywords; url or none; the repeat keywords; scroll or
 * fixed. An important marker right after a component flags the entry for that component's property
 * type and is then skipped. CreateDefaultParts supplies one initial value per kind.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundProperty:ShorthandProperty
{
    internal BackgroundProperty(CssValue3 value,IList<CssValue3> terms):base(LanvoDex.General.Paper.Css.Model.PropertyType.Background,value,terms){}
    private BackgroundProperty(){}
    /// <summary>
    /// Entries are added straight into the passed pValue, which is also what gets returned; an
    /// unknown token type throws partway through, after earlier entries were already added.
    /// </summary>
    protected override PropertyList ParseValue(IList<CssValue3> terms,PropertyList pValue)
    {
        // i moves on inside a case when a pair partner or an important marker is consumed, and
        // once more at the end of every pass.
        int i=0;
        while((i<terms.Count))
        {
            CssValue3 current=terms[i];
            CssValue3 next=((CssValue3)(null));
            switch(current.Type)
            {
                case TokenType.Ident:
                case TokenType.Hexcolor:
                {
                    pValue.Add(new IdentValue(ValueToken,new CssValue3[]{current}));
                    // Looks at the term right after this one; on a match the BackgroundColor entry
                    // is flagged and i steps over the marker.
                    if(TokenLookahead.IsImportant(terms,(i+1)))
                    {
                        pValue.Get(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor).SetImportant(true);
                        i++;
                    }
                    break;
                }
                case TokenType.Number:
                case TokenType.ValuePercent:
                case TokenType.ValueEms:
                case TokenType.ValueExs:
                case TokenType.ValuePx:
                case TokenType.ValueCm:
                case TokenType.ValueMm:
                case TokenType.ValueIn:
                case TokenType.ValuePt:
                case TokenType.ValuePc:
                case TokenType.KeywordLeft:
                case TokenType.KeywordCenter:
                case TokenType.KeywordRight:
                case TokenType.KeywordTop:
                case TokenType.KeywordBottom:
                {
                    // A position-like token that is the last term has no partner, so it becomes a
                    // one-token ImplicitValue.
                    if((i>=(terms.Count-1)))
                    {
                        pValue.Add(new ImplicitValue(ValueToken,new CssValue3[]{current}));
                        break;
                    }
                    next=terms[(i+1)];
                    // Two position-like tokens in a row make one pair: for "left top", i=0 takes
                    // both, i becomes 1, and the end-of-loop step moves it to 2, past the list.
                    // For "10px red", red falls to the default branch, so 10px stands alone and
                    // red is read on the next pass.
                    switch(next.Type)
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
                        {
                            pValue.Add(new ImplicitValue(ValueToken,new CssValue3[]{current,next}));
                            i++;
                            break;
                        }
                        default :
                        {
                            pValue.Add(new ImplicitValue(ValueToken,new CssValue3[]{current}));
                            break;
                        }
                    }
                    // Checked after any pairing, so for a pair the marker is looked for after its
                    // second token.
                    if(TokenLookahead.IsImportant(terms,(i+1)))
                    {
                        pValue.Get(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundPosition).SetImportant(true);
                        i++;
                    }
                    break;
                }
                case TokenType.Url:
                case TokenType.KeywordNone:
                {
                    pValue.Add(new UrlOrNoneValue(ValueToken,new CssValue3[]{current}));
                    if(TokenLookahead.IsImportant(terms,(i+1)))
                    {
                        pValue.Get(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundImage).SetImportant(true);
                        i++;
                    }
                    break;
                }
                case TokenType.KeywordRepeat:
                case TokenType.KeywordRepeatX:
                case TokenType.KeywordRepeatY:
                case TokenType.KeywordNoRepeat:
                {
                    pValue.Add(new RepeatValue(ValueToken,new CssValue3[]{current}));
                    if(TokenLookahead.IsImportant(terms,(i+1)))
                    {
                        pValue.Get(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundRepeat).SetImportant(true);
                        i++;
                    }
                    break;
                }
                case TokenType.KeywordScroll:
                case TokenType.KeywordFixed:
                {
                    pValue.Add(new ImplicitPairValue(ValueToken,new CssValue3[]{current}));
                    if(TokenLookahead.IsImportant(terms,(i+1)))
                    {
                        pValue.Get(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundAttachment).SetImportant(true);
                        i++;
                    }
                    break;
                }
                default:
                {
                    // An unlisted token type ends parsing with an error naming that term.
                    throw new CssParseException(current);
                }
            }
            i++;
        }
        // With nothing added, as when both terms and the incoming pValue are empty, the error
        // names the whole value token.
        if(pValue.Count!=0)
        {
            return pValue;
        }
        throw new CssParseException(ValueToken);
    }
    protected override PropertyList CreateDefaultParts()
    {
        // One initial value of each of the five kinds ParseValue can add.
        PropertyList pValue=new PropertyList();
        pValue.Add(ImplicitPairValue.InitialValue);
        pValue.Add(IdentValue.InitialValue);
        pValue.Add(UrlOrNoneValue.InitialValue);
        pValue.Add(RepeatValue.InitialValue);
        pValue.Add(ImplicitValue.InitialValue);
        return pValue;
    }
    protected override PropertyBase<FontValueType> CreateDefault()
    {
        return new BackgroundProperty();
    }
}
