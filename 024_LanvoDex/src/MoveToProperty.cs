/*
 * Declares the move-to property, whose value is read from the first declaration of a validated
 * DeclarationGroup built over the property's source token and its value slots.
 */
using LanvoDex.General.Paper.Css.Model;

using System.Collections.Generic;

/// <summary>
/// A class that parses the css property 'move-to' ,the syntax refer to the css spec:"move-to
/// "http://www.w3.org/TR/css3-page/#moving-content
/// </summary>
internal class MoveToProperty : PropertyBase<MoveToValue>
{
    internal MoveToProperty(ComponentValue2 source, IList<ComponentValue2> values)
        : base(PropertyType.MoveTo, source, values)
    {

    }

    private MoveToProperty()
    {
    }

    internal MoveToProperty(MoveToValue val)
        : base(PropertyType.MoveTo, val)
    {
    }

    internal override MoveToValue Parse(IList<ComponentValue2> slots)
    {
        DeclarationGroup group = new DeclarationGroup(this.Source, slots);
        // Validation runs before FirstDeclaration is read, and only that first declaration feeds
        // the MoveToValue.
        group.Validate();
        return new MoveToValue(group.FirstDeclaration);
    }

    protected override PropertyBase<MoveToValue> CreateFactory()
    {
        return new MoveToProperty();
    }

    /// <summary>
    /// Each access returns a fresh property wrapping MoveToValue.Create.
    /// </summary>
    public static MoveToProperty Create
    {
        get
        {
            return new MoveToProperty(MoveToValue.Create);
        }
    }
}
