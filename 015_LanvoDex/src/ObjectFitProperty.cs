/*
 * Ties the ObjectFit enum to its CSS property through CssStructValue. The factory here builds the
 * Fill value.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class ObjectFitProperty : CssStructValue<ObjectFit>
{
    internal ObjectFitProperty(Token expression, IList<Token> original) : base(PropertyType.ObjectFit, expression, original) { }
    internal ObjectFitProperty(ObjectFit ObjectFit) : base(PropertyType.ObjectFit, ObjectFit) { }
    private ObjectFitProperty() { }
    protected override CssPropertyValue<StructValue<ObjectFit>> CreateInstance()
    {
        return new ObjectFitProperty();
    }
    /// <summary>
    /// Named CreateFill instead of CreateDefault, so callers looking for CreateDefault must call
    /// this instead.
    /// </summary>
    public static ObjectFitProperty CreateFill()
    {
        return new ObjectFitProperty(ObjectFit.Fill);
    }
}
