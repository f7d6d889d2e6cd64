/*
 * Holds one number as either an integer or a float and writes it to a PDF stream as text. Both
 * stored fields are kept in step by the setter that was called last, and a flag records which form
 * is current. Status, saved flag and index fields back the IStatusHolder members, whose explicit
 * implementations forward to the public methods. Attach writes the integer digits or the float
 * text depending on that flag.
 */
using System;
using System.Globalization;
using LanvoDex.Actions;
using LanvoDex.IO;

internal class NumericPrimitive : IStatusHolder
{
	private int intValue;

	private float floatValue;

	private bool isInteger;

	private PrimitiveStatus status;

	private bool isSaved;

	private int index;

	public int IntValue()
	{
		return intValue;
	}

	public void Priority(int value)
	{
		// Both fields take the value, so Priority() returns it as a float, e.g. 5 gives 5.0.
		isInteger = true;
		intValue = value;
		floatValue = value;
	}

	public float Priority()
	{
		return floatValue;
	}

	public void FloatValue(float value)
	{
		isInteger = false;
		floatValue = value;
		// The cast truncates toward zero, e.g. 2.7 gives 2 and -2.7 gives -2.
		intValue = (int)value;
	}

	public bool IsInteger()
	{
		return isInteger;
	}

	public void IsFlagged(bool value)
	{
		isInteger = value;
	}

	public PrimitiveStatus IsFlagged()
	{
		return status;
	}

	PrimitiveStatus IStatusHolder.GetStatus()
	{
		return IsFlagged();
	}

	public void Status(PrimitiveStatus value)
	{
		status = value;
	}

	void IStatusHolder.SetStatus(PrimitiveStatus value)
	{
		Status(value);
	}

	public bool IsSaved()
	{
		return isSaved;
	}

	bool IStatusHolder.IsModified()
	{
		return IsSaved();
	}

	public void IsSaved(bool value)
	{
		isSaved = value;
	}

	void IStatusHolder.SetModified(bool value)
	{
		IsSaved(value);
	}

	public int Index()
	{
		return index;
	}

	int IStatusHolder.GetIndex()
	{
		return Index();
	}

	public void Index(int value)
	{
		index = value;
	}

	void IStatusHolder.SetIndex(int value)
	{
		Index(value);
	}

	internal NumericPrimitive(int value)
	{
		Priority(value);
	}

	internal NumericPrimitive(long value)
	{
		// A long outside int range keeps only its low 32 bits.
		Priority((int)value);
	}

	internal NumericPrimitive(float value)
	{
		FloatValue(value);
	}

	internal NumericPrimitive(double value)
	{
		// Narrowing to float can lose precision.
		FloatValue((float)value);
	}

	public static string FormatFloat(float value)
	{
		int num = 8;
		// The format string comes from PdfNamedAction.b with key 8, and invariant culture keeps
		// the decimal separator a period.
		return value.ToString(PdfNamedAction.b("\0\0á²²\u1c70\u1c77ᲹᲷᲹᲹ Ჯჯっっ\udfedﭯ\u1ab5ᯱ⭳ᯱ\u1ab5ᯱᯱ", num), CultureInfo.InvariantCulture);
	}

	public static float Minimum(float first, float second, float third)
	{
		float num = Math.Min(first, second);
		return Math.Min(third, num);
	}

	public static float Maximum(float first, float second, float third)
	{
		float num = Math.Max(first, second);
		return Math.Max(third, num);
	}

	void IStatusHolder.Accept(PdfWriter writer)
	{
		Attach(writer);
	}

	public void Attach(IPdfStream stream)
	{
		// A value set through FloatValue(3f) goes through FormatFloat here, not through the
		// integer branch.
		if (IsInteger())
		{
			stream.WriteString(this.IntValue().ToString(CultureInfo.InvariantCulture));
			return;
		}
		stream.WriteString(FormatFloat(Priority()));
	}
}
