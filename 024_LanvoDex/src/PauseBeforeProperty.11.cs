/*
 * Parses pause-before into a CssValue2 holding a PaddingValue. NumberConverter runs with unitless
 * numbers allowed, and a term it rejects raises UnexpectedTokenException. CreateDefault uses an
 * empty term and a unitless zero.
 */
using System.Collections.Generic;  
using LanvoDex.General.Paper.Css.Model;  
using LanvoDex.General.Paper.Css.Parser;  

class PauseBeforeProperty :
    PropertyBase<CssValue2>
{
    internal 
    PauseBeforeProperty(CssTerm headToken,IList<CssTerm> tokens):
        base(PropertyType.PauseBefore,headToken,tokens)
    {}

    private 
    PauseBeforeProperty()
    {}

    internal 
    PauseBeforeProperty(CssValue2 initValue):
        base(PropertyType.PauseBefore,initValue)
    {}

    internal override 
    CssValue2
    BuildValue(IList<CssTerm> tokens)
    {
        ComponentValueReader c=new ComponentValueReader(GetHeadToken(),tokens);
        PaddingValue pause;
        // Unitless allowance keeps 2 as a plain 2 instead of 2px, while 500ms keeps its ms unit.
        if(!new NumberConverter(true).TryParse(c.GetValueTerm(), out pause))
        {
            throw new UnexpectedTokenException(c.GetValueTerm());
        }
        
        return new CssValue2(c.GetValueTerm(), pause);
    }

    protected override 
    PropertyBase<CssValue2>
    CreateEmpty()
    {
        return new PauseBeforeProperty();
    }

    public static 
    PauseBeforeProperty
    CreateDefault()
    {
        // The default has no source text, so an empty term accompanies the zero.
        return new PauseBeforeProperty(
            new CssValue2(CssTerm.CreateEmpty(),new PaddingValue(0f, CssUnitType.Number)));
    }
}
