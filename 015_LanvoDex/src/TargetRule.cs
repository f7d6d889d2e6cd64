/*
 * Reads the target-name, target-new and target-position values from a computed style context,
 * passing each property's initial value to GetProperty and then unwrapping the value, or its enum
 * for the last two.
 */
using LanvoDex.General.Paper.Css.Model;

internal class TargetRule : ComputedStyleAccessor
{
	public TargetNameValue TargetName()
	{
		return this.GetProperty<TargetNameProperty>(PropertyType.TargetName, TargetNameProperty.InitialValue()).GetValue();
	}

	public global::LanvoDex.General.Paper.Css.Model.TargetNew TargetNew()
	{
		return this.GetProperty<TargetNewNode>(PropertyType.TargetNew, TargetNewNode.InitialValue()).GetValue().GetEnumValue();
	}

	public global::LanvoDex.General.Paper.Css.Model.TargetPosition TargetPosition()
	{
		return this.GetProperty<TargetPositionNode>(PropertyType.TargetPosition, TargetPositionNode.InitialValue()).GetValue().GetEnumValue();
	}

	internal TargetRule(StyleContext context)
		: base(context)
	{
	}
}
