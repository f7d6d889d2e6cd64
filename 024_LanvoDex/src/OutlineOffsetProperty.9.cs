/*
 * Declares the outline-offset property. BuildValue stores the value term in a CssValue2 without
 * converting it to a number here. CreateDefault wraps CssValue2.CreateDefault, and CreateEmpty
 * supplies a blank instance to the base class.
 */
using System.Collections.Generic;  
using LanvoDex.General.Paper.Css.Model;

class OutlineOffsetProperty :
    PropertyBase<CssValue2>
{
    internal 
    OutlineOffsetProperty(CssTerm headToken,IList<CssTerm> tokens):
        base(PropertyType.OutlineOffset,headToken,tokens)
    {}

    private 
    OutlineOffsetProperty(CssValue2 initValue):
        base(PropertyType.OutlineOffset,initValue)
    {}

    private 
    OutlineOffsetProperty()
    {}

    internal override 
    CssValue2
    BuildValue(IList<CssTerm> tokens)
    {
        // The reader isolates the value term that becomes the stored value.
        ComponentValueReader c=new ComponentValueReader(GetHeadToken(),tokens);

        return new CssValue2(c.GetValueTerm());
    }

    protected override 
    PropertyBase<CssValue2>
    CreateEmpty()
    {
        return new OutlineOffsetProperty();
    }

    internal static 
    OutlineOffsetProperty
    CreateDefault()
    {
        return new OutlineOffsetProperty
            (
                CssValue2.CreateDefault()
            );
    }
}
