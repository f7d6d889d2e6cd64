/*
 * Decodes a run-length byte stream one byte at a time. The first byte becomes the escape marker.
 * After it, the escape followed by a nonzero count and a byte expands to that many copies, and the
 * escape followed by zero yields the escape byte itself. Decompress feeds a whole array through
 * one decoder and concatenates the output.
 */
using System.IO;
using LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType.LzComp;

internal class RleDecoder
{
	public RleDecoder()
	{
		this.state = RleDecoderState.Initial;
	}

	public byte[] Decode(byte value)
	{
		RleDecoderState rleDecoderState = this.state;
		switch (rleDecoderState)
		{
		// A new decoder emits nothing for the first byte, so every stream must begin with its
		// escape byte.
		case RleDecoderState.Initial:
			this.escapeByte = value;
			this.state = RleDecoderState.Normal;
			return ArrayHelper.EmptyBytes;
		case RleDecoderState.Normal:
			if (value == this.escapeByte)
			{
				this.state = RleDecoderState.SeenEscape;
				return ArrayHelper.EmptyBytes;
			}
			return this.Repeat(value, 1);
		// With escape 0xFF, the bytes FF 03 41 give 41 41 41, and FF 00 gives one FF.
		case RleDecoderState.SeenEscape:
			if ((int)value != 0)
			{
				this.repeatCount = (int)value;
				this.state = RleDecoderState.NeedBytes;
				return ArrayHelper.EmptyBytes;
			}
			this.state = RleDecoderState.Normal;
			return this.Repeat(this.escapeByte, 1);
		case RleDecoderState.NeedBytes:
		{
			this.state = RleDecoderState.Normal;
			byte[] result = this.Repeat(value, this.repeatCount);
			return result;
		}
		default:
			return ArrayHelper.EmptyBytes;
		}
	}

	private byte[] Repeat(byte value, int count)
	{
		byte[] array = new byte[count];
		for (int i = 0; i < count; i++)
		{
			array[i] = value;
		}
		return array;
	}

	public static byte[] Decompress(byte[] data)
	{
		byte[] result;
		using (MemoryStream memoryStream = new MemoryStream())
		{
			RleDecoder decoder = new RleDecoder();
			for (int i = 0; i < data.Length; i++)
			{
				byte[] array = decoder.Decode(data[i]);
				// Empty and null results write nothing.
				int num = (array != null) ? array.Length : -1;
				if (num > 0)
				{
					memoryStream.Write(array, 0, num);
				}
			}
			result = memoryStream.ToArray();
		}
		return result;
	}

	private int repeatCount;

	private RleDecoderState state;

	private byte escapeByte;
}
