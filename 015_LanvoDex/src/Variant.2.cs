/*
 * Wraps one boxed value and converts it on request into numeric scalars, text, or arrays of bytes,
 * 16- and 32-bit integers and floating-point numbers. Each array accessor follows the same
 * pattern: a null value gives null, and an array of the target type comes back as the same
 * reference. A byte array is decoded in the machine's byte order, other supported arrays are
 * converted element by element, and anything else gives null. Text conversions in both directions
 * go through SF.Encoding, and WrapAll builds Variants from a mixed argument list.
 */
using SF = ErrorLogger2;
using System;

struct Variant
{
	/// <summary>
	/// Builds one Variant per argument. Reference values such as arrays are shared with the caller,
	/// not copied.
	/// </summary>
	internal static Variant[] WrapAll(params object [] xd)
	{
		Variant[] z = new Variant[xd.Length];
		for(int i=0; i<xd.Length; i++)
		{
			// A Variant passed through the object params array arrives boxed, so its inner object
			// is taken with RawValue and rewrapped. Without this the new Variant would hold a
			// boxed Variant, and every accessor below would treat it as an unsupported type.
			if(xd[i] is Variant)
			{
				z[i] = new Variant(((Variant)xd[i]).RawValue());
			}else
			{
				z[i] = new Variant(xd[i]);
			}
		}
		return z;
	}
	
	/// <summary>
	/// This is the only state; every accessor reads it and SetValue replaces it. Because Variant is
	/// a struct, calling SetValue on a copy leaves the original unchanged.
	/// </summary>
	object value;
	
	internal Variant(object t)
	{
		value = t;
	}
	internal void SetValue(object t)
	{
		value = t;
	}

	public object RawValue()
	{
		return value;
	}
	
	/// <summary>
	/// The scalar accessors delegate to Convert, so a null value gives 0 and out-of-range numbers
	/// throw OverflowException. Unparsable strings throw FormatException, and fractional inputs
	/// round to the nearest even integer (2.5 gives 2).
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
	
	public override string ToString() 
	{
		// Byte arrays are decoded as text with SF.Encoding, where Convert.ToString would only give
		// the array's type name. Every other value goes through Convert.ToString.
		if(value is byte [])
			return SF.Encoding.GetString((value as byte []));
		return Convert.ToString(value);
	}
	
	/// <summary>
	/// Reinterprets numeric arrays as their raw bytes in the machine's byte order, with the output
	/// length equal to the element count times the element size; an int[] of 3 elements yields 12
	/// bytes. Strings are encoded with SF.Encoding. A byte[] comes back as the same array, so
	/// writes to the result change the stored value. Other array types such as long[], and
	/// non-string scalars, give null.
	/// </summary>
	public byte [] ToByteArray()
	{
		if(value == null)
		{
            return null;
		}
        Type t = value.GetType();
        if(t.IsArray)
        {
            if(value is byte [])
            {
                return value as byte [];
            }
            if(value is ushort [])
            {
                var desired = value as ushort [];
                var newb = new byte [desired.Length*2];
                // BlockCopy counts in bytes, so newb.Length is the byte count and it exactly
                // covers the whole source array.
                System.Buffer.BlockCopy(desired,0, newb,0,newb.Length);
                return newb;
            }
            if(value is short [])
            {
                var desired = value as short [];
                var newb = new byte [desired.Length*2];
                System.Buffer.BlockCopy(desired,0, newb,0,newb.Length);
                return newb;
            }
            if(value is int [])
            {
                var desired = value as int [];
                var newb = new byte [desired.Length*4];
                System.Buffer.BlockCopy(desired,0, newb,0,newb.Length);
                return newb;
            }
            if(value is uint [])
            {
                var desired = value as uint [];
                var newb = new byte [desired.Length*4];
                System.Buffer.BlockCopy(desired,0, newb,0,newb.Length);
                return newb;
            }
            if(value is float [])
            {
                var desired = value as float [];
                var newb = new byte [desired.Length*4];
                System.Buffer.BlockCopy(desired,0, newb,0,newb.Length);
                return newb;
            }
            if(value is double [])
            {
                var desired = value as double [];
                var newb = new byte [desired.Length*8];
                System.Buffer.BlockCopy(desired,0, newb,0,newb.Length);
                return newb;
            }
        }
        else if(value is string)
        {
            return SF.Encoding.GetBytes(value as string);    
        }
        return null;
	}
    /// <summary>
    /// Unlike ToByteArray, this narrows each element to a single byte, so the output length equals
    /// the element count. Float and double arrays are not handled here and give null.
    /// </summary>
    public byte [] ToByteArrayElementwise()
    {
        if(value == null)
        {
            return null;
        }
        Type t = value.GetType();
        if(t.IsArray)
        {
            if(value is byte [])
            {
                return value as byte [];
            }
            if(value is ushort [])
            {
                var desired = value as ushort [];
                var newb = new byte [desired.Length];
                for(int i=0; i< desired.Length; i++)
                {
                    // The cast is unchecked by default, so only the low 8 bits survive: 300
                    // becomes 44 and -1 becomes 255.
                    newb[i] = (byte)desired[i];
                }
                return newb;
            }
            if(value is short [])
            {
                var desired = value as short [];
                var newb = new byte [desired.Length];
                for(int i=0; i< desired.Length; i++)
                {
                    newb[i] = (byte)desired[i];
                }
                return newb;
            }
            if(value is int [])
            {
                var desired = value as int [];
                var newb = new byte [desired.Length];
                for(int i=0; i< desired.Length; i++)
                {
                    newb[i] = (byte)desired[i];
                }
                return newb;
            }
            if(value is uint [])
            {
                var desired = value as uint [];
                var newb = new byte [desired.Length];
                for(int i=0; i< desired.Length; i++)
                {
                    newb[i] = (byte)desired[i];
                }
                return newb;
            }
        }
        else if(value is string)
        {
            return SF.Encoding.GetBytes(value as string);    
        }
        return null;
    }
	/// <summary>
	/// A short[] is returned unchanged and a byte[] is decoded in pairs. ushort[], int[] and uint[]
	/// are narrowed element by element. An odd-length byte[], floating-point arrays and non-arrays
	/// give null.
	/// </summary>
	public short [] ToInt16Array()
	{
		if(value == null)
		{
			return null;
		}
		Type t = value.GetType();
		if(t.IsArray)
		{
			if(value is short [])
			{
				return value as short [];
			}
			if(value is byte [])
			{
				var b = value as byte [];
				// Each element needs exactly two bytes, so an odd-length array, which has a
				// leftover byte, is refused as a whole with null. An empty byte array passes and
				// gives an empty short array.
				if(b.Length % 2 == 0)
				{
					int cnt = b.Length/2;
					var shrt = new short[cnt];
					int pos = 0;
					for(int i=0; i< cnt; i++)
					{
						// BitConverter uses the machine's byte order; on a little-endian machine
						// the bytes 1, 0, 2, 0 decode as 1 and 2.
						short val = System.BitConverter.ToInt16(b, pos);
						shrt[i] = val;
						pos +=2;
					}
					return shrt;
				}
				return null;
			}
			if(value is ushort [])
			{
				var desired = value as ushort [];
				var newb = new short [desired.Length];
				for(int i=0; i< desired.Length; i++)
				{
					// Unchecked narrowing keeps the low 16 bits, so 65535 becomes -1 and 70000
					// becomes 4464.
					newb[i] = (short)desired[i];
				}
				return newb;
			}
			if(value is int [])
			{
				var desired = value as int [];
				var newb = new short [desired.Length];
				for(int i=0; i< desired.Length; i++)
				{
					newb[i] = (short)desired[i];
				}
				return newb;
			}
			if(value is uint [])
			{
				var desired = value as uint [];
				var newb = new short [desired.Length];
				for(int i=0; i< desired.Length; i++)
				{
					newb[i] = (short)desired[i];
				}
				return newb;
			}
		}
		return null;
	}
	/// <summary>
	/// Same shape as ToInt16Array with ushort as the target: byte pairs are decoded in machine
	/// order, an odd length gives null, and the other integer arrays are narrowed.
	/// </summary>
	public ushort [] ToUInt16Array()
	{
		if(value == null)
		{
			return null;
		}
		Type t = value.GetType();
		if(t.IsArray)
		{
			if(value is byte [])
			{
				var b = value as byte [];
				if(b.Length % 2 == 0)
				{
					int cnt = b.Length/2;
					var shrt = new ushort[cnt];
					int pos = 0;
					for(int i=0; i< cnt; i++)
					{
						ushort val = System.BitConverter.ToUInt16(b, pos);
						shrt[i] = val;
						pos +=2;
					}
					return shrt;
				}
				return null;
			}
			if(value is ushort [])
			{
				return value as ushort [];
			}
			if(value is short [])
			{
				var desired = value as short [];
				var newb = new ushort [desired.Length];
				for(int i=0; i< desired.Length; i++)
				{
					// Negative shorts wrap around, so -1 becomes 65535.
					newb[i] = (ushort)desired[i];
				}
				return newb;
			}
			if(value is int [])
			{
				var desired = value as int [];
				var newb = new ushort [desired.Length];
				for(int i=0; i< desired.Length; i++)
				{
					newb[i] = (ushort)desired[i];
				}
				return newb;
			}
			if(value is uint [])
			{
				var desired = value as uint [];
				var newb = new ushort [desired.Length];
				for(int i=0; i< desired.Length; i++)
				{
					newb[i] = (ushort)desired[i];
				}
				return newb;
			}
		}
		return null;
	}
	
	/// <summary>
	/// A byte[] needs a length divisible by four, so 6 bytes give null and 8 bytes give two ints.
	/// Widening from short and ushort keeps every value.
	/// </summary>
	public int [] ToInt32Array()
	{
		if(value == null)
		{
            return null;
		}
        Type t = value.GetType();
        if(t.IsArray)
        {
            if(value is byte [])
            {
                var b = value as byte [];
                if(b.Length % 4 == 0)
                {
                    int cnt = b.Length/4;
                    var newb = new int[cnt];
                    int pos = 0;
                    for(int i=0; i< cnt; i++)
                    {
                        int val = System.BitConverter.ToInt32(b, pos);
                        newb[i] = val;
                        pos +=4;
                    }
                    return newb;
                }
                return null;
            }
            if(value is int [])
            {
                return value as int [];
            }
            
            if(value is ushort [])
            {
                var desired = value as ushort [];
                var newb = new int [desired.Length];
                for(int i=0; i< desired.Length; i++)
                {
                    newb[i] = desired[i];
                }
                return newb;
            }
            if(value is short [])
            {
                var desired = value as short [];
                var newb = new int [desired.Length];
                for(int i=0; i< desired.Length; i++)
                {
                    newb[i] = desired[i];
                }
                return newb;
            }
            if(value is uint [])
            {
                var desired = value as uint [];
                var newb = new int [desired.Length];
                for(int i=0; i< desired.Length; i++)
                {
                    // Values above int.MaxValue wrap to negatives: 4294967295 becomes -1.
                    newb[i] = (int)desired[i];
                }
                return newb;
            }
        }
        return null;
	}

	/// <summary>
	/// Mirrors ToInt32Array with uint as the target, again requiring a byte[] length divisible by
	/// four.
	/// </summary>
	public uint [] ToUInt32Array()
	{
        if(value == null)
        {
            return null;
        }
        Type t = value.GetType();
        if(t.IsArray)
        {
            if(value is byte [])
            {
                var b = value as byte [];
                if(b.Length % 4 == 0)
                {
                    int cnt = b.Length/4;
                    var newb = new uint[cnt];
                    int pos = 0;
                    for(int i=0; i< cnt; i++)
                    {
                        uint val = System.BitConverter.ToUInt32(b, pos);
                        newb[i] = val;
                        pos +=4;
                    }
                    return newb;
                }
                return null;
            }
            if(value is uint [])
            {
                return value as uint [];
            }
            if(value is ushort [])
            {
                var desired = value as ushort [];
                var newb = new uint [desired.Length];
                for(int i=0; i< desired.Length; i++)
                {
                    newb[i] = desired[i];
                }
                return newb;
            }
            if(value is short [])
            {
                var desired = value as short [];
                var newb = new uint [desired.Length];
                for(int i=0; i< desired.Length; i++)
                {
                    // The short is sign-extended before reinterpretation, so -1 becomes 4294967295
                    // and every negative input turns into a very large value.
                    newb[i] = (uint)desired[i];
                }
                return newb;
            }
            if(value is int [])
            {
                var desired = value as int [];
                var newb = new uint [desired.Length];
                for(int i=0; i< desired.Length; i++)
                {
                    newb[i] = (uint)desired[i];
                }
                return newb;
            }
        }
        return null;
	}

	/// <summary>
	/// Accepts only a byte[] whose length is divisible by four (decoded four bytes per float), a
	/// float[] (returned as is) and a double[]. Integer arrays give null.
	/// </summary>
	public float [] ToSingleArray()
	{
        if(value == null)
        {
            return null;
        }
        Type t = value.GetType();
        if(t.IsArray)
        {
            if(value is byte [])
            {
                var b = value as byte [];
                if(b.Length % 4 == 0)
                {
                    int pos = 0;
                    int cnt = b.Length/4;
                    var newb = new float[cnt];
                    for(int i=0; i< cnt; i++)
                    {
                        float val = System.BitConverter.ToSingle(b, pos);
                        newb[i] = val;
                        pos +=4;
                    }
                    return newb;
                }
                return null;
            }
            if(value is float [])
            {
                return value as float [];
            }
            if(value is double [])
            {
                var desired = value as double [];
                var newb = new float [desired.Length];
                for(int i=0; i< desired.Length; i++)
                {
                    // Double-to-float conversion rounds to the nearest float, and magnitudes
                    // beyond float's range become infinity.
                    newb[i] = (float)desired[i];
                }
                return newb;
            }
        }
        return null;
    }

	/// <summary>
	/// A byte[] length must be divisible by eight, so 16 bytes give two doubles and 12 bytes give
	/// null. Integer arrays give null.
	/// </summary>
	public double [] ToDoubleArray()
	{
        if(value == null)
        {
            return null;
        }
        Type t = value.GetType();
        if(t.IsArray)
        {
            if(value is byte [])
            {
                var b = value as byte [];
                if(b.Length % 8 == 0)
                {
                    int pos = 0;
                    int cnt = b.Length/8;
                    var newb = new double[cnt];
                    for(int i=0; i< cnt; i++)
                    {
                        double val = System.BitConverter.ToDouble(b, pos);
                        newb[i] = val;
                        pos +=8;
                    }
                    return newb;
                }
                return null;
            }
            if(value is double [])
            {
                return value as double [];
            }
            if(value is float [])
            {
                var desired = value as float [];
                var newb = new double [desired.Length];
                for(int i=0; i< desired.Length; i++)
                {
                    // Every float is exactly representable as a double, so this widening loses
                    // nothing.
                    newb[i] = (double)desired[i];
                }
                return newb;
            }
        }
        return null;
    }
}
