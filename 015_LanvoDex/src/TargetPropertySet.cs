/*
 * Exposes the resolved target-name, target-new and target-position values from the context's
 * properties, passing each type's Default to GetProperty as the fallback. The last two convert the
 * stored value with ToTargetNew and ToTargetPosition.
 */
using LanvoDex.General.Paper.Css.Model;

internal class TargetPropertySet : PropertyGroupBase
{
    internal TargetPropertySet(PropertyContext context) : base(context)
    {
    }

    public FileAddress ResolvedTargetName
    {
        get { return this.GetProperty<TargetNameValue>(PropertyType.TargetName, TargetNameValue.Default).GetValue(); }
    }

    public TargetNew ResolvedTargetNew
    {
        get { return this.GetProperty<TargetNewValue>(PropertyType.TargetNew, TargetNewValue.Default).GetValue().ToTargetNew(); }
    }

    public TargetPosition ResolvedTargetPosition
    {
        get { return this.GetProperty<TargetPositionValue>(PropertyType.TargetPosition, TargetPositionValue.Default).GetValue().ToTargetPosition(); }
    }
}
