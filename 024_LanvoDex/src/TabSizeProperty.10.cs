/*
 * Parses tab-size into a CssValue2 holding a non-negative number or length. BuildValue records
 * !important, converts the value term with unitless numbers allowed, and rejects terms it cannot
 * parse as well as values below zero. CreateDefault supplies a unitless 8.
 */
using System.Collections.Generic;  
using LanvoDex.General.Paper.Css.Model;  
using LanvoDex.General.Paper.Css.Parser;  

class TabSizeProperty :
    PropertyBase<CssValue2>
{
    internal 
    TabSizeProperty(CssTerm headToken,IList<CssTerm> tokens):
        base(PropertyType.TabSize,headToken,tokens)
    {}

    internal 
    TabSizeProperty(CssValue2 initValue):
        base(PropertyType.TabSize,initValue)
    {}

    private 
    TabSizeProperty()
    {}

    internal override 
    CssValue2
    BuildValue(IList<CssTerm> tokens)
    {
        ComponentValueReader c;
        PaddingValue size;
        
        c=new ComponentValueReader(GetHeadToken(),tokens);	
        c.ReadImportant();
        SetImportant(c.IsImportant());

        // With unitless allowed, 4 stays a plain 4, and 4px keeps its px unit.
        if (!new NumberConverter(true).TryParse(c.GetValueTerm(), out size))
        {
            throw new UnexpectedTokenException(c.GetValueTerm());
        }

        // The sign check runs after parsing, so a value below zero, such as -2, fails here.
        if (size.GetValue()<0f)
        {
            throw new UnexpectedTokenException(c.GetValueTerm());
        }

        return new CssValue2(c.GetValueTerm(), size);
    }

    protected override 
    PropertyBase<CssValue2>
    CreateEmpty()
    {
        return new TabSizeProperty();
    }

    public static 
    TabSizeProperty
    CreateDefault()
    {
        // An empty term stands for a default with no source text.
        return new TabSizeProperty
            (
                new CssValue2(CssTerm.CreateEmpty(),new PaddingValue(8f,CssUnitType.Number))
            );
    }
}
