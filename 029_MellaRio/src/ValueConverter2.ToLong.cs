internal partial class ValueConverter2
{
	/// <summary>
	/// Unboxes a long, int or short; any other boxed type, or null, makes the final short unbox
	/// throw.
	/// </summary>
	internal static long ToLong(object value)
	{
		if (value is long)
		{
			return (long)value;
		}
		if (value is int)
		{
			return (int)value;
		}
		return (short)value;
	}

	/// <summary>
	/// Unboxing needs the exact type, so a boxed int or float throws instead of converting.
	/// </summary>
	internal static double ToDouble(object value)
	{
		return (double)value;
	}

	internal static int ToInt(object value)
	{
		return (int)value;
	}

	internal static short ToShort(object value)
	{
		return (short)value;
	}

	internal static bool ToBool(object value)
	{
		return (bool)value;
	}

	internal static bool ToBool(string value)
	{
		return bool.Parse(value);
	}

	/// <summary>
	/// The cast truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
	/// </summary>
	internal static int ToInt(double value)
	{
		return (int)value;
	}

	internal static int ToInt(byte value)
	{
		return value;
	}

	internal static int ToInt(sbyte value)
	{
		return value;
	}

	internal static int ToInt(short value)
	{
		return value;
	}

	internal static int ToInt(ushort value)
	{
		return value;
	}

	/// <summary>
	/// In an unchecked context this keeps the low 32 bits, so 4294967295 becomes -1.
	/// </summary>
	internal static int ToInt(uint value)
	{
		return (int)value;
	}

	internal static int ToInt(ulong value)
	{
		return (int)value;
	}

	internal static int ToInt(long value)
	{
		return (int)value;
	}

	internal static double ToDouble(decimal value)
	{
		return (double)value;
	}

	internal static short ToShort(int value)
	{
		return (short)value;
	}

	internal static string ToText(int value)
	{
		return value.ToString();
	}

	/// <summary>
	/// ToString uses the current culture, so the decimal separator can vary.
	/// </summary>
	internal static string ToText(float value)
	{
		return value.ToString();
	}

	internal static string ToText(double value)
	{
		return value.ToString();
	}
}
