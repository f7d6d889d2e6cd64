/*
 * Turns a column rule width declaration into a BorderWidthValue. BuildValue first records the
 * !important flag from a ComponentValueReader, then inspects the single value term: thin, medium
 * and thick go to BorderWidthParser, and any other term goes to NumberConverter as a length. A
 * term that neither parser accepts raises UnexpectedTokenException. CreateDefault wraps
 * BorderWidthValue.CreateDefault, and CreateEmpty hands the base class a blank instance.
 */
using LanvoDex.General.Paper.Css.Model;  
using System.Collections.Generic;  
using LanvoDex.General.Paper.Css.Parser;  

class ColumnRuleWidthProperty : PropertyBase<BorderWidthValue>
{
    internal 
    ColumnRuleWidthProperty(CssTerm headToken,IList<CssTerm> tokens):
        base(PropertyType.ColumnRuleWidth,headToken,tokens)
    {}

    internal 
    ColumnRuleWidthProperty(BorderWidthValue initValue):
        base(PropertyType.ColumnRuleWidth,initValue)
    {}

    private 
    ColumnRuleWidthProperty()
    {}

    internal override 
    BorderWidthValue
    BuildValue(IList<CssTerm> tokens)
    {
        ComponentValueReader c=new ComponentValueReader(GetHeadToken(),tokens);

        // The important marker is read from the tokens before IsImportant is queried, so
        // SetImportant receives the flag for this declaration.
        c.ReadImportant();
        SetImportant(c.IsImportant());

        CssTerm term=c.GetValueTerm();
        switch (term.GetTokenType())
        {
            case TokenType.KeywordThin:
            case TokenType.KeywordMedium:
            case TokenType.KeywordThick:
            {
                BorderWidth width;
                if (new BorderWidthParser<BorderWidth>().
                        TryParse(term,out width))
                {
                    return new BorderWidthValue(term,width);
                }

                throw new UnexpectedTokenException(term);
            }

            // NumberConverter is built without unitless allowance, so a bare 3 becomes 3px and a
            // bare 0 becomes a unitless zero.
            default:
            {
                PaddingValue length;
                if (new NumberConverter().
                        TryParse(term,out length))
                {
                    return new BorderWidthValue(term,length);
                }

                throw new UnexpectedTokenException(term);
            }
        }
    }

    protected override 
    PropertyBase<BorderWidthValue>
    CreateEmpty()
    {
        return new ColumnRuleWidthProperty();
    }

    public static 
    ColumnRuleWidthProperty
     CreateDefault()
	 {
        return new ColumnRuleWidthProperty
            (
                BorderWidthValue.CreateDefault()
            );
	 }
}
