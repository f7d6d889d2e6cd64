/*
 * Builds the payload for a comparison rule record with tag 433. The payload has a token byte, an
 * operator code, two 16-bit formula body lengths, then either 6 zero bytes or the reader's
 * binaryData payload. After that come the first formula's bytes and, for Between or NotBetween,
 * the second formula's bytes. Each formula loses its first 2 bytes when copied.
 */
using System;

internal class CellRecordWriter3 : PacketBase
{
	internal CellRecordWriter3()
	{
		base.Tag(433);
	}

	internal void WriteCellRecord(SegmentReader reader)
	{
		FormulaRecord2 formula = reader.Source;
		int length;
		// The base length is 6 header bytes plus either 6 zero bytes or the binaryData size.
		if (reader.binaryData == null)
		{
			length = 12;
		}
		else
		{
			length = reader.binaryData.Size() + 6;
		}
		int dataLength = 0;
		int altLength = 0;
		TokenKind token = formula.Token;
		MellaRio.ComparisonOperatorType kind = formula.KindValue;
		byte[] data;
		// Ready-made reader.Data forces token Kind1, which in turn resets the operator to None, so
		// byte 1 becomes 0.
		if (reader.Data == null)
		{
			formula.RecomputeParsed();
			data = formula.ParsedFormula();
		}
		else
		{
			token = TokenKind.Kind1;
			data = reader.Data;
		}
		if (token == TokenKind.Kind1)
		{
			kind = MellaRio.ComparisonOperatorType.None;
		}
		// Worked example: with no binaryData and a 10-byte formula, length = 12 + 8 = 20, and
		// dataLength = 8.
		length += data.Length - 2;
		dataLength = data.Length - 2;
		// Only Kind0 with Between or NotBetween carries a second formula. The same test is
		// repeated when copying, so the size and the copied bytes agree.
		if (token == TokenKind.Kind0 && formula.AltParsedFormula() != null && (kind == MellaRio.ComparisonOperatorType.Between || kind == MellaRio.ComparisonOperatorType.NotBetween))
		{
			length += formula.AltParsedFormula().Length - 2;
			altLength = formula.AltParsedFormula().Length - 2;
		}
		this.Size((short)length);
		this.data = new byte[this.Size()];
		int offset = 0;
		// Any other token leaves byte 0 as zero.
		switch (token)
		{
		case TokenKind.Kind0:
			this.data[offset] = 1;
			break;
		case TokenKind.Kind1:
			this.data[offset] = 2;
			break;
		}
		this.data[offset + 1] = CellRecordWriter3.ToTypeCode(kind);
		offset += 2;
		Array.Copy(BitConverter.GetBytes((short)dataLength), 0, this.data, offset, 2);
		Array.Copy(BitConverter.GetBytes((short)altLength), 0, this.data, offset + 2, 2);
		offset += 4;
		if (reader.binaryData == null)
		{
			offset += 6;
		}
		else
		{
			Array.Copy(reader.binaryData.Payload(), 0, this.data, offset, reader.binaryData.Size());
			offset += reader.binaryData.Size();
		}
		Array.Copy(data, 2, this.data, offset, data.Length - 2);
		offset += data.Length - 2;
		if (token == TokenKind.Kind0 && formula.AltParsedFormula() != null && (kind == MellaRio.ComparisonOperatorType.Between || kind == MellaRio.ComparisonOperatorType.NotBetween))
		{
			byte[] alt = formula.AltParsedFormula();
			Array.Copy(alt, 2, this.data, offset, alt.Length - 2);
			offset += alt.Length - 2;
		}
	}

	/// <summary>
	/// Maps the operator to its byte code. None and any value not listed give 0.
	/// </summary>
	internal static byte ToTypeCode(MellaRio.ComparisonOperatorType kind)
	{
		switch (kind)
		{
		case MellaRio.ComparisonOperatorType.Between:
			return 1;
		case MellaRio.ComparisonOperatorType.Equal:
			return 3;
		case MellaRio.ComparisonOperatorType.Greater:
			return 5;
		case MellaRio.ComparisonOperatorType.GreaterOrEqual:
			return 7;
		case MellaRio.ComparisonOperatorType.Less:
			return 6;
		case MellaRio.ComparisonOperatorType.LessOrEqual:
			return 8;
		case MellaRio.ComparisonOperatorType.NotBetween:
			return 2;
		case MellaRio.ComparisonOperatorType.NotEqual:
			return 4;
		default:
			return 0;
		}
	}
}
