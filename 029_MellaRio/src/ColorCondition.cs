/*
 * Exposes the color of a wrapped condition value through the color-condition interface, reading
 * and writing it on the wrapped object.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using System.Drawing;

internal class ColorCondition : ConditionValueWrapper, IColorConditionValue
{
    System.Drawing.Color MellaRio.Core.IColorConditionValue.FormatColor
    {
        get
        {
            return this.ColorFormat.Color;
        }
        set
        {
            // The write sits between BeginUpdate and EndUpdate so it happens inside the base
            // wrapper's update scope.
            base.BeginUpdate();
            this.ColorFormat.Color = value;
            base.EndUpdate();
        }
    }

    private ColorFormat2 ColorFormat
    {
        get
        {
            // The as-cast yields null for any other wrapped type, so FormatColor works only when
            // the wrapped object is a ColorFormat2.
            return base.GetWrappedObject() as ColorFormat2;
        }
    }

    public ColorCondition(MellaRio.IConditionValue conditionValue, MellaRio.Core.Interfaces.IOptimizedUpdate updateTarget) : base(conditionValue, updateTarget)
    {
    }
}
