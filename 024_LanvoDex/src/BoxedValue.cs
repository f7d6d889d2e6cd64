/*
 * Holds one untyped value and converts it on request to scalars, strings and typed arrays. The
 * scalar getters pass the value to Convert. The array getters check the runtime array type and
 * then do one of three things: return the stored array itself, convert it element by element, or
 * read a byte[] as packed elements with BitConverter. Each array getter returns null for a null
 * value, an unhandled type or an unusable byte length, so callers must check the result. WrapEach
 * wraps loose arguments in bulk, and strings pass through StringEncoding.Default in both
 * directions.
 */
using System;

/// <summary>
/// As a struct, assigning it copies the wrapper, so SetValue on one copy leaves the other copies
/// unchanged, but a stored array is still shared by reference between them.
/// </summary>
internal struct BoxedValue
{
	private object value;

	internal BoxedValue(object value)
	{
		this.value = value;
	}

	/// <summary>
	/// Elements that are already BoxedValue are kept as they are rather than wrapped a second time.
	/// For example, (5, existing) yields one new wrapper holding 5 and the existing wrapper itself.
	/// Passing a null array throws when Length is read.
	/// </summary>
	internal static BoxedValue[] WrapEach(params object[] values)
	{
		BoxedValue[] array = new BoxedValue[values.Length];
		for (int i = 0; i < values.Length; i++)
		{
			if (values[i] is BoxedValue)
			{
				array[i] = (BoxedValue)values[i];
			}
			else
			{
				array[i] = new BoxedValue(values[i]);
			}
		}
		return array;
	}

	/// <summary>
	/// Changes only the instance it is called on, which is a slot in place when called as
	/// array[i].SetValue.
	/// </summary>
	internal void SetValue(object newValue)
	{
		value = newValue;
	}

	public object Value()
	{
		return value;
	}

	/// <summary>
	/// Convert checks the range, so a value of 300 throws OverflowException here instead of
	/// wrapping, and a null value gives 0.
	/// </summary>
	public byte ToByte()
	{
		return Convert.ToByte(value);
	}

	public short ToInt16()
	{
		return Convert.ToInt16(value);
	}

	public ushort ToUInt16()
	{
		return Convert.ToUInt16(value);
	}

	public int ToInt32()
	{
		return Convert.ToInt32(value);
	}

	public uint ToUInt32()
	{
		return Convert.ToUInt32(value);
	}

	public float ToSingle()
	{
		return Convert.ToSingle(value);
	}

	public double ToDouble()
	{
		return Convert.ToDouble(value);
	}

	/// <summary>
	/// A byte[] is decoded as text; anything else goes through Convert.ToString, which gives an
	/// empty string for null.
	/// </summary>
	public override string ToString()
	{
		if (value is byte[])
		{
			return StringEncoding.Default.GetString(value as byte[]);
		}
		return Convert.ToString(value);
	}

	/// <summary>
	/// Copies the raw memory of numeric arrays: Buffer.BlockCopy writes bytes in the machine's byte
	/// order, so a two-element int[] becomes 8 bytes.
	/// </summary>
	public byte[] ToByteArray()
	{
		if (value == null)
		{
			return null;
		}
		Type type = value.GetType();
		if (type.IsArray)
		{
			if (value is int[])
			{
				int[] array = value as int[];
				byte[] array2 = new byte[array.Length * 4];
				Buffer.BlockCopy(array, 0, array2, 0, array2.Length);
				return array2;
			}
			if (value is uint[])
			{
				uint[] array3 = value as uint[];
				byte[] array4 = new byte[array3.Length * 4];
				Buffer.BlockCopy(array3, 0, array4, 0, array4.Length);
				return array4;
			}
			if (value is short[])
			{
				short[] array5 = value as short[];
				byte[] array6 = new byte[array5.Length * 2];
				Buffer.BlockCopy(array5, 0, array6, 0, array6.Length);
				return array6;
			}
			if (value is ushort[])
			{
				ushort[] array7 = value as ushort[];
				byte[] array8 = new byte[array7.Length * 2];
				Buffer.BlockCopy(array7, 0, array8, 0, array8.Length);
				return array8;
			}
			if (value is byte[])
			{
				// Returns the stored byte[] itself, not a copy, so writing into the result changes
				// the wrapped value.
				return value as byte[];
			}
			if (value is double[])
			{
				double[] array9 = value as double[];
				byte[] array10 = new byte[array9.Length * 8];
				Buffer.BlockCopy(array9, 0, array10, 0, array10.Length);
				return array10;
			}
			if (value is float[])
			{
				float[] array11 = value as float[];
				byte[] array12 = new byte[array11.Length * 4];
				Buffer.BlockCopy(array11, 0, array12, 0, array12.Length);
				return array12;
			}
		}
		else
		{
			if (value is string)
			{
				return StringEncoding.Default.GetBytes(value as string);
			}
		}
		// Non-string scalars and unhandled array types such as long[] end up here.
		return null;
	}

	/// <summary>
	/// Unlike ToByteArray, maps each element to exactly one byte with an explicit cast, which in
	/// the default unchecked context keeps only the low 8 bits: 300 becomes 44 and -1 becomes 255.
	/// Float and double arrays are not handled and return null.
	/// </summary>
	public byte[] ToByteArrayCast()
	{
		if (value == null)
		{
			return null;
		}
		Type type = value.GetType();
		if (type.IsArray)
		{
			if (value is int[])
			{
				int[] array = value as int[];
				byte[] array2 = new byte[array.Length];
				for (int i = 0; i < array.Length; i++)
				{
					array2[i] = (byte)array[i];
				}
				return array2;
			}
			if (value is uint[])
			{
				uint[] array3 = value as uint[];
				byte[] array4 = new byte[array3.Length];
				for (int i = 0; i < array3.Length; i++)
				{
					array4[i] = (byte)array3[i];
				}
				return array4;
			}
			if (value is short[])
			{
				short[] array5 = value as short[];
				byte[] array6 = new byte[array5.Length];
				for (int i = 0; i < array5.Length; i++)
				{
					array6[i] = (byte)array5[i];
				}
				return array6;
			}
			if (value is ushort[])
			{
				ushort[] array7 = value as ushort[];
				byte[] array8 = new byte[array7.Length];
				for (int i = 0; i < array7.Length; i++)
				{
					array8[i] = (byte)array7[i];
				}
				return array8;
			}
			if (value is byte[])
			{
				return value as byte[];
			}
		}
		else
		{
			if (value is string)
			{
				return StringEncoding.Default.GetBytes(value as string);
			}
		}
		return null;
	}

	/// <summary>
	/// Wider sources are cut to 16 bits by the cast: ushort 65535 becomes -1 and int 70000 becomes
	/// 4464.
	/// </summary>
	public short[] ToInt16Array()
	{
		if (value == null)
		{
			return null;
		}
		Type type = value.GetType();
		if (type.IsArray)
		{
			if (value is short[])
			{
				return value as short[];
			}
			if (value is ushort[])
			{
				ushort[] array = value as ushort[];
				short[] array2 = new short[array.Length];
				for (int i = 0; i < array.Length; i++)
				{
					array2[i] = (short)array[i];
				}
				return array2;
			}
			if (value is int[])
			{
				int[] array3 = value as int[];
				short[] array4 = new short[array3.Length];
				for (int i = 0; i < array3.Length; i++)
				{
					array4[i] = (short)array3[i];
				}
				return array4;
			}
			if (value is uint[])
			{
				uint[] array5 = value as uint[];
				short[] array6 = new short[array5.Length];
				for (int i = 0; i < array5.Length; i++)
				{
					array6[i] = (short)array5[i];
				}
				return array6;
			}
			if (value is byte[])
			{
				byte[] array7 = value as byte[];
				// Byte input must hold whole pairs: 6 bytes are read at offsets 0, 2 and 4 to give
				// three shorts, while 5 bytes fall through to null.
				if (array7.Length % 2 == 0)
				{
					int num = array7.Length / 2;
					short[] array8 = new short[num];
					int num2 = 0;
					int num3 = 0;
					while (num2 < num)
					{
						short num4 = BitConverter.ToInt16(array7, num3);
						array8[num2] = num4;
						num3 += 2;
						num2++;
					}
					return array8;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// A short is cast with its bits unchanged, so -1 becomes 65535; int and uint keep only their
	/// low 16 bits.
	/// </summary>
	public ushort[] ToUInt16Array()
	{
		if (value == null)
		{
			return null;
		}
		Type type = value.GetType();
		if (type.IsArray)
		{
			if (value is ushort[])
			{
				return value as ushort[];
			}
			if (value is int[])
			{
				int[] array3 = value as int[];
				ushort[] array4 = new ushort[array3.Length];
				for (int i = 0; i < array3.Length; i++)
				{
					array4[i] = (ushort)array3[i];
				}
				return array4;
			}
			if (value is uint[])
			{
				uint[] array5 = value as uint[];
				ushort[] array6 = new ushort[array5.Length];
				for (int i = 0; i < array5.Length; i++)
				{
					array6[i] = (ushort)array5[i];
				}
				return array6;
			}
			if (value is short[])
			{
				short[] array7 = value as short[];
				ushort[] array8 = new ushort[array7.Length];
				for (int i = 0; i < array7.Length; i++)
				{
					array8[i] = (ushort)array7[i];
				}
				return array8;
			}
			if (value is byte[])
			{
				byte[] array9 = value as byte[];
				// Uses the same even-length rule as ToInt16Array, reading each pair with
				// BitConverter in the machine's byte order.
				if (array9.Length % 2 == 0)
				{
					int num = array9.Length / 2;
					ushort[] array10 = new ushort[num];
					int num2 = 0;
					int num3 = 0;
					while (num2 < num)
					{
						ushort num4 = BitConverter.ToUInt16(array9, num3);
						array10[num2] = num4;
						num3 += 2;
						num2++;
					}
					return array10;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// ushort and short widen without loss, while uint is cast, so 4294967295 becomes -1.
	/// </summary>
	public int[] ToInt32Array()
	{
		if (value == null)
		{
			return null;
		}
		Type type = value.GetType();
		if (type.IsArray)
		{
			if (value is ushort[])
			{
				ushort[] array = value as ushort[];
				int[] array2 = new int[array.Length];
				for (int i = 0; i < array.Length; i++)
				{
					array2[i] = array[i];
				}
				return array2;
			}
			if (value is int[])
			{
				return value as int[];
			}
			if (value is uint[])
			{
				uint[] array3 = value as uint[];
				int[] array4 = new int[array3.Length];
				for (int i = 0; i < array3.Length; i++)
				{
					array4[i] = (int)array3[i];
				}
				return array4;
			}
			if (value is short[])
			{
				short[] array5 = value as short[];
				int[] array6 = new int[array5.Length];
				for (int i = 0; i < array5.Length; i++)
				{
					array6[i] = array5[i];
				}
				return array6;
			}
			if (value is byte[])
			{
				byte[] array7 = value as byte[];
				// Needs a multiple of 4 bytes: 8 bytes give two ints read at offsets 0 and 4, and
				// 10 bytes give null.
				if (array7.Length % 4 == 0)
				{
					int num = array7.Length / 4;
					int[] array8 = new int[num];
					int num2 = 0;
					int num3 = 0;
					while (num2 < num)
					{
						int num4 = BitConverter.ToInt32(array7, num3);
						array8[num2] = num4;
						num3 += 4;
						num2++;
					}
					return array8;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// The cast sign-extends short values, so -1 becomes 4294967295, while ushort widens unchanged.
	/// </summary>
	public uint[] ToUInt32Array()
	{
		if (value == null)
		{
			return null;
		}
		Type type = value.GetType();
		if (type.IsArray)
		{
			if (value is ushort[])
			{
				ushort[] array = value as ushort[];
				uint[] array2 = new uint[array.Length];
				for (int i = 0; i < array.Length; i++)
				{
					array2[i] = array[i];
				}
				return array2;
			}
			if (value is int[])
			{
				int[] array3 = value as int[];
				uint[] array4 = new uint[array3.Length];
				for (int i = 0; i < array3.Length; i++)
				{
					array4[i] = (uint)array3[i];
				}
				return array4;
			}
			if (value is uint[])
			{
				return value as uint[];
			}
			if (value is short[])
			{
				short[] array5 = value as short[];
				uint[] array6 = new uint[array5.Length];
				for (int i = 0; i < array5.Length; i++)
				{
					array6[i] = (uint)array5[i];
				}
				return array6;
			}
			if (value is byte[])
			{
				byte[] array7 = value as byte[];
				if (array7.Length % 4 == 0)
				{
					int num = array7.Length / 4;
					uint[] array8 = new uint[num];
					int num2 = 0;
					int num3 = 0;
					while (num2 < num)
					{
						uint num4 = BitConverter.ToUInt32(array7, num3);
						array8[num2] = num4;
						num3 += 4;
						num2++;
					}
					return array8;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Accepts only double[], float[] and byte[]; integer arrays return null. Narrowing from double
	/// to float loses precision.
	/// </summary>
	public float[] ToSingleArray()
	{
		if (value == null)
		{
			return null;
		}
		Type type = value.GetType();
		if (type.IsArray)
		{
			if (value is double[])
			{
				double[] array = value as double[];
				float[] array2 = new float[array.Length];
				for (int i = 0; i < array.Length; i++)
				{
					array2[i] = (float)array[i];
				}
				return array2;
			}
			if (value is float[])
			{
				return value as float[];
			}
			if (value is byte[])
			{
				byte[] array3 = value as byte[];
				// Here num is the byte offset and num2 the element count, the reverse of the
				// naming in the integer methods; 12 bytes give three floats.
				if (array3.Length % 4 == 0)
				{
					int num = 0;
					int num2 = array3.Length / 4;
					float[] array4 = new float[num2];
					int num3 = 0;
					while (num3 < num2)
					{
						float num4 = BitConverter.ToSingle(array3, num);
						array4[num3] = num4;
						num += 4;
						num3++;
					}
					return array4;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// float widens to double exactly, so that path loses nothing.
	/// </summary>
	public double[] ToDoubleArray()
	{
		if (value == null)
		{
			return null;
		}
		Type type = value.GetType();
		if (type.IsArray)
		{
			if (value is double[])
			{
				return value as double[];
			}
			if (value is float[])
			{
				float[] array = value as float[];
				double[] array2 = new double[array.Length];
				for (int i = 0; i < array.Length; i++)
				{
					array2[i] = array[i];
				}
				return array2;
			}
			if (value is byte[])
			{
				byte[] array3 = value as byte[];
				// 16 bytes decode to two doubles at offsets 0 and 8; any length not divisible by 8
				// returns null.
				if (array3.Length % 8 == 0)
				{
					int num = 0;
					int num2 = array3.Length / 8;
					double[] array4 = new double[num2];
					int num3 = 0;
					while (num3 < num2)
					{
						double num4 = BitConverter.ToDouble(array3, num);
						array4[num3] = num4;
						num += 8;
						num3++;
					}
					return array4;
				}
			}
		}
		return null;
	}
}
