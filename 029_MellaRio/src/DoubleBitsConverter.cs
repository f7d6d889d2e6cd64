using System;

/// <summary>
/// encapsulates the Floating-point binary conversions. 
/// </summary>
/// <remarks>
/// Converting a floating-point number to an integer that represents the binary 
/// representation.
/// </remarks>
internal class DoubleBitsConverter
{
	/// <summary>
	/// The bits are kept exactly as they are, so NaN payloads and negative zero survive a round
	/// trip.
	/// </summary>
	public static long DoubleToBits(double value)
	{return BitConverter.DoubleToInt64Bits(value);
	}

	public static double BitsToDouble(long hexadecimal)
	{return BitConverter.Int64BitsToDouble(hexadecimal);			
	}
}
