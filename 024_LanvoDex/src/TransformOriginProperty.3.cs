/*
 * Wraps a transform-origin value as a CSS property. It is built either from token streams, which
 * CreateValue turns into a TransformOriginValue, or from a value that already exists.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class TransformOriginProperty : PropertyBase<TransformOriginValue>
{
    #region Constructors (3) 

    internal TransformOriginProperty(CssTokenStream token, System.Collections.Generic.IList<CssTokenStream> values)
        : base(PropertyType.TransformOrigin, token, values)
    {
    }

    internal TransformOriginProperty(TransformOriginValue value)
        : base(PropertyType.TransformOrigin, value)
    {
    }

    private TransformOriginProperty()
        : base()
    {
    }

    #endregion Constructors 

    #region Methods (3)

    // Internal Methods (1) 

    internal override TransformOriginValue CreateValue(System.Collections.Generic.IList<CssTokenStream> values)
    {
        return new TransformOriginValue(values);
    }    

    // Protected Methods (1) 

    protected override PropertyBase<TransformOriginValue> CreateEmpty()
    {
        // Gives the base class a blank instance through the private parameterless constructor.
        return new TransformOriginProperty();
    }    

    // Public Properties (1) 

    public static TransformOriginProperty CreateDefault
    {
        get
        {
            // Returns a new property around TransformOriginValue.GetDefault() on each read.
            return new TransformOriginProperty(TransformOriginValue.GetDefault());
        }
    }    

    #endregion Methods 
}
