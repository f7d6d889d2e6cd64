/*
 * Represents the Right position property, tagged PropertyType.Right and holding a
 * BottomPropertyValue, built either from component values passed to the base class or from a ready
 * value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class Right : PropertyBase<BottomPropertyValue>
{
    #region Constructors
    internal Right(ComponentValue emBase, IList<ComponentValue> emBases)
        : base(PropertyType.Right, emBase, emBases)
    {

    }

    internal Right(BottomPropertyValue value)
        : base(PropertyType.Right, value)
    {

    }

    private Right()
    {

    }
    #endregion

    #region Overrides of PropertyBase<BottomPropertyValue>
    /// <summary>
    /// Returns an empty Right through the private constructor, so the blank keeps this concrete
    /// type.
    /// </summary>
    protected override PropertyBase<BottomPropertyValue> CreateBlank()
    {
        return new Right();
    }
    #endregion

    #region Properties
    public static Right RightDefault
    {
        get
        {
            return new Right(BottomPropertyValue.ldy());
        }
    }
    #endregion
}
