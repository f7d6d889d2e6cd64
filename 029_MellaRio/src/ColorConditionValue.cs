/*
 * Pairs a condition value's type and text, passed to the base class, with a color that can be
 * reached only through the IColorConditionValue interface.
 */
using System.Drawing;

internal class ColorConditionValue : ConditionValueBase, MellaRio.Core.IColorConditionValue
{

    private System.Drawing.Color formatColor;

    /// <summary>
    /// An explicit implementation, so callers must cast to the interface to read or set it.
    /// </summary>
    System.Drawing.Color MellaRio.Core.IColorConditionValue.FormatColor
    {
        get
        {
            return this.formatColor;
        }
        set
        {
            this.formatColor = value;
        }
    }

    public ColorConditionValue(MellaRio.ConditionValueType type, string value, System.Drawing.Color color) :
            base(type, value)
    {
        this.formatColor = color;
    }

    /// <summary>
    /// Leaves formatColor at its default, Color.Empty.
    /// </summary>
    internal ColorConditionValue()
    {
    }
}
