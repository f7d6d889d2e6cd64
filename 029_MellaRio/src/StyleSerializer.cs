/*
 * Builds the payload of record 479 from page-setup headers and footers. The three parts of each
 * first-page, even-page and default header or footer are joined into one string. The size is 26
 * bytes (2 flag bytes plus six 4-byte length prefixes or markers) plus 2 bytes per character. When
 * all six strings are empty, the buffer is returned all zeros.
 */
using System;

internal class StyleSerializer : BiffRecord
{
	internal StyleSerializer()
	{
		recordId = 479;
	}

	internal void SerializeStyle(PageSetup2 A_0)
	{
		string text = A_0.GetFirstPageHeader(0) + A_0.GetFirstPageHeader(1) + A_0.GetFirstPageHeader(2);
		string text2 = A_0.GetFirstPageFooter(0) + A_0.GetFirstPageFooter(1) + A_0.GetFirstPageFooter(2);
		string text3 = A_0.GetEvenPageHeader(0) + A_0.GetEvenPageHeader(1) + A_0.GetEvenPageHeader(2);
		string text4 = A_0.GetEvenPageFooter(0) + A_0.GetEvenPageFooter(1) + A_0.GetEvenPageFooter(2);
		string text5 = A_0.GetHeader(0) + A_0.GetHeader(1) + A_0.GetHeader(2);
		string text6 = A_0.GetFooter(0) + A_0.GetFooter(1) + A_0.GetFooter(2);
		// For example, a default header "AB" with everything else empty gives 26 + 4 = 30 bytes.
		int num = 26 + 2 * text.Length + 2 * text2.Length + 2 * text3.Length + 2 * text4.Length + 2 * text5.Length + 2 * text6.Length;
		data = new byte[num];
		if (text.Length <= 0 && text2.Length <= 0 && text3.Length <= 0 && text4.Length <= 0 && text5.Length <= 0 && text6.Length <= 0)
		{
			return;
		}
		// The flag bits are 1 for different odd/even, 2 for different first page, 4 for scale with
		// document and 8 for align with margins; byte 1 stays zero.
		byte b = 0;
		if (A_0.DifferentOddEven())
		{
			b |= 1;
		}
		if (A_0.DifferentFirst())
		{
			b |= 2;
		}
		if (A_0.ScaleWithDocument())
		{
			b |= 4;
		}
		if (A_0.AlignWithMargins())
		{
			b |= 8;
		}
		data[0] = b;
		// Strings start at offset 2 in this order: default header, default footer, even header,
		// even footer, first header, first footer. This order differs from the one they were built
		// in. In the "AB" example, the header takes bytes 2-9 and five 0xFF markers fill bytes
		// 10-29.
		int destinationIndex = 2;
		byte[] array = new byte[4]
		{
			byte.MaxValue,
			byte.MaxValue,
			byte.MaxValue,
			byte.MaxValue
		};
		if (text5.Length > 0)
		{
			BinaryCodec.WriteString(data, ref destinationIndex, text5);
		}
		else
		{
			Array.Copy(array, 0, data, destinationIndex, 4);
			destinationIndex += 4;
		}
		if (text6.Length > 0)
		{
			BinaryCodec.WriteString(data, ref destinationIndex, text6);
		}
		else
		{
			Array.Copy(array, 0, data, destinationIndex, 4);
			destinationIndex += 4;
		}
		if (text3.Length > 0)
		{
			BinaryCodec.WriteString(data, ref destinationIndex, text3);
		}
		else
		{
			Array.Copy(array, 0, data, destinationIndex, 4);
			destinationIndex += 4;
		}
		if (text4.Length > 0)
		{
			BinaryCodec.WriteString(data, ref destinationIndex, text4);
		}
		else
		{
			Array.Copy(array, 0, data, destinationIndex, 4);
			destinationIndex += 4;
		}
		if (text.Length > 0)
		{
			BinaryCodec.WriteString(data, ref destinationIndex, text);
		}
		else
		{
			Array.Copy(array, 0, data, destinationIndex, 4);
			destinationIndex += 4;
		}
		if (text2.Length > 0)
		{
			BinaryCodec.WriteString(data, ref destinationIndex, text2);
		}
		else
		{
			Array.Copy(array, 0, data, destinationIndex, 4);
			destinationIndex += 4;
		}
	}
}
