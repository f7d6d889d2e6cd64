/*
 * Holds one boxed value and converts it on request into a scalar number, a typed array, a string
 * or a byte array. The scalar accessors go through Convert. The array accessors check the runtime
 * array type and do one of three things: return the stored array itself, reinterpret raw bytes
 * with Buffer.BlockCopy or BitConverter, or cast each element. Null, unsupported types and byte
 * arrays whose length does not fit the target element size give null rather than an exception.
 * Because this is a struct, SetValue changes only the copy it is called on.
 */
using System;

internal struct DataValue
{
	private object data;

	internal DataValue(object value)
	{
		data = value;
	}

	/// <summary>
	/// Wraps each argument in its own DataValue. An argument that is already a DataValue has its
	/// inner value copied out, so the result never holds a boxed DataValue inside another. A null
	/// element becomes a DataValue holding null, but a null array itself fails at values.Length.
	/// </summary>
	internal static DataValue[] WrapAll(params object[] values)
	{
		DataValue[] result = new DataValue[values.Length];
		for (int index = 0; index < result.Length; index++)
		{
			if (values[index] is DataValue)
			{
				result[index] = new DataValue(((DataValue)values[index]).Value());
			}
			else
			{
				result[index] = new DataValue(values[index]);
			}
		}
		return result;
	}

	internal void SetValue(object value)
	{
		data = value;
	}

	public object Value()
	{
		return data;
	}

	/// <summary>
	/// The scalar accessors pass the stored object to Convert, which parses strings, converts
	/// between numeric types and gives zero for null. Out-of-range values throw OverflowException,
	/// for example 300 through AsByte.
	/// </summary>
	public byte AsByte()
	{
		return Convert.ToByte(data);
	}

	public short AsInt16()
	{
		return Convert.ToInt16(data);
	}

	public ushort AsUInt16()
	{
		return Convert.ToUInt16(data);
	}

	public int AsInt32()
	{
		return Convert.ToInt32(data);
	}

	public uint AsUInt32()
	{
		return Convert.ToUInt32(data);
	}

	public float AsSingle()
	{
		return Convert.ToSingle(data);
	}

	public double AsDouble()
	{
		return Convert.ToDouble(data);
	}

	public override string ToString()
	{
		// Byte arrays are formatted by HexHelper.hex. Everything else goes through
		// Convert.ToString, which gives an empty string for null.
		if (data is byte[])
		{
			return HexHelper.hex.GetString(data as byte[]);
		}
		return Convert.ToString(data);
	}

	/// <summary>
	/// Copies array memory byte for byte, so the output is the machine byte order of each element.
	/// On a little-endian machine the int array {1} becomes {1, 0, 0, 0}. A stored byte array is
	/// returned as the same instance, so changes made by the caller show up in this value.
	/// </summary>
	public byte[] ToByteArray()
	{
		if (data == null)
		{
			return null;
		}
		Type type = data.GetType();
		if (type.IsArray)
		{
			if (data is int[])
			{
				int[] source = data as int[];
				byte[] result = new byte[source.Length * 4];
				// Buffer.BlockCopy counts in bytes, so the byte count is the element count times
				// the element size, here 4.
				Buffer.BlockCopy(source, 0, result, 0, result.Length);
				return result;
			}
			if (data is byte[])
			{
				return data as byte[];
			}
			if (data is double[])
			{
				double[] source = data as double[];
				byte[] result = new byte[source.Length * 8];
				Buffer.BlockCopy(source, 0, result, 0, result.Length);
				return result;
			}
			if (data is uint[])
			{
				uint[] source = data as uint[];
				byte[] result = new byte[source.Length * 4];
				Buffer.BlockCopy(source, 0, result, 0, result.Length);
				return result;
			}
			if (data is short[])
			{
				short[] source = data as short[];
				byte[] result = new byte[source.Length * 2];
				Buffer.BlockCopy(source, 0, result, 0, result.Length);
				return result;
			}
			if (data is ushort[])
			{
				ushort[] source = data as ushort[];
				byte[] result = new byte[source.Length * 2];
				Buffer.BlockCopy(source, 0, result, 0, result.Length);
				return result;
			}
			if (data is float[])
			{
				float[] source = data as float[];
				byte[] result = new byte[source.Length * 4];
				Buffer.BlockCopy(source, 0, result, 0, result.Length);
				return result;
			}
			// Array types not listed here, such as long[], give null.
			return null;
		}
		// Only this method and ToByteArrayElementwise accept a string, which they hand to
		// HexHelper.hex.GetBytes. The typed-array methods return null for strings.
		if (data is string)
		{
			return HexHelper.hex.GetBytes(data as string);
		}
		return null;
	}

	/// <summary>
	/// Unlike ToByteArray, each element gives exactly one byte, cast down to its low 8 bits. So
	/// 0x1234 becomes 0x34, and a short of -1 becomes 255. Float and double arrays are not handled
	/// and give null.
	/// </summary>
	public byte[] ToByteArrayElementwise()
	{
		if (data == null)
		{
			return null;
		}
		Type type = data.GetType();
		if (type.IsArray)
		{
			if (data is byte[])
			{
				return data as byte[];
			}
			if (data is short[])
			{
				short[] source = data as short[];
				byte[] result = new byte[source.Length];
				for (int i = 0; i < source.Length; i++)
				{
					result[i] = (byte)source[i];
				}
				return result;
			}
			if (data is ushort[])
			{
				ushort[] source = data as ushort[];
				byte[] result = new byte[source.Length];
				for (int i = 0; i < source.Length; i++)
				{
					result[i] = (byte)source[i];
				}
				return result;
			}
			if (data is int[])
			{
				int[] source = data as int[];
				byte[] result = new byte[source.Length];
				for (int i = 0; i < source.Length; i++)
				{
					result[i] = (byte)source[i];
				}
				return result;
			}
			if (data is uint[])
			{
				uint[] source = data as uint[];
				byte[] result = new byte[source.Length];
				for (int i = 0; i < source.Length; i++)
				{
					result[i] = (byte)source[i];
				}
				return result;
			}
			return null;
		}
		if (data is string)
		{
			return HexHelper.hex.GetBytes(data as string);
		}
		return null;
	}

	/// <summary>
	/// A byte array is read as consecutive 2-byte values in machine order. On a little-endian
	/// machine {0x01, 0x02} becomes 513. Other integer arrays are cast one element at a time.
	/// </summary>
	public short[] ToInt16Array()
	{
		if (data == null)
		{
			return null;
		}
		Type type = data.GetType();
		if (type.IsArray)
		{
			if (data is short[])
			{
				return data as short[];
			}
			if (data is byte[])
			{
				byte[] bytes = data as byte[];
				// An odd byte count cannot form whole 16-bit values, so the whole conversion gives
				// null instead of dropping the last byte.
				if (bytes.Length % 2 == 0)
				{
					short[] result = new short[bytes.Length / 2];
					for (int i = 0; i < result.Length; i++)
					{
						short item = BitConverter.ToInt16(bytes, i * 2);
						result[i] = item;
					}
					return result;
				}
				return null;
			}
			if (data is ushort[])
			{
				ushort[] source = data as ushort[];
				short[] result = new short[source.Length];
				for (int i = 0; i < source.Length; i++)
				{
					result[i] = (short)source[i];
				}
				return result;
			}
			if (data is int[])
			{
				int[] source = data as int[];
				short[] result = new short[source.Length];
				for (int i = 0; i < source.Length; i++)
				{
					// In an unchecked context the explicit cast keeps the low 16 bits, so 70000
					// becomes 4464.
					result[i] = (short)source[i];
				}
				return result;
			}
			if (data is uint[])
			{
				uint[] source = data as uint[];
				short[] result = new short[source.Length];
				for (int i = 0; i < source.Length; i++)
				{
					result[i] = (short)source[i];
				}
				return result;
			}
		}
		return null;
	}

	public ushort[] ToUInt16Array()
	{
		if (data == null)
		{
			return null;
		}
		Type type = data.GetType();
		if (type.IsArray)
		{
			if (data is ushort[])
			{
				return data as ushort[];
			}
			if (data is byte[])
			{
				byte[] bytes = data as byte[];
				if (bytes.Length % 2 == 0)
				{
					ushort[] result = new ushort[bytes.Length / 2];
					for (int i = 0; i < result.Length; i++)
					{
						ushort item = BitConverter.ToUInt16(bytes, i * 2);
						result[i] = item;
					}
					return result;
				}
				return null;
			}
			if (data is short[])
			{
				short[] source = data as short[];
				ushort[] result = new ushort[source.Length];
				for (int i = 0; i < source.Length; i++)
				{
					// Negative values wrap when cast, so -1 becomes 65535.
					result[i] = (ushort)source[i];
				}
				return result;
			}
			if (data is int[])
			{
				int[] source = data as int[];
				ushort[] result = new ushort[source.Length];
				for (int i = 0; i < source.Length; i++)
				{
					result[i] = (ushort)source[i];
				}
				return result;
			}
			if (data is uint[])
			{
				uint[] source = data as uint[];
				ushort[] result = new ushort[source.Length];
				for (int i = 0; i < source.Length; i++)
				{
					result[i] = (ushort)source[i];
				}
				return result;
			}
		}
		return null;
	}

	public int[] ToInt32Array()
	{
		if (data == null)
		{
			return null;
		}
		Type type = data.GetType();
		if (type.IsArray)
		{
			if (data is int[])
			{
				return data as int[];
			}
			if (data is byte[])
			{
				byte[] bytes = data as byte[];
				if (bytes.Length % 4 == 0)
				{
					int[] result = new int[bytes.Length / 4];
					for (int i = 0; i < result.Length; i++)
					{
						int item = BitConverter.ToInt32(bytes, i * 4);
						result[i] = item;
					}
					return result;
				}
				return null;
			}
			// Widening from short and ushort keeps every value exactly. Only the uint branch below
			// can change a value.
			if (data is short[])
			{
				short[] source = data as short[];
				int[] result = new int[source.Length];
				for (int i = 0; i < source.Length; i++)
				{
					result[i] = source[i];
				}
				return result;
			}
			if (data is ushort[])
			{
				ushort[] source = data as ushort[];
				int[] result = new int[source.Length];
				for (int i = 0; i < source.Length; i++)
				{
					result[i] = source[i];
				}
				return result;
			}
			if (data is uint[])
			{
				uint[] source = data as uint[];
				int[] result = new int[source.Length];
				for (int i = 0; i < source.Length; i++)
				{
					// Values above int.MaxValue wrap to negative, so 4294967295 becomes -1.
					result[i] = (int)source[i];
				}
				return result;
			}
		}
		return null;
	}

	public uint[] ToUInt32Array()
	{
		if (data == null)
		{
			return null;
		}
		Type type = data.GetType();
		if (type.IsArray)
		{
			if (data is uint[])
			{
				return data as uint[];
			}
			if (data is byte[])
			{
				byte[] bytes = data as byte[];
				if (bytes.Length % 4 == 0)
				{
					uint[] result = new uint[bytes.Length / 4];
					for (int i = 0; i < result.Length; i++)
					{
						uint item = BitConverter.ToUInt32(bytes, i * 4);
						result[i] = item;
					}
					return result;
				}
				return null;
			}
			if (data is short[])
			{
				short[] source = data as short[];
				uint[] result = new uint[source.Length];
				for (int i = 0; i < source.Length; i++)
				{
					// A short is sign-extended before the cast, so -1 becomes 4294967295 rather
					// than 65535.
					result[i] = (uint)source[i];
				}
				return result;
			}
			if (data is ushort[])
			{
				ushort[] source = data as ushort[];
				uint[] result = new uint[source.Length];
				for (int i = 0; i < source.Length; i++)
				{
					result[i] = source[i];
				}
				return result;
			}
			if (data is int[])
			{
				int[] source = data as int[];
				uint[] result = new uint[source.Length];
				for (int i = 0; i < source.Length; i++)
				{
					result[i] = (uint)source[i];
				}
				return result;
			}
		}
		return null;
	}

	/// <summary>
	/// Only byte, float and double arrays are accepted. Integer arrays give null here instead of
	/// being converted.
	/// </summary>
	public float[] ToSingleArray()
	{
		if (data == null)
		{
			return null;
		}
		Type type = data.GetType();
		if (type.IsArray)
		{
			if (data is byte[])
			{
				byte[] bytes = data as byte[];
				// The length must be a multiple of 4. Offset then moves 4 bytes per value, so 8
				// bytes give two floats.
				if (bytes.Length % 4 == 0)
				{
					int offset = 0;
					int count = bytes.Length / 4;
					float[] result = new float[count];
					for (int i = 0; i < count; i++)
					{
						float item = BitConverter.ToSingle(bytes, offset);
						result[i] = item;
						offset += 4;
					}
					return result;
				}
				return null;
			}
			if (data is double[])
			{
				double[] source = data as double[];
				float[] result = new float[source.Length];
				for (int i = 0; i < source.Length; i++)
				{
					// Narrowing to float loses precision. Doubles beyond the float range become
					// infinity.
					result[i] = (float)source[i];
				}
				return result;
			}
			if (data is float[])
			{
				return data as float[];
			}
		}
		return null;
	}

	public double[] ToDoubleArray()
	{
		if (data == null)
		{
			return null;
		}
		Type type = data.GetType();
		if (type.IsArray)
		{
			if (data is byte[])
			{
				byte[] bytes = data as byte[];
				// Needs whole 8-byte groups. A 12-byte array gives null even though it holds one
				// full double.
				if (bytes.Length % 8 == 0)
				{
					int offset = 0;
					int count = bytes.Length / 8;
					double[] result = new double[count];
					for (int i = 0; i < count; i++)
					{
						double item = BitConverter.ToDouble(bytes, offset);
						result[i] = item;
						offset += 8;
					}
					return result;
				}
				return null;
			}
			if (data is float[])
			{
				float[] source = data as float[];
				double[] result = new double[source.Length];
				for (int i = 0; i < source.Length; i++)
				{
					// Widening from float to double is exact, so each element keeps its value.
					result[i] = source[i];
				}
				return result;
			}
			if (data is double[])
			{
				return data as double[];
			}
		}
		return null;
	}
}
