/*
 * Declares the transform-origin property. BuildValue hands the whole token list to
 * TransformOrigin, which does all interpretation. CreateDefault wraps
 * TransformOrigin.CreateDefault.
 */
using System.Collections.Generic;  
using LanvoDex.General.Paper.Css.Model;  

class TransformOriginProperty :
    PropertyBase<TransformOrigin>
{
    internal 
    TransformOriginProperty(CssTerm headToken,IList<CssTerm> tokens):
        base(PropertyType.TransformOrigin,headToken,tokens)
    {}

    internal 
    TransformOriginProperty(TransformOrigin initValue):
        base(PropertyType.TransformOrigin,initValue)
    {}

    private 
    TransformOriginProperty()
    {}

    internal override 
    TransformOrigin
    BuildValue(IList<CssTerm> tokens)
    {
        // All tokens are passed on, not just one value term, since the origin may span several
        // terms.
        return new TransformOrigin(tokens);
    }

    protected override 
    PropertyBase<TransformOrigin>
    CreateEmpty()
    {
        return new TransformOriginProperty();
    }

    public static 
    TransformOriginProperty
    CreateDefault()
    {
        return new TransformOriginProperty(TransformOrigin.CreateDefault());
    }
}
