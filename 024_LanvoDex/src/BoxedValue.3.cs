/*
 * Wraps one arbitrary object in a small struct and converts it on demand to scalars, strings or
 * typed numeric arrays. The scalar accessors rely on System.Convert. The array methods test the
 * stored runtime type in a fixed order and do one of three things: return the stored array itself,
 * reinterpret raw bytes, or build a new array element by element. Types a method does not handle
 * give null rather than an exception, so callers must check results. Strings pass through
 * spr3648.hjq in both directions, and FromObjects unwraps BoxedValue arguments to their stored
 * object rather than nesting them.
 */
using System;
using System.Text;

internal struct BoxedValue
{
    /// <summary>
    /// Holds the wrapped object, which may be null or a boxed value type; because this is a struct,
    /// copying a BoxedValue copies only this reference, so copies share any stored array.
    /// </summary>
    private object value;

    /// <summary>
    /// Stores A_0 as given, including null; no type is checked here, so an unsupported type only
    /// shows up later as a null result or a Convert exception.
    /// </summary>
    internal BoxedValue(object A_0)
    {
        this.value = A_0;
    }

    /// <summary>
    /// Wraps each argument, in order, into a new array of the same length. An argument that is
    /// already a BoxedValue is replaced by the object it holds, so the result does not hold a
    /// struct inside a struct. A null A_0 array makes the Length read throw, while null elements
    /// are simply stored as null.
    /// </summary>
    internal static BoxedValue[] FromObjects(params object[] A_0)
    {
        BoxedValue[] boxedValueArray1 = new BoxedValue[A_0.Length];
        for (int index = 0; index < A_0.Length; ++index)
        {
            object obj = A_0[index];
            // BoxedValue arguments arrive boxed as object, so the is test and the unboxing cast
            // are needed to reach the inner object.
            if (obj is BoxedValue)
                boxedValueArray1[index] = new BoxedValue(((BoxedValue) obj).Value());
            else
                boxedValueArray1[index] = new BoxedValue(obj);
        }
        return boxedValueArray1;
    }

    /// <summary>
    /// Replaces the stored object in place; called on a copy of the struct, such as one read into a
    /// local variable, it changes only that copy.
    /// </summary>
    internal void SetValue(object A_0)
    {
        this.value = A_0;
    }

    public object Value()
    {
        return this.value;
    }

    /// <summary>
    /// The scalar accessors go through Convert: a null value gives 0, a value out of range throws
    /// OverflowException, a string is parsed, and an object that cannot be converted throws; for
    /// example, a stored int 300 makes AsByte throw.
    /// </summary>
    public byte AsByte()
    {
        return Convert.ToByte(this.value);
    }

    public short AsInt16()
    {
        return Convert.ToInt16(this.value);
    }

    public ushort AsUInt16()
    {
        return Convert.ToUInt16(this.value);
    }

    public int AsInt32()
    {
        // A stored double is rounded to the nearest integer, with halves going to the even number,
        // so 2.5 gives 2 and 3.5 gives 4.
        return Convert.ToInt32(this.value);
    }

    public uint AsUInt32()
    {
        return Convert.ToUInt32(this.value);
    }

    public float AsSingle()
    {
        return Convert.ToSingle(this.value);
    }

    public double AsDouble()
    {
        return Convert.ToDouble(this.value);
    }

    /// <summary>
    /// Byte arrays are decoded as text through spr3648.hjq instead of going to Convert.ToString,
    /// which would give only the array type name; a null value gives an empty string.
    /// </summary>
    public override string ToString()
    {
        if (this.value is byte[])
            return spr3648.hjq.GetString(this.value as byte[]);
        else
            return Convert.ToString(this.value);
    }

    #region Binary conversion

    /// <summary>
    /// Returns the stored data as a raw memory image. A byte[] comes back as the same array, not a
    /// copy. Each supported numeric array is copied with Buffer.BlockCopy in the machine's byte
    /// order, so the length is the element count times the element size. For example, an int[] {1,
    /// 2} gives 8 bytes, which on a little-endian machine are 01 00 00 00 02 00 00 00. Other array
    /// types, such as long[], and values that are neither arrays nor strings give null.
    /// </summary>
    public byte[] ToByteArray()
    {
        if (this.value == null) return null;

        Type type = this.value.GetType();
        // Checked before IsArray so a byte array skips the copy and keeps its identity.
        if (this.value is byte[]) return this.value as byte[];
        else if (type.IsArray) {
            if (this.value is int[]) {
                int[] array = this.value as int[];
                byte[] bytes = new byte[array.Length * 4];
                // BlockCopy counts in bytes, so bytes.Length, not array.Length, is the amount to
                // copy.
                Buffer.BlockCopy(array, 0, bytes, 0, bytes.Length);
                return bytes;
            }
            if (this.value is short[]) {
                short[] array = this.value as short[];
                byte[] bytes = new byte[array.Length * 2];
                Buffer.BlockCopy(array, 0, bytes, 0, bytes.Length);
                return bytes;
            }
            if (this.value is ushort[]) {
                ushort[] array = this.value as ushort[];
                byte[] bytes = new byte[array.Length * 2];
                Buffer.BlockCopy(array, 0, bytes, 0, bytes.Length);
                return bytes;
            }
            if (this.value is uint[]) {
                uint[] array = this.value as uint[];
                byte[] bytes = new byte[array.Length * 4];
                Buffer.BlockCopy(array, 0, bytes, 0, bytes.Length);
                return bytes;
            }
            if (this.value is float[]) {
                float[] array = this.value as float[];
                byte[] bytes = new byte[array.Length * 4];
                Buffer.BlockCopy(array, 0, bytes, 0, bytes.Length);
                return bytes;
            }
            if (this.value is double[]) {
                double[] array = this.value as double[];
                byte[] bytes = new byte[array.Length * 8];
                Buffer.BlockCopy(array, 0, bytes, 0, bytes.Length);
                return bytes;
            }
            return null;
        }
        else if (this.value is string) {
            // Strings are encoded through spr3648.hjq, the same object ToString uses to decode
            // byte arrays.
            return spr3648.hjq.GetBytes(this.value as string);
        }
	    return null;
    }

    /// <summary>
    /// Produces one byte per element instead of a memory image, keeping only the low 8 bits of each
    /// value through a cast in the default unchecked context: 300 becomes 44 and -1 becomes 255.
    /// byte[] and string are handled as in ToByteArray, while float[] and double[] give null.
    /// </summary>
    public byte[] ToTruncatedByteArray()
    {
        if (this.value == null) return null;

        Type type = this.value.GetType();
        if (this.value is byte[]) return this.value as byte[];
        else if (type.IsArray) {
            if (this.value is int[]) {
                int[] array = this.value as int[];
                byte[] bytes = new byte[array.Length];
                for (int i = 0; i < array.Length; ++i) {
                    bytes[i] = (byte)array[i];
                }
                return bytes;
            }
            if (this.value is short[]) {
                short[] array = this.value as short[];
                byte[] bytes = new byte[array.Length];
                for (int i = 0; i < array.Length; ++i) {
                    bytes[i] = (byte)array[i];
                }
                return bytes;
            }
            if (this.value is ushort[]) {
                ushort[] array = this.value as ushort[];
                byte[] bytes = new byte[array.Length];
                for (int i = 0; i < array.Length; ++i) {
                    bytes[i] = (byte)array[i];
                }
                return bytes;
            }
            if (this.value is uint[]) {
                uint[] array = this.value as uint[];
                byte[] bytes = new byte[array.Length];
                for (int i = 0; i < array.Length; ++i) {
                    bytes[i] = (byte)array[i];
                }
                return bytes;
            }
            return null;
        }
        else if (this.value is string) {
            return spr3648.hjq.GetBytes(this.value as string);
        }
        return null;
    }

    /// <summary>
    /// Converts to short[]. A byte[] is read as consecutive 2-byte values in machine byte order.
    /// Other integer arrays are narrowed element by element with an unchecked cast, and a short[]
    /// is returned as the same array. Wider values wrap, so uint 70000 becomes 4464 and ushort
    /// 65535 becomes -1. Anything else, including strings and float arrays, gives null.
    /// </summary>
    public short[] ToInt16Array()
    {
        if (this.value == null) return null;

        Type type = this.value.GetType();
        if (this.value is byte[]) {
            byte[] array = this.value as byte[];
            // An odd byte count cannot be split into whole 16-bit values, so the whole conversion
            // gives null rather than dropping the trailing byte; 6 bytes give 3 shorts read at
            // offsets 0, 2 and 4.
            if ((array.Length % 2) != 0) return null;
            int count = array.Length / 2;
            short[] values = new short[count];
            for (int i = 0, j = 0; i < count; ++i, j += 2) {
                short data = BitConverter.ToInt16(array, j);
                values[i] = data;
            }
            return values;
        }
        else if (this.value is uint[]) {
            uint[] array = this.value as uint[];
            short[] values = new short[array.Length];
            for (int i = 0; i < array.Length; ++i) {
                values[i] = (short)array[i];
            }
            return values;
        }
        else if (this.value is short[]) {
            return this.value as short[];
        }
        else if (this.value is int[]) {
            int[] array = this.value as int[];
            short[] values = new short[array.Length];
            for (int i = 0; i < array.Length; ++i) {
                values[i] = (short)array[i];
            }
            return values;
        }
        else if (this.value is ushort[]) {
            ushort[] array = this.value as ushort[];
            short[] values = new short[array.Length];
            for (int i = 0; i < array.Length; ++i) {
                values[i] = (short)array[i];
            }
            return values;
        }
        return null;
    }

    /// <summary>
    /// Works like ToInt16Array but with an unsigned result, using the same byte[] rule and type
    /// order; negative sources wrap, so short -1 and int -1 both become 65535.
    /// </summary>
    public ushort[] ToUInt16Array()
    {
        if (this.value == null) return null;

        Type type = this.value.GetType();
        if (this.value is byte[]) {
            byte[] array = this.value as byte[];
            if ((array.Length % 2) != 0) return null;
            int count = array.Length / 2;
            ushort[] values = new ushort[count];
            for (int i = 0, j = 0; i < count; ++i, j += 2) {
                ushort data = BitConverter.ToUInt16(array, j);
                values[i] = data;
            }
            return values;
        }
        else if (this.value is uint[]) {
            uint[] array = this.value as uint[];
            ushort[] values = new ushort[array.Length];
            for (int i = 0; i < array.Length; ++i) {
                values[i] = (ushort)array[i];
            }
            return values;
        }
        else if (this.value is ushort[]) {
            return this.value as ushort[];
        }
        else if (this.value is int[]) {
            int[] array = this.value as int[];
            ushort[] values = new ushort[array.Length];
            for (int i = 0; i < array.Length; ++i) {
                values[i] = (ushort)array[i];
            }
            return values;
        }
        else if (this.value is short[]) {
            short[] array = this.value as short[];
            ushort[] values = new ushort[array.Length];
            for (int i = 0; i < array.Length; ++i) {
                values[i] = (ushort)array[i];
            }
            return values;
        }
        return null;
    }

    /// <summary>
    /// Only arrays are considered. A byte[] must have a length divisible by 4 and is read as 4-byte
    /// values at offsets 0, 4, 8 and so on, in machine byte order. Unsigned sources above
    /// int.MaxValue wrap, so uint 4294967295 becomes -1, while ushort and short widen exactly.
    /// </summary>
    public int[] ToInt32Array()
    {
        if (this.value == null) return null;

        Type type = this.value.GetType();
        if (type.IsArray) {
            if (this.value is byte[]) {
                byte[] array = this.value as byte[];
                if ((array.Length % 4) != 0) return null;
                int count = array.Length / 4;
                int[] values = new int[count];
                for (int i = 0, j = 0; i < count; ++i, j += 4) {
                    int data = BitConverter.ToInt32(array, j);
                    values[i] = data;
                }
                return values;
            }
            if (this.value is uint[]) {
                uint[] array = this.value as uint[];
                int[] values = new int[array.Length];
                for (int i = 0; i < array.Length; ++i) {
                    values[i] = (int)array[i];
                }
                return values;
            }
            if (this.value is int[]) {
                // Returned as the stored array itself, so writing into the result changes what
                // this BoxedValue holds and what a later ToByteArray returns.
                return this.value as int[];
            }
            if (this.value is ushort[]) {
                ushort[] array = this.value as ushort[];
                int[] values = new int[array.Length];
                for (int i = 0; i < array.Length; ++i) {
                    values[i] = (int)array[i];
                }
                return values;
            }
            if (this.value is short[]) {
                short[] array = this.value as short[];
                int[] values = new int[array.Length];
                for (int i = 0; i < array.Length; ++i) {
                    values[i] = (int)array[i];
                }
                return values;
            }
        }
        return null;
    }

    /// <summary>
    /// Uses the same layout as ToInt32Array. Signed sources keep their bit pattern, so short -1 and
    /// int -1 both become 4294967295, while ushort widens unchanged.
    /// </summary>
    public uint[] ToUInt32Array()
    {
        if (this.value == null) return null;

        Type type = this.value.GetType();
        if (type.IsArray) {
            if (this.value is byte[]) {
                byte[] array = this.value as byte[];
                if ((array.Length % 4) != 0) return null;
                int count = array.Length / 4;
                uint[] values = new uint[count];
                for (int i = 0, j = 0; i < count; ++i, j += 4) {
                    uint data = BitConverter.ToUInt32(array, j);
                    values[i] = data;
                }
                return values;
            }
            if (this.value is uint[]) {
                return this.value as uint[];
            }
            if (this.value is int[]) {
                int[] array = this.value as int[];
                uint[] values = new uint[array.Length];
                for (int i = 0; i < array.Length; ++i) {
                    values[i] = (uint)array[i];
                }
                return values;
            }
            if (this.value is ushort[]) {
                ushort[] array = this.value as ushort[];
                uint[] values = new uint[array.Length];
                for (int i = 0; i < array.Length; ++i) {
                    values[i] = (uint)array[i];
                }
                return values;
            }
            if (this.value is short[]) {
                short[] array = this.value as short[];
                uint[] values = new uint[array.Length];
                for (int i = 0; i < array.Length; ++i) {
                    values[i] = (uint)array[i];
                }
                return values;
            }
        }

        return null;
    }

    /// <summary>
    /// Accepts only byte[], float[] and double[]; integer arrays give null here, even though
    /// ToByteArray accepts them. Doubles are rounded to the nearest float, so values beyond the
    /// float range become infinity and a value such as 0.1 loses precision.
    /// </summary>
    public float[] ToSingleArray()
    {
        if (this.value == null) return null;

        Type type = this.value.GetType();
        if (type.IsArray) {
            if (this.value is byte[]) {
                byte[] array = this.value as byte[];
                // A byte length not divisible by 4 gives null; 12 bytes give 3 floats read at
                // offsets 0, 4 and 8.
                if ((array.Length % 4) != 0) return null;
                int count = array.Length / 4;
                float[] values = new float[count];
                
                for (int i = 0, j = 0; i < count; ++i, j += 4) {
                    float data = BitConverter.ToSingle(array, j);
                    values[i] = data;
                }
                return values;
            }
            if (this.value is float[]) {
                return this.value as float[];
            }
            if (this.value is double[]) {
                double[] array = this.value as double[];
                float[] values = new float[array.Length];
                for (int i = 0; i < array.Length; ++i) {
                    values[i] = (float)array[i];
                }
                return values;
            }
        }

        return null;
    }

    /// <summary>
    /// Reads a byte[] as 8-byte doubles in machine byte order, so its length must be a multiple of
    /// 8: 16 bytes give 2 values and 12 bytes give null. A double[] is returned as the same array,
    /// and a float[] widens exactly, with no rounding.
    /// </summary>
    public double[] ToDoubleArray()
    {
        if (this.value == null) return null;

        Type type = this.value.GetType();
        if (type.IsArray) {
            if (this.value is byte[]) {
                byte[] array = this.value as byte[];
                if ((array.Length % 8) != 0) return null;
                int count = array.Length / 8;
                double[] values = new double[count];
                for (int i = 0, j = 0; i < count; ++i, j += 8) {
                    double data = BitConverter.ToDouble(array, j);
                    values[i] = data;
                }
                return values;
            }
            if (this.value is double[]) {
                return this.value as double[];
            }
            if (this.value is float[]) {
                float[] array = this.value as float[];
                double[] values = new double[array.Length];
                for (int i = 0; i < array.Length; ++i) {
                    values[i] = array[i];
                }
                return values;
            }
        }
        return null;
    }

    #endregion
}
