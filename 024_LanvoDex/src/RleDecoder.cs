using System.IO;
using LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType.LzComp;

/// <summary>
/// RLE decoder class.
/// </summary>
internal class RleDecoder
{
	private int repeatCount;
	private byte escapeByte;
	private RleDecoderState state;

	/// <summary>
	/// Initializes a new instance of the <see cref="RleDecoder"/> class.
	/// </summary>
	public RleDecoder()
	{
		this.state = RleDecoderState.Initial;
	}

	#region Implementation
	/// <summary>
	/// Decodes one byte of run length encoded data.
	/// </summary>
	/// <param name="iByte">The byte</param>
	/// <returns>The decoded bytes.</returns>
	public byte[] DecodeByte(byte iByte)
	{
		RleDecoderState iState = this.state;
		switch (iState)
		{
			case RleDecoderState.Initial:
				{
					this.escapeByte = iByte;
					this.state = RleDecoderState.Normal;
					return EmptyArrays.aiza;
				}
			case RleDecoderState.Normal:
				{
					if (iByte != this.escapeByte)
						return this.DecodeRun(iByte, 1);
					this.state = RleDecoderState.SeenEscape;
					return EmptyArrays.aiza;
				}
			case RleDecoderState.SeenEscape:
				{
					if (iByte == 0)
					{
						this.state = RleDecoderState.Normal;
						return this.DecodeRun(this.escapeByte, 1);
					}
					this.repeatCount = iByte;
					this.state = RleDecoderState.NeedBytes;
					return EmptyArrays.aiza;
				}
			case RleDecoderState.NeedBytes:
				{
					this.state = RleDecoderState.Normal;
					return this.DecodeRun(iByte, this.repeatCount);
				}
		}
		return EmptyArrays.aiza;
	}
	/// <summary>
	/// Decode the specified data.
	/// </summary>
	/// <param name="data">The compressed data.</param>
	/// <returns>The decoded data.</returns>
	public static byte[] Decompress(byte[] data)
	{
		using (MemoryStream output = new MemoryStream())
		{
			RleDecoder decoder = new RleDecoder();
			for (int i = 0; i < data.Length; ++i)
			{
				var decoded = decoder.DecodeByte(data[i]);
				if (decoded.Length > 0)
				{
					output.Write(decoded, 0, decoded.Length);
				}
			}
			return output.ToArray();
		}
	}
	/// <summary>
	/// Decodes the run.
	/// </summary>
	/// <param name="iByte">The byte.</param>
	/// <param name="iCount">The i count.</param>
	/// <returns>The byte repeated the given number of times.</returns>
	private byte[] DecodeRun(byte iByte, int iCount)
	{
		byte[] decodedData = new byte[iCount];
		for (int i = 0; i < iCount; ++i)
			decodedData[i] = iByte;
		return decodedData;
	}

	#endregion
}
