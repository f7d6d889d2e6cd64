/*
 * Converts between one integer handle code and a position type with a value. Codes 0, 1 and 2 are
 * fixed positions, 3 to 132 are Formula, and every other code is Adjust; ToCode reverses the
 * mapping.
 */
using System.Runtime.CompilerServices;
using WelriTec;
using WelriTec.Fields.Shape;

internal class ShapeHandlePosition
{
	private readonly HandlePositionType positionType;

	private readonly int value;

	internal ShapeHandlePosition()
		: this(HandlePositionType.Unknown, 0)
	{
	}

	internal ShapeHandlePosition(HandlePositionType positionType, int value)
	{
		this.positionType = positionType;
		this.value = value;
	}

	internal ShapeHandlePosition(int code)
	{
		value = 0;
		switch (code)
		{
		case 2:
			positionType = HandlePositionType.Center;
			break;
		case 0:
			positionType = HandlePositionType.LeftTop;
			break;
		case 1:
			positionType = HandlePositionType.RightBottom;
			break;
		default:
			// Code 5 gives Formula 2 and code 260 gives Adjust 4. A code such as 140 also becomes
			// Adjust, with value -116, which ToCode maps back to 140.
			if (code >= 3 && code <= 132)
			{
				positionType = HandlePositionType.Formula;
				value = code - 3;
			}
			else
			{
				positionType = HandlePositionType.Adjust;
				value = code - 256;
			}
			break;
		}
	}

	[SpecialName]
	internal int ToCode()
	{
		switch (positionType)
		{
		case HandlePositionType.LeftTop:
			return 0;
		case HandlePositionType.RightBottom:
			return 1;
		case HandlePositionType.Center:
			return 2;
		case HandlePositionType.Formula:
			return 3 + value;
		case HandlePositionType.Adjust:
			return 256 + value;
		default:
			// Unknown returns the raw value, so the parameterless instance encodes as 0, which the
			// code constructor reads back as LeftTop.
			return value;
		}
	}

	[SpecialName]
	internal HandlePositionType PositionType()
	{
		return positionType;
	}

	[SpecialName]
	internal int Value()
	{
		return value;
	}
}
