/*
 * Declares the nav-down property. BuildValue passes the reader's value term straight to NavDown,
 * with no numeric conversion or !important handling here. CreateDefault wraps
 * NavDown.CreateDefault.
 */
using System.Collections.Generic;  
using LanvoDex.General.Paper.Css.Model;

class NavDownProperty :
    PropertyBase<NavDown>
{
    internal 
    NavDownProperty(CssTerm headToken,IList<CssTerm> tokens):
        base(PropertyType.NavDown,headToken,tokens)
    {}

    /// <summary>
    /// Reached through CreateDefault; it supplies a ready value instead of tokens.
    /// </summary>
    private 
    NavDownProperty(NavDown initValue):
        base(PropertyType.NavDown,initValue)
    {}

    private 
    NavDownProperty()
    {}

    internal override 
    NavDown
    BuildValue(IList<CssTerm> tokens)
    {
        // The reader separates the value term from the head token and the rest of the list.
        ComponentValueReader c=new ComponentValueReader(GetHeadToken(),tokens);

        return new NavDown(c.GetValueTerm());
    }

    protected override 
    PropertyBase<NavDown>
    CreateEmpty()
    {
        return new NavDownProperty();
    }

    internal static 
    NavDownProperty
     CreateDefault()
     {
        return new NavDownProperty
            (
                NavDown.CreateDefault()
            );
     }
}
