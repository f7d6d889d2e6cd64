internal partial class ValueConverter
{
	internal static long ToInt64(object value)
	{
		// Unboxing needs the exact boxed type, so only long, int and short are accepted; a boxed
		// byte or double throws InvalidCastException.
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

	internal static double ToDouble(object value)
	{
		// The same rule applies here: a boxed int throws instead of widening to double.
		return (double)value;
	}

	internal static int ToInt32(object value)
	{
		return (int)value;
	}

	internal static short ToInt16(object value)
	{
		return (short)value;
	}

	internal static bool ToBoolean(object value)
	{
		return (bool)value;
	}

	internal static bool ParseBoolean(string value)
	{
		return bool.Parse(value);
	}

	internal static int ToInt32(double value)
	{
		// Truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
		return (int)value;
	}

	internal static int ToInt32(byte value)
	{
		return value;
	}

	internal static int ToInt32(sbyte value)
	{
		return value;
	}

	internal static int ToInt32(short value)
	{
		return value;
	}

	internal static int ToInt32(ushort value)
	{
		return value;
	}

	internal static int ToInt32(uint value)
	{
		// In the default unchecked context this keeps the low 32 bits, so 4294967295 becomes -1.
		return (int)value;
	}

	internal static int ToInt32(ulong value)
	{
		return (int)value;
	}

	internal static int ToInt32(long value)
	{
		return (int)value;
	}

	internal static double ToDouble(decimal value)
	{
		return (double)value;
	}

	internal static short ToInt16(int value)
	{
		// Narrows the same way, so 40000 becomes -25536.
		return (short)value;
	}

	internal static string FormatInt32(int value)
	{
		return value.ToString();
	}

	internal static string FormatSingle(float value)
	{
		return value.ToString();
	}

	/// <summary>
	/// Formats with the current culture, so the decimal separator varies by locale.
	/// </summary>
	internal static string FormatDouble(double value)
	{
		return value.ToString();
	}
}
