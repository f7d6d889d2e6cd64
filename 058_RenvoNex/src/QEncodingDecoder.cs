// Written from its caller (TextDecoding.CreateDecoder for RetryPolicy3.QEncoding, which named the Base64Transform
// QuotedPrintableDecoder with a 'Q' flag that no copy has): the decoder of RFC 2047 "Q" text, quoted-printable in which
// '_' stands for a blank. The '_' bytes become blanks before the quoted-printable decoder (QuotedPrintableEncoder, the
// EncoderBase one CreateDecoder gives for quoted-printable) runs; an encoded "=5F" still gives '_'.
using System;

internal class QEncodingDecoder : EncoderBase
{
	private QuotedPrintableEncoder decoder = new QuotedPrintableEncoder();

	internal override EncoderBase Clone()
	{
		QEncodingDecoder copy = (QEncodingDecoder)this.MemberwiseClone();
		copy.decoder = (QuotedPrintableEncoder)this.decoder.Clone();
		return copy;
	}

	internal override void __n5feceb66ffc86f38d952786c(byte[] input, int inputIndex, int inputCount, byte[] output, int outputIndex, int outputCount, bool flush, WindowSettings progress)
	{
		byte[] text = input;
		if (input != null && Array.IndexOf(input, (byte)95, inputIndex, inputCount) >= 0)
		{
			text = (byte[])input.Clone();
			for (int i = inputIndex; i < inputIndex + inputCount; i++)
			{
				if (text[i] == 95)
					text[i] = 32;
			}
		}
		this.decoder.__n5feceb66ffc86f38d952786c(text, inputIndex, inputCount, output, outputIndex, outputCount, flush, progress);
	}

	internal override int __n5feceb66ffc86f38d952786c(int inputCount)
	{
		return this.decoder.__n5feceb66ffc86f38d952786c(inputCount);
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		this.decoder.__n5feceb66ffc86f38d952786c();
	}
}
