/*
 * Static helpers for DateTime values. One builds a date and falls back to DateTime.MinValue when
 * the parts are invalid. Two convert between a DateTime and a tick count offset by EpochTicks. The
 * rest read the local time or convert to it.
 */
using System;

internal class UnixTimeConverter
{
	private const bool Disabled = false;

	private const long EpochTicks = 504911232000000000L;

	private static readonly DateTime referenceDate;

	private UnixTimeConverter()
	{
	}

	public static void Initialize()
	{
	}

	/// <summary>
	/// Any exception from the constructor, such as one for an out-of-range month, is swallowed, and
	/// DateTime.MinValue is returned instead.
	/// </summary>
	public static DateTime CreateDateOrMin(int year, int month, int day, int hour, int minute, int second, int millisecond)
	{
		try
		{
			return new DateTime(year, month, day, hour, minute, second, millisecond);
		}
		catch (Exception)
		{
		}
		return DateTime.MinValue;
	}

	public static DateTime FromUnixTime(long value, string paramName)
	{
		if (value < 0L)
		{
			throw new ArgumentOutOfRangeException(paramName);
		}
		// The value is counted in ticks, not seconds, and added to EpochTicks. Negative input is
		// rejected, with paramName naming the argument in the exception.
		long num = value + 504911232000000000L;
		return new DateTime(num, DateTimeKind.Utc);
	}

	public static long ToUnixTime(DateTime value, string paramName)
	{
		// This reverses FromUnixTime: subtracting EpochTicks gives the tick count, and any date
		// earlier than that offset throws.
		long num = value.Ticks - 504911232000000000L;
		if (num < 0L)
		{
			throw new ArgumentOutOfRangeException(paramName);
		}
		return num;
	}

	public static DateTime GetLocalNow()
	{
		return DateTime.Now;
	}

	public static DateTime ConvertToLocal(DateTime value)
	{
		return value.ToLocalTime();
	}

	static UnixTimeConverter()
	{
		UnixTimeConverter.referenceDate = new DateTime(2006, 1, 5, 19, 9, 1);
	}
}
