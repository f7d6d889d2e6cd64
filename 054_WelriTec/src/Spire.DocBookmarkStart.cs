/*
 * Converts an integer code to a handle position kind plus offset and back. Codes 0, 1 and 2 map to
 * fixed kinds, 3 through 132 map to Formula with offset code minus 3, and every other code maps to
 * Adjust with offset code minus 256; Value reverses this.
 */
using WelriTec.Fields.Shape;
internal class DimensionValue {
	private readonly HandlePositionType kind;

	private readonly int offset;

	internal DimensionValue()
		: this(HandlePositionType.Unknown, 0)
	{
	}

	internal DimensionValue(HandlePositionType kind, int offset)
	{
		this.kind = kind;
		this.offset = offset;
	}

	internal DimensionValue(int code)
	{
		offset = 0;
		switch (code)
		{
		case 2:
			kind = HandlePositionType.Center;
			break;
		case 0:
			kind = HandlePositionType.LeftTop;
			break;
		case 1:
			kind = HandlePositionType.RightBottom;
			break;
		default:
			// Example: code 5 gives Formula, offset 2; code 300 gives Adjust, offset 44; code -1
			// gives Adjust, offset -257, and Value returns -1 again.
			if (code < 3 || code > 132)
			{
				kind = HandlePositionType.Adjust;
				offset = code - 256;
				break;
			}
			kind = HandlePositionType.Formula;
			offset = code - 3;
			break;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Value()
	{
		switch (kind)
		{
		case HandlePositionType.LeftTop:
			return 0;
		case HandlePositionType.RightBottom:
			return 1;
		case HandlePositionType.Center:
			return 2;
		case HandlePositionType.Formula:
			return 3 + offset;
		case HandlePositionType.Adjust:
			return 256 + offset;
		default:
			return offset;
		}
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal HandlePositionType Kind()
	{
		return kind;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal int Offset()
	{
		return offset;
	}
}
