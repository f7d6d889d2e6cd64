/*
 * Converts between a shape handle's integer code and a position type with an offset. Codes 0 to 2
 * are fixed positions, codes 3 to 132 are Formula, and any other code is Adjust. EncodedValue
 * inverts the integer constructor.
 */
using WelriTec.Fields.Shape;

internal class ShapeHandle
{
	private readonly HandlePositionType positionType;

	private readonly int adjustment;

	internal ShapeHandle() : this(HandlePositionType.Unknown, 0)
	{
	}

	internal ShapeHandle(HandlePositionType A_0, int A_1)
	{
		positionType = A_0;
		adjustment = A_1;
	}

	internal ShapeHandle(int A_0)
	{
		adjustment = 0;
		switch (A_0)
		{
		case 0:
			positionType = HandlePositionType.LeftTop;
			break;
		case 1:
			positionType = HandlePositionType.RightBottom;
			break;
		case 2:
			positionType = HandlePositionType.Center;
			break;
		default:
			// Code 10 gives Formula with adjustment 7 and code 300 gives Adjust with 44. Codes 133
			// to 255 and negative codes also become Adjust, with a negative adjustment: 133 gives
			// −123, which encodes back to 133.
			if (A_0 >= 3 && A_0 <= 132)
			{
				positionType = HandlePositionType.Formula;
				adjustment = A_0 - 3;
			}
			else
			{
				positionType = HandlePositionType.Adjust;
				adjustment = A_0 - 256;
			}
			break;
		}
	}

	internal int EncodedValue
	{
		get
		{
			switch (PositionType)
			{
			case HandlePositionType.LeftTop:
				return 0;
			case HandlePositionType.RightBottom:
				return 1;
			case HandlePositionType.Center:
				return 2;
			case HandlePositionType.Formula:
				return 3 + adjustment;
			case HandlePositionType.Adjust:
				return 256 + adjustment;
			default:
				// Unknown encodes as the bare adjustment, which is 0 when built by the
				// parameterless constructor.
				return adjustment;
			}
		}
	}

	internal HandlePositionType PositionType
	{
		get
		{
			return positionType;
		}
	}

	internal int Adjustment
	{
		get
		{
			return adjustment;
		}
	}
}
