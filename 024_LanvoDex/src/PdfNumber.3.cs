/*
 * Holds one PDF number as an integer or a float and keeps both fields in step. The setter that ran
 * last decides the form WriteTo emits, unless IsIntegerValue is set afterwards; Status, IsFlagged
 * and Level are only stored.
 */
using System;
using System.Globalization;
using LanvoDex.Actions;

internal class PdfNumber : PdfObject
{
	private int intValue;

	private float floatValue;

	private bool isInteger;

	private LanvoDex.IO.PrimitiveStatus status;

	private bool flagged;

	private int level;

	public int IntValue
	{
		get
		{
			return intValue;
		}
		set
		{
			isInteger = true;
			intValue = value;
			floatValue = value;
		}
	}

	public float FloatValue
	{
		get
		{
			return floatValue;
		}
		set
		{
			isInteger = false;
			floatValue = value;
			// The cast truncates toward zero, so 2.7f gives an integer view of 2 and -2.7f gives
			// -2.
			intValue = (int)value;
		}
	}

	public bool IsIntegerValue
	{
		get
		{
			return isInteger;
		}
		set
		{
			isInteger = value;
		}
	}

	public LanvoDex.IO.PrimitiveStatus Status
	{
		get
		{
			return status;
		}
		set
		{
			status = value;
		}
	}

	public bool IsFlagged
	{
		get
		{
			return flagged;
		}
		set
		{
			flagged = value;
		}
	}

	public int Level
	{
		get
		{
			return level;
		}
		set
		{
			level = value;
		}
	}

	internal PdfNumber(int value)
	{
		IntValue = value;
	}

	internal PdfNumber(long value)
	{
		// In an unchecked context, a value outside the int range keeps only its low 32 bits.
		IntValue = (int)value;
	}

	internal PdfNumber(float value)
	{
		FloatValue = value;
	}

	internal PdfNumber(double value)
	{
		FloatValue = (float)value;
	}

	public static string ToFixedString(float value)
	{
		return value.ToString(PdfNamedAction.b("", 4), CultureInfo.InvariantCulture);
	}

	public static float Min3(float first, float second, float third)
	{
		return Math.Min(third, Math.Min(first, second));
	}

	public static float Max3(float first, float second, float third)
	{
		return Math.Max(third, Math.Max(first, second));
	}

	public void WriteTo(IPdfWriter writer)
	{
		// The flag decides the form, not the presence of a fraction, so FloatValue = 3f is still
		// written in the fixed format.
		if (IsIntegerValue)
		{
			writer.Write(IntValue.ToString(CultureInfo.InvariantCulture));
		}
		else
		{
			writer.Write(ToFixedString(FloatValue));
		}
	}
}
