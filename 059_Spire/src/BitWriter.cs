/*
 * Accumulates a bit stream in Buffer, a queue of boxed bytes. WriteBits packs values most
 * significant bit first into currentByte and enqueues that byte each time its eight bits fill. The
 * fixed-width writers split integers into bytes, lowest byte first, and pass them through
 * WriteBits. Flush must follow the last bit write so a partly filled byte is emitted. The static
 * helpers build length-prefixed byte arrays and turn numbers into bit widths, fixed-point values
 * and twips for callers to write.
 */
using System;
using System.Collections;

/// <summary>
/// Summary description for BitWriter.
/// </summary>
internal class BitWriter
{
	public Queue Buffer = new Queue();

	//we'll write 8 bits per chunk
	private byte freeBits = 8;
	private byte currentByte = 0;

	/// <summary>
	/// Writes the low length bits of value, highest first. Shifting left by 32-length drops the
	/// higher bits, and shifting right by 32-freeBits lines the rest up under the free bits. For
	/// example, with 8 free bits, value 5 of length 3 gives 0xA0 and leaves 5 bits free.
	/// </summary>
	public void WriteBits(uint value, Byte length)
	{
		while(length != 0)
		{
			// The value crosses the byte boundary, so the top freeBits of the remaining bits
			// complete this byte and the next pass writes the rest.
			if(length > freeBits)
			{
				currentByte |= (byte) ((value << (32 - length)) >> (32-freeBits));
				Buffer.Enqueue(currentByte);
				length -= freeBits;
				currentByte = 0;
				freeBits = 8;
			}
			else if(length == freeBits)
			{
				currentByte |= (byte) ((value<<(32-length)) >> (32-freeBits));
				Buffer.Enqueue(currentByte);
				currentByte = 0;
				freeBits = 8;
				length = 0;
			}
			else
			{
				currentByte |= (byte) ((value<<(32-length)) >> (32-freeBits));
				freeBits -= length;
				length = 0;
			}
		}
	}

	/// <summary>
	/// Enqueues a partial byte with its unused low bits set to zero. When the writer is
	/// byte-aligned it does nothing.
	/// </summary>
	public void Flush()
	{
		if(freeBits != 8)
		{
			Buffer.Enqueue(currentByte);
			currentByte = 0;
			freeBits = 8;
		}
	}

	/// <summary>
	/// Lowest byte first, so 0x11223344 is written as 0x44, 0x33, 0x22, 0x11.
	/// </summary>
	public void WriteUInt32(uint value)
	{
		uint Temp = ((value<<24)>>24);
		WriteBits(Temp, 8);
		Temp = ((value<<16)>>24);
		WriteBits(Temp, 8);
		Temp = ((value<< 8)>>24);
		WriteBits(Temp, 8);
		Temp = ((value>>24));
		WriteBits(Temp, 8);
	}

	/// <summary>need about 16bits</summary>
	public void WriteInt16(short value)
	{
		uint temp = 0xff;
		// Casting through ushort keeps the two's-complement bits, so -2 becomes 0xFFFE and is
		// written as 0xFE then 0xFF.
		uint value1 = (uint)(int)(ushort)value;
		uint val = (temp & value1);
		WriteBits(val, 8);
		temp <<= 8;
		val = (temp & value1);
		val >>= 8;
		WriteBits(val, 8);
	}

	/// <summary>U16</summary>
	public void WriteUInt16(uint value)
	{
		uint Temp = ((value<<24)>>24);
		WriteBits(Temp, 8);
		Temp = ((value<<16)>>24);
		WriteBits(Temp, 8);
	}

	/// <summary>U8</summary>
	public void WriteByte(uint value)
	{
		uint Temp = 0;
		Temp = ((value<<24)>>24);
		WriteBits(Temp, 8);
	}

	/// <summary>UB[1]</summary>
	public void WriteBit(bool value)
	{
		if (value) WriteBits(1, 1);
		else WriteBits(0, 1);
	}

	/// <summary>
	/// Enqueues straight to Buffer and bypasses currentByte, so these bytes land ahead of any bits
	/// not yet flushed.
	/// </summary>
	public void WriteBytes(Array Struct)
	{
		for(int i = 0; i < Struct.Length; i++) Buffer.Enqueue(Struct.GetValue(i));
	}

	internal static Array EncodeVariableLength(uint type, Queue queue)
	{
		Array Struct = null;
		int index=0;
		// The type goes in the bits above the low six, and the queue length goes in the low six.
		// Lengths over 62 store 0x3f there instead and are followed by a four-byte length, lowest
		// byte first.
		uint length = type<<6;
		uint tagLength = (queue != null) ? (uint)queue.Count : 0;
		if(tagLength<=62)
		{
			length |= tagLength;
			Struct = Array.CreateInstance(typeof(System.Byte),2+(int)tagLength);
			Struct.SetValue((byte)((length<<24)>>24),index++);
			Struct.SetValue((byte)((length<<16)>>24),index++);
		} 
		else 
		{
			length |= 0x3f;
			Struct = Array.CreateInstance(typeof(System.Byte),6+(int)tagLength);
			Struct.SetValue((byte)((length<<24)>>24),index++);
			Struct.SetValue((byte)((length<<16)>>24),index++);
			Struct.SetValue((byte)((tagLength<<24)>>24),index++);
			Struct.SetValue((byte)((tagLength<<16)>>24),index++);
			Struct.SetValue((byte)((tagLength<<8)>>24),index++);
			Struct.SetValue((byte)((tagLength>>24)),index++);
		}
		if(queue!=null)
		{
			foreach(object b in queue)
			{
				Struct.SetValue(b,index++);
			}
		}
		return Struct;
	}

	/// <summary>
	/// Counts the bits value needs, then adds extraBits. For 5, mask reaches 8 when bits is 3,
	/// giving 3 plus extraBits. Zero returns extraBits alone.
	/// </summary>
	internal static uint GetBitWidth(uint value, uint extraBits)
	{
		if (value == 0)
		{
			return extraBits;
		}
		uint mask = 1;
		uint bits = 1;
		while (bits < 33)
		{
			mask <<= 1;
			if (mask > value)
			{
				break;
			}
			bits++;
		}
		return bits + extraBits;
	}


#region Static Conversion Methods
	/// <summary>
	/// Determines the largest absolute value of the four arguments.
	/// </summary>
	/// <returns>The largest absolute value.</returns>
	internal static uint GetMaxAbsValue(int x0, int y0, int x1, int y1)
	{
		x0 = Math.Abs(x0);
		y0 = Math.Abs(y0);
		x1 = Math.Abs(x1);
		y1 = Math.Abs(y1);

		uint value = (x0 > y0) ? (uint)x0 : (uint)y0;
		value = ((uint)x1 > value) ? (uint)x1 : value;
		value = ((uint)y1 > value) ? (uint)y1 : value;

		return value;
	}
	/// <summary>
	/// Converts a floating-point value to a 16-bit signed value.
	/// </summary>
	/// <returns>16-bit signed value.</returns>
	internal static int ToFixed8(double value)
	{
		int signum;
		if (value < 0)
		{
			signum = -1;
			value = -value;
		}
		else signum = 1;
		// The fraction is truncated, so 1.5 gives 256 + 128 = 384, and -1.5 gives -384.
		uint integralPart = (uint)Math.Abs(value);
		uint fractionalPart = (uint)((value - integralPart)*256);

		return (int)(signum * ((integralPart<<8) + fractionalPart));	
	}

	/// <summary>
	/// Converts a floating-point value to a 24-bit signed value.
	/// </summary>
	/// <returns>24-bit signed value.</returns>
	internal static int ToFixed16(double value)
	{
		int  signum;
		if (value < 0)
		{
			signum = -1;
			value = -value;
		}
		else signum = 1;
		uint integralPart = (uint)Math.Abs(value);
		uint fractionalPart = (uint)((value - integralPart)*65536);

		return (int)(signum * ((integralPart<<16) + fractionalPart));
	}

	/// <summary>
	/// Converts a floating-point value to a 32-bit signed value.
	/// </summary>
	/// <returns>32-bit signed value.</returns>
	internal static long ToFixed16Long(double value)
	{
		int  signum;
		if (value < 0)
		{
			signum = -1;
			value = -value;
		}
		else signum = 1;
		uint integralPart = (uint)Math.Abs(value);
		uint fractionalPart = (uint)((value - integralPart)*65536);

		return  signum * ((integralPart<<16) + fractionalPart);
	}

	/// <summary>
	/// Converts a floating-point value to an VALBEMEX twips value.
	/// </summary>
	/// <returns></returns>
	internal static int ToTwipsInt(double value)
	{
		// Twenty twips per unit, truncated toward zero, so 2.57 gives 51.
		return (int)(value * 20);
	}

	internal static long ToTwipsLong(double value)
	{
		return (long)(value * 20);
	}
#endregion

}
