/*
 * Packs a double into four bytes and unpacks it again, using the two lowest bits of the first
 * little-endian byte as flags: bit 1 marks a 30-bit signed integer stored above the flags,
 * otherwise the bytes are the upper half of a double whose low 34 bits are zero, and bit 0 means
 * the result is divided by 100. WriteDouble, WriteEncoded and EncodeDouble try the forms in the
 * same order (plain double half, integer, hundredfold double half, hundredfold integer), while
 * CanEncode and CanEncodeAt only report whether one fits. DecodeDouble and DecodeInt reverse any
 * of them.
 */
using System;
using System.Text;

internal class NumericCodec
{
	/// <summary>
	/// True when the value fits the 30-bit signed integer field, whose limit is 2^29 - 1 =
	/// 536870911.
	/// </summary>
	internal static bool IsInRange(int value)
	{
		return value >= -536870911 && value <= 536870911;
	}
	/// <summary>
	/// Reads eight bytes at offset as a little-endian double and reports whether it can be packed;
	/// when the low 34 bits are already zero the outer test fails and the method returns true at
	/// once.
	/// </summary>
	internal static bool CanEncodeAt(byte[] data, int offset)
	{
		if ((data[offset + 4] & 3) != 0 || data[offset] != 0 || data[offset + 1] != 0 || data[offset + 2] != 0 || data[offset + 3] != 0)
		{
			double scaled;
			double value = BitConverter.ToDouble(data, offset);
			// Values beyond one hundredth of double.MaxValue are rejected so the multiplication by
			// 100 below stays finite.
			if (value > 1.7976931348623156E+306 || value < -1.7976931348623156E+306)
			{
				return false;
			}
			scaled = value * 100.0;
			byte[] bytes;
			bytes = BitConverter.GetBytes(scaled);
			if ((bytes[4] & 3) == 0 && bytes[3] == 0 && bytes[2] == 0 && bytes[1] == 0 && bytes[0] == 0)
			{
				return true;
			}
			// The tolerance is double.Epsilon, so the difference must be exactly zero: the
			// hundredfold value has to be a whole number below 536870911 in magnitude.
			if (System.Math.Abs(scaled - (int)scaled) < 4.94065645841247E-324 && System.Math.Abs((int)scaled) < 536870911)
			{
				return true;
			}
			return false;
		}
		return true;
	}
	/// <summary>
	/// Tests the same four forms as EncodeDouble and returns true for the first that fits; any
	/// exception thrown along the way counts as not encodable.
	/// </summary>
	internal static bool CanEncode(double value)
	{
		try
		{
			byte[] bytes;
			bytes = BitConverter.GetBytes((double)value);
			if ((bytes[4] & 3) == 0 && bytes[3] == 0 && bytes[2] == 0 && bytes[1] == 0 && bytes[0] == 0)
			{
				return true;
			}
			if (value > 1.7976931348623156E+306 || value < -1.7976931348623156E+306)
			{
				return false;
			}
			double scaled;
			scaled = value * 100.0;
			bytes = BitConverter.GetBytes(scaled);
			if ((bytes[4] & 3) == 0 && bytes[3] == 0 && bytes[2] == 0 && bytes[1] == 0 && bytes[0] == 0)
			{
				return true;
			}
			if (System.Math.Abs(value - (int)value) < 4.94065645841247E-324 && System.Math.Abs((int)value) < 536870911)
			{
				return true;
			}
			if (System.Math.Abs(scaled - (int)scaled) < 4.94065645841247E-324 && System.Math.Abs((int)scaled) < 536870911)
			{
				return true;
			}
		}
		catch (System.Exception)
		{
			return false;
		}
		return false;
	}
	/// <summary>
	/// With bit 1 clear, the four bytes become the upper half of a double with the flag bits
	/// cleared and a zero lower half; with bit 1 set, the int is shifted right arithmetically,
	/// keeping its sign. Example: flags 3 with a stored integer of 12345 decode to 12345 / 100 =
	/// 123.45.
	/// </summary>
	internal static double DecodeDouble(byte[] data, int offset)
	{
		double num;
		if ((data[offset] & 2) == 0)
		{
			byte[] array = new byte[8];
			Array.Copy(data, offset, array, 4, 4);
			array[4] &= 252;
			num = BitConverter.ToDouble(array, 0);
		}
		else
		{
			num = (BitConverter.ToInt32(data, offset) >> 2);
		}
		if ((data[offset] & 1) != 0)
		{
			num /= 100.0;
		}
		return num;
	}
	internal static double DecodeInt(int encoded)
	{
		double num;
		if ((encoded & 2) == 0)
		{
			// Subtracting the low two bits clears the flags before the int becomes the upper half
			// of the double.
			int value = encoded - (encoded & 3);
			byte[] array = new byte[8];
			Array.Copy(BitConverter.GetBytes(value), 0, array, 4, 4);
			num = BitConverter.ToDouble(array, 0);
		}
		else
		{
			// Example: encoded 493827158 has bit 1 set, so 493827158 >> 2 gives 123456789.
			num = (encoded >> 2);
		}
		if ((encoded & 1) != 0)
		{
			num /= 100.0;
		}
		return num;
	}
	/// <summary>
	/// Writes the packed form of value into four bytes at offset, returning after the first form
	/// that fits; when none fits the buffer is left unchanged.
	/// </summary>
	internal static void WriteDouble(double value, byte[] buffer, int offset)
	{
		byte[] array;
		array = BitConverter.GetBytes((double)value);
		// 1.5 is 0x3FF8000000000000, whose low 34 bits are zero, so its upper bytes 00 00 F8 3F
		// are written as they are, with flags 0.
		if ((array[4] & 3) == 0 && array[0] == 0 && array[1] == 0 && array[2] == 0 && array[3] == 0)
		{
			buffer[offset] = array[4];
			buffer[offset + 1] = array[5];
			buffer[offset + 2] = array[6];
			buffer[offset + 3] = array[7];
			return;
		}
		// A whole number such as 123456789 has mantissa bits below the upper half, so it lands
		// here and is stored as 123456789 << 2 plus flag 2, giving 493827158.
		if (System.Math.Abs(value - (int)value) < 4.94065645841247E-324 && System.Math.Abs((int)value) < 536870911)
		{
			int intValue = (int)value << 2;
			array = BitConverter.GetBytes(intValue);
			// Adding the flag cannot carry, because the shift left by 2 has cleared the two low
			// bits.
			buffer[offset] = (byte)(array[0] + 2);
			buffer[offset + 1] = array[1];
			buffer[offset + 2] = array[2];
			buffer[offset + 3] = array[3];
			return;
		}
		if (value > 1.7976931348623156E+306 || value < -1.7976931348623156E+306)
		{
			return;
		}
		double scaled = value * 100.0;
		array = BitConverter.GetBytes(scaled);
		if ((array[4] & 3) == 0 && array[0] == 0 && array[1] == 0 && array[2] == 0 && array[3] == 0)
		{
			// The test above left the low two bits zero, so adding 1 only sets the divide-by-100
			// flag.
			buffer[offset] = (byte)(array[4] + 1);
			buffer[offset + 1] = array[5];
			buffer[offset + 2] = array[6];
			buffer[offset + 3] = array[7];
			return;
		}
		if (System.Math.Abs(scaled - (int)scaled) < 4.94065645841247E-324 && System.Math.Abs((int)scaled) < 536870911)
		{
			int scaledInt = (int)scaled << 2;
			array = BitConverter.GetBytes(scaledInt);
			buffer[offset] = (byte)(array[0] + 3);
			buffer[offset + 1] = array[1];
			buffer[offset + 2] = array[2];
			buffer[offset + 3] = array[3];
		}
	}
	/// <summary>
	/// Packs either a little-endian int (isDouble false) or a double read from source into four
	/// bytes at targetOffset, using the same forms and order as WriteDouble; nothing is written
	/// when no form fits.
	/// </summary>
	internal static void WriteEncoded(bool isDouble, byte[] source, int sourceOffset, byte[] target, int targetOffset)
	{
		byte[] bytes;
		if (!isDouble)
		{
			// The shift keeps only the low 30 bits of the int, so only values passing IsInRange
			// decode back to themselves.
			int num = System.BitConverter.ToInt32(source, sourceOffset);
			bytes = System.BitConverter.GetBytes(num << 2);
			target[targetOffset] = (byte)(bytes[0] + 2);
			target[targetOffset + 1] = bytes[1];
			target[targetOffset + 2] = bytes[2];
			target[targetOffset + 3] = bytes[3];
			return;
		}
		// The raw source bytes are tested first, so a double whose low 34 bits are zero is copied
		// without being converted.
		if ((source[sourceOffset + 4] & 3) == 0 && source[sourceOffset] == 0 && source[sourceOffset + 1] == 0 && source[sourceOffset + 2] == 0 && source[sourceOffset + 3] == 0)
		{
			target[targetOffset] = source[sourceOffset + 4];
			target[targetOffset + 1] = source[sourceOffset + 5];
			target[targetOffset + 2] = source[sourceOffset + 6];
			target[targetOffset + 3] = source[sourceOffset + 7];
			return;
		}
		double value = System.BitConverter.ToDouble(source, sourceOffset);
		if (System.Math.Abs(value - (int)value) < 4.94065645841247E-324 && System.Math.Abs((int)value) < 536870911)
		{
			int intValue = (int)value << 2;
			bytes = System.BitConverter.GetBytes(intValue);
			target[targetOffset] = (byte)(bytes[0] + 2);
			target[targetOffset + 1] = bytes[1];
			target[targetOffset + 2] = bytes[2];
			target[targetOffset + 3] = bytes[3];
			return;
		}
		if (value > 1.7976931348623156E+306 || value < -1.7976931348623156E+306)
		{
			return;
		}
		double scaled = value * 100.0;
		bytes = System.BitConverter.GetBytes(scaled);
		if ((bytes[4] & 3) == 0 && bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0)
		{
			target[targetOffset] = (byte)(bytes[4] + 1);
			target[targetOffset + 1] = bytes[5];
			target[targetOffset + 2] = bytes[6];
			target[targetOffset + 3] = bytes[7];
			return;
		}
		if (System.Math.Abs(scaled - (int)scaled) < 4.94065645841247E-324 && System.Math.Abs((int)scaled) < 536870911)
		{
			bytes = System.BitConverter.GetBytes((int)scaled << 2);
			target[targetOffset] = (byte)(bytes[0] + 3);
			target[targetOffset + 1] = bytes[1];
			target[targetOffset + 2] = bytes[2];
			target[targetOffset + 3] = bytes[3];
		}
	}
	/// <summary>
	/// Returns a new four-byte packed form, or null when no form fits, which includes any value
	/// past the bound checked before scaling that did not already fit unscaled.
	/// </summary>
	internal static byte[] EncodeDouble(double value)
	{
		byte[] bytes = BitConverter.GetBytes((double)value);
		byte[] result = new byte[4];
		if ((bytes[4] & 3) == 0 && bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0)
		{
			result[0] = bytes[4];
			result[1] = bytes[5];
			result[2] = bytes[6];
			result[3] = bytes[7];
			return result;
		}
		if (System.Math.Abs(value - (int)value) < 4.94065645841247E-324 && System.Math.Abs((int)value) < 536870911)
		{
			int intValue = (int)value << 2;
			// The array allocated above is replaced by the four bytes of the shifted int.
			result = BitConverter.GetBytes(intValue);
			result[0] = (byte)(result[0] + 2);
			return result;
		}
		if (value > 1.7976931348623156E+306)
		{
			return null;
		}
		if (value < -1.7976931348623156E+306)
		{
			return null;
		}
		double scaled = value * 100.0;
		bytes = BitConverter.GetBytes(scaled);
		if ((bytes[4] & 3) == 0 && bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0)
		{
			result[0] = (byte)(bytes[4] + 1);
			result[1] = bytes[5];
			result[2] = bytes[6];
			result[3] = bytes[7];
			return result;
		}
		if (System.Math.Abs(scaled - (int)scaled) < 4.94065645841247E-324 && System.Math.Abs((int)scaled) < 536870911)
		{
			result = BitConverter.GetBytes((int)scaled << 2);
			result[0] = (byte)(result[0] + 3);
			return result;
		}
		return null;
	}
}
