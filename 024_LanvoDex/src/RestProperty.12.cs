/*
 * Shorthand that splits one or two component values into a RestBeforeProperty and a
 * RestAfterProperty declaration, appended in that order.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class RestProperty : ShorthandPropertyBase
{
    internal RestProperty(ComponentValue2 nameToken, IList<ComponentValue2> values) : base(PropertyType.Rest, nameToken, values)
    {
    }

    private RestProperty()
    {
    }

    /// <summary>
    /// One value, such as "x", gives both rest-before and rest-after that value. Two values, "x y",
    /// give x to rest-before and y to rest-after. An empty list throws with ilz(), and a third
    /// value throws with that component named.
    /// </summary>
    protected override DeclarationList __n5feceb66ffc86f38d952786c(IList<ComponentValue2> values, DeclarationList declarations)
    {
        if (values.Count == 0)
        {
            throw new CssParseException(ilz());
        }

        if (values.Count == 1)
        {
            declarations.Add((Declaration)new RestBeforeProperty(ilz(), new ComponentValue2[] { values[0] }));
            declarations.Add((Declaration)new RestAfterProperty(ilz(), new ComponentValue2[] { values[0] }));
        }
        else if (values.Count == 2)
        {
            declarations.Add((Declaration)new RestBeforeProperty(ilz(), new ComponentValue2[] { values[0] }));
            declarations.Add((Declaration)new RestAfterProperty(ilz(), new ComponentValue2[] { values[1] }));
        }
        else
        {
            throw new CssParseException(values[2]);
        }

        return declarations;
    }

    /// <summary>
    /// Each longhand's own factory builds the default: CreateDefault for rest-before and ahhu for
    /// rest-after.
    /// </summary>
    protected override DeclarationList GetDefaultValues()
    {
        DeclarationList declarations = new DeclarationList();
        declarations.Add((Declaration)RestBeforeProperty.CreateDefault());
        declarations.Add((Declaration)RestAfterProperty.ahhu());
        return declarations;
    }

    /// <summary>
    /// Returns an empty instance for the base class, made with the private constructor.
    /// </summary>
    protected override CssProperty<BorderWidthValue2> __n5feceb66ffc86f38d952786c()
    {
        return new RestProperty();
    }
}
