/*
 * Expands the overflow shorthand into an OverflowX and an OverflowY declaration. ExpandLonghand
 * handles one value, two values, or a value plus !important, and rejects longer lists.
 * CreateDefaultComponents returns the default X and Y pair. CreateEmpty returns a blank instance
 * typed for CssRestValue.
 */
using System.Collections.Generic;  
using LanvoDex.General.Paper.Css.Model;  
using LanvoDex.General.Paper.Css.Parser;  

class OverflowProperty :
    AnimationParserBase
{
    internal 
    OverflowProperty(CssTerm headToken,IList<CssTerm> tokens):
        base(PropertyType.OverflowX,headToken,tokens)
    {}

    private 
    OverflowProperty()
    {}

    protected override 
    DeclarationList
    ExpandLonghand(IList<CssTerm> tokens, DeclarationList declarations)
    {
        ComponentValueReader c;

        // A single token is shared: both longhands receive the same token list.
        if (tokens.Count==1)
        {
            declarations.Add(new OverflowXDeclaration(GetHeadToken(),tokens));
            declarations.Add(new OverflowYDeclaration(GetHeadToken(),tokens));

            return declarations;
        }

        // With three or more tokens, the third is reported as unexpected.
        if (tokens.Count!=2)
        {
            throw new UnexpectedTokenException(tokens[2]);
        }

        c=new ComponentValueReader(GetHeadToken(),tokens);

        // Without !important, the two tokens split as X then Y, so hidden scroll gives X hidden
        // and Y scroll. With !important, the second token is the marker, so both sides get the one
        // value term.
        if (!c.IsImportant())
        {
            declarations.Add(new OverflowXDeclaration(GetHeadToken(),new CssTerm[]{tokens[0]}));
            declarations.Add(new OverflowYDeclaration(GetHeadToken(),new CssTerm[]{tokens[1]}));
        }
        else
        {
            declarations.Add(new OverflowXDeclaration(GetHeadToken(),new CssTerm[]{c.GetValueTerm()}));
            declarations.Add(new OverflowYDeclaration(GetHeadToken(),new CssTerm[]{c.GetValueTerm()}));
        }

        return declarations;
    }

    protected override 
    DeclarationList
    CreateDefaultComponents()
    {
        // Pairs the default X and Y declarations, in that order.
        DeclarationList list = new DeclarationList();
        list.Add(OverflowXDeclaration.CreateDefault());
        list.Add(OverflowYDeclaration.CreateDefault());
        
        return list;
    }

    protected override 
    PropertyBase<CssRestValue>
    CreateEmpty()
    {
        return new OverflowProperty();
    }
}
