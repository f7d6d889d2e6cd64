/*
 * Models a PDF numeric object that stores both an int and a float copy, with a flag that chooses
 * which one WriteTo emits. Each value setter updates both copies and the flag. IsInteger(bool)
 * changes only the flag.
 */
using System;
using System.Globalization;

using PdfNamedAction = LanvoDex.Actions.PdfNamedAction;
using PrimitiveStatus = LanvoDex.IO.PrimitiveStatus;

internal class PdfNumber : spr3139
{
	private int intValue;

	private float floatValue;

	private bool isInteger;

	private PrimitiveStatus status;

	private bool isFlagged;

	private int level;

	public int IntValue()
	{
		return intValue;
	}

	public void IntValue(int value)
	{
		// The value is exact in both forms, and the flag marks it for integer output.
		isInteger = true;
		intValue = value;
		floatValue = value;
	}

	public float FloatValue()
	{
		return floatValue;
	}

	public void FloatValue(float value)
	{
		isInteger = false;
		floatValue = value;
		// Casting truncates toward zero, so 2.7f stores 2 and -2.7f stores -2.
		intValue = (int)value;
	}

	public bool IsInteger()
	{
		return isInteger;
	}

	public void IsInteger(bool value)
	{
		// Only the flag changes, so after FloatValue(2.7f), setting this to true makes WriteTo
		// emit "2".
		isInteger = value;
	}

	public PrimitiveStatus __n4e07408562bedb8b60ce05c1()
	{
		return status;
	}

	public void __n4e07408562bedb8b60ce05c1(PrimitiveStatus value)
	{
		status = value;
	}

	public bool IsSet()
	{
		return isFlagged;
	}

	public void IsFlagged(bool value)
	{
		isFlagged = value;
	}

	public int __nef2d127de37b942baad06145()
	{
		return level;
	}

	public void Level(int value)
	{
		level = value;
	}

	internal PdfNumber(int value)
	{
		IntValue(value);
	}

	internal PdfNumber(long value)
		: this((int)value)
	{
	}

	internal PdfNumber(float value)
	{
		FloatValue(value);
	}

	internal PdfNumber(double value)
		: this((float)value)
	{
	}

	public static string FormatFloat(float value)
	{
		// InvariantCulture keeps the decimal separator a period on every locale, as PDF syntax
		// needs.
		return value.ToString(PdfNamedAction.b("", 8), CultureInfo.InvariantCulture);
	}

	public static float Minimum(float first, float second, float third)
	{
		float min = Math.Min(first, second);
		return Math.Min(third, min);
	}

	public static float Maximum(float first, float second, float third)
	{
		float max = Math.Max(first, second);
		return Math.Max(third, max);
	}

	public void WriteTo(PdfWriter2 writer)
	{
		// The flag picks the form, so integral values are written without a fractional part.
		if (IsInteger())
		{
			writer.__n4e07408562bedb8b60ce05c1(IntValue().ToString(CultureInfo.InvariantCulture));
			return;
		}
		writer.__n4e07408562bedb8b60ce05c1(FormatFloat(FloatValue()));
	}
}
