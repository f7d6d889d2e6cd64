/*
 * Parses a left margin into a MarginLeft. BuildValue records !important, then accepts the auto
 * keyword or any length that NumberConverter can read. Any other term raises
 * UnexpectedTokenException. CreateDefault wraps MarginLeft.CreateDefault.
 */
using System.Collections.Generic;  
using LanvoDex.General.Paper.Css.Model;  
using LanvoDex.General.Paper.Css.Parser;  

class MarginLeftProperty :
    PropertyBase<MarginLeft>
{
    internal 
    MarginLeftProperty(CssTerm headToken,IList<CssTerm> tokens):
        base(PropertyType.MarginLeft,headToken,tokens)
    {}

    internal 
    MarginLeftProperty(MarginLeft initValue):
        base(PropertyType.MarginLeft,initValue)
    {}

    private 
    MarginLeftProperty()
    {}

    internal override 
    MarginLeft
    BuildValue(IList<CssTerm> tokens)
    {
        ComponentValueReader c = new ComponentValueReader(GetHeadToken(), tokens);
        PaddingValue margin;
        
        c.ReadImportant();
        SetImportant(c.IsImportant());

        // auto produces a MarginLeft holding only its term, with no length.
        if (c.GetValueTerm().GetTokenType()==TokenType.KeywordAuto)
        {
            return new MarginLeft(c.GetValueTerm());
        }

        // Without unitless allowance, 10 becomes 10px, 0 becomes a unitless zero, and 2em keeps
        // its em unit.
        if(new NumberConverter().TryParse(c.GetValueTerm(),out margin))
        {
            return new MarginLeft(c.GetValueTerm(), margin);
        }

        throw new UnexpectedTokenException(c.GetValueTerm());
    }

    protected override 
    PropertyBase<MarginLeft>
    CreateEmpty()
    {
        return new MarginLeftProperty();
    }

    public static 
    MarginLeftProperty
    CreateDefault()
    {
        return new MarginLeftProperty
            (
                MarginLeft.CreateDefault()
            );
    }
}
