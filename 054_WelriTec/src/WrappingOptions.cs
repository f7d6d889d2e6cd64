/*
 * Holds a text wrapping style and type, with Left as the default type, and compares instances by
 * those two values.
 */
using WelriTec.Documents;

internal class WrappingOptions
{
	TextWrappingStyle wrappingStyle;
	TextWrappingType wrappingType = TextWrappingType.Left;
	public TextWrappingStyle WrappingStyle()
	{
		return wrappingStyle;
	}
	public void WrappingStyle(TextWrappingStyle value)
	{
		wrappingStyle = value;
	}
	public TextWrappingType WrappingType()
	{
		return wrappingType;
	}
	public void WrappingType(TextWrappingType value)
	{
		wrappingType = value;
	}
	public override bool Equals(object obj)
	{
		// Equal only when the other object is a WrappingOptions with the same style and type; null
		// gives false.
		if(obj is WrappingOptions && ((WrappingOptions)obj).WrappingStyle() == WrappingStyle() &&
			((WrappingOptions)obj).WrappingType() == WrappingType()
			)
		{
			return true;
		}
		else
			return false;
	}
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
}
