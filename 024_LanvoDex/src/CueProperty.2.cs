/*
 * Expands the CSS cue shorthand into cue-before and cue-after longhand declarations, building each
 * child from one or two component values, and supplies initial-value children and blank instances
 * for the shorthand base class.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class CueProperty : ShorthandPropertyBase
{
    internal CueProperty(ComponentValue2 a_property, IList<ComponentValue2> a_properties)
        : base(PropertyType.Cue, a_property, a_properties) {
    }

    private CueProperty()
        : base() {
    }

    protected override DeclarationList Compress(IList<ComponentValue2> a_properties, DeclarationList a_declarations)
    {
        // One value sets both sides, and two values map in order, so "cue: a b" gives cue-before a
        // and cue-after b; any other count is rejected with the source value attached.
        switch (a_properties.Count)
        {
            case 1:
                a_declarations.Add(new CueBeforeProperty(GetSourceValue(), new ComponentValue2[] { a_properties[0] }));
                a_declarations.Add(new CueAfterProperty(GetSourceValue(), new ComponentValue2[] { a_properties[0] }));
                break;
            case 2:
                a_declarations.Add(new CueBeforeProperty(GetSourceValue(), new ComponentValue2[] { a_properties[0] }));
                a_declarations.Add(new CueAfterProperty(GetSourceValue(), new ComponentValue2[] { a_properties[1] }));
                break;
            default:
                throw new CssParseException(GetSourceValue());
        }
        // Returns the same list passed in, with the two children appended.
        return a_declarations;
    }

    protected override DeclarationList CreateDefaultChildren()
    {
        return new DeclarationList() {
                CueBeforeProperty.CreateInitial(),
                CueAfterProperty.CreateInitial()
        };
    }

    /// <summary>
    /// Uses the private parameterless constructor, so the new instance starts from the base class's
    /// default state.
    /// </summary>
    protected override CssProperty<BorderWidthValue2> InternalCreate()
    {
        return new CueProperty();
    }
}
