/*
 * Represents the CSS overflow-y property as an enum-valued property tagged PropertyType.OverflowY,
 * built either from component values passed to the base class or from a ready Overflow value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class OverflowYDeclaration : CssEnumProperty<Overflow>
{
    #region Constructors
    internal OverflowYDeclaration(ComponentValue emBase, IList<ComponentValue> emBases)
        : base(PropertyType.OverflowY, emBase, emBases)
    {

    }

    internal OverflowYDeclaration(Overflow value)
        : base(PropertyType.OverflowY, value)
    {

    }

    private OverflowYDeclaration()
    {

    }
    #endregion

    #region Overrides of PropertyBase<CssPropertyValue<Overflow>>
    /// <summary>
    /// Returns an empty instance through the private constructor, so the blank keeps this concrete
    /// type.
    /// </summary>
    protected override PropertyBase<CssPropertyValue<Overflow>> CreateBlank()
    {
        return new OverflowYDeclaration();
    }
    #endregion

    #region Properties
    public static OverflowYDeclaration DefaultOverflowY
    {
        get
        {
            return new OverflowYDeclaration(Overflow.Visible);
        }
    }
    #endregion
}
