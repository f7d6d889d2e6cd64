/*
 * Holds a wrapping style and a wrapping type, with the type starting at Left, and treats two
 * instances as equal when both values match.
 */
using WelriTec.Documents;

internal class WrapSettings
{
	private TextWrappingStyle wrappingStyle;

	private TextWrappingType wrappingType = TextWrappingType.Left;

	public TextWrappingStyle WrappingStyle
	{
		get
		{
			return wrappingStyle;
		}
		set
		{
			wrappingStyle = value;
		}
	}

	public TextWrappingType WrappingType
	{
		get
		{
			return wrappingType;
		}
		set
		{
			wrappingType = value;
		}
	}

	/// <summary>
	/// Null or any object that is not a WrapSettings compares unequal.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (!(obj is WrapSettings))
		{
			return false;
		}
		if ((obj as WrapSettings).WrappingType != WrappingType)
		{
			return false;
		}
		if ((obj as WrapSettings).WrappingStyle != WrappingStyle)
		{
			return false;
		}
		return true;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
}
