/// <summary>
/// Exposes the format color of a wrapped condition value through IColorConditionValue, forwarding
/// reads and writes to the inner object and bracketing each write with BeginChange and EndChange.
/// </summary>
internal class ConditionColorValue : ConditionValueProxy,
                   MellaRio.Core.IColorConditionValue
{
    System.Drawing.Color
    MellaRio.Core.IColorConditionValue.FormatColor
    {
        get
        {
            return ((MellaRio.Core.IColorConditionValue)ColorValue()).FormatColor;
        }
        set
        {
            BeginChange();
            ((MellaRio.Core.IColorConditionValue)ColorValue()).FormatColor = value;
            EndChange();
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    private ColorConditionValue ColorValue()
    {
        // Yields null when the inner value is not a ColorConditionValue, and FormatColor then
        // throws NullReferenceException.
        return Inner() as ColorConditionValue;
    }
    public ConditionColorValue(MellaRio.IConditionValue conditionValue,
            MellaRio.Core.Interfaces.IOptimizedUpdate updater) : base(conditionValue, updater)
    {
    }
}
