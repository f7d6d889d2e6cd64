/*
 * Holds a PDF number as both an int and a float, with a flag that records which form was set last.
 * The IntValue and FloatValue setters keep the two fields matched, and WriteTo uses the flag to
 * write either integer text or float text.
 */
using System;

using System.Globalization;

using LanvoDex.IO;



internal class PdfNumber : PdfObject

{

	private int intValue;



	private float floatValue;



	private bool isInteger;



	private PrimitiveStatus status;



	private bool isLocked;



	private int revision;



	public int IntValue

	{
		get
		{
			return intValue;
		}
		set
		{
			// Setting the int also stores the same value as a float, so FloatValue is never stale
			// after this setter.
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
			// The cast truncates toward zero, so 2.7f stores 2 and -2.7f stores -2.
			intValue = (int)value;
		}
	}



	public bool IsInteger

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



	public PrimitiveStatus Status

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



	public bool IsLocked

	{
		get
		{
			return isLocked;
		}
		set
		{
			isLocked = value;
		}
	}



	public int Revision

	{
		get
		{
			return revision;
		}
		set
		{
			revision = value;
		}
	}



	internal PdfNumber(int value)

	{
		IntValue = value;
	}



	internal PdfNumber(long value)

	{
		// Narrowed to int with a cast, so the value is stored and written as an integer.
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



	public static string FormatFloat(float value)

	{
		// The invariant culture keeps the decimal separator a period whatever the machine's locale
		// is.
		return value.ToString("", CultureInfo.InvariantCulture);
	}



	public static float MinOfThree(float first, float second, float third)

	{
		float max = Math.Min(first, second);

		return Math.Min(third, max);
	}



	public static float MaxOfThree(float first, float second, float third)

	{
		float max = Math.Max(first, second);

		return Math.Max(third, max);
	}



	public void WriteTo(PdfWriter writer)

	{
		// IsInteger can also be set directly. For example, setting FloatValue to 2.5 and then
		// IsInteger to true writes "2".
		if (IsInteger)

		{
			writer.__n4e07408562bedb8b60ce05c1(IntValue.ToString(CultureInfo.InvariantCulture));
		}

		else

		{
			writer.__n4e07408562bedb8b60ce05c1(FormatFloat(FloatValue));
		}
	}
}
