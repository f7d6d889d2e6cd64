/// <summary>
/// Builds the body bytes of a packet tagged 2167 from a CellFormula, in one of three layouts chosen
/// by which write method is called: a layout with up to three optional entries, a layout with two
/// optional texts, or a layout with a single text. Each write method sets Size first and then
/// allocates data to that size, so after any of them data and Size match. ComputeLength and
/// WriteBody test the same three fields in the same order, so the buffer WriteBody allocates fits
/// exactly the entries it appends.
/// </summary>
internal class ChartDataRecord : PacketBase
{
	internal ChartDataRecord()
	{
		Tag(2167);
	}

	internal int ComputeLength(CellFormula formula)
	{
		// 54 is the fixed header; each present entry adds the byte count PairWriter.aate reports
		// for it, so two present entries of 7 and 9 bytes give 70.
		int length = 54;
		if (formula.aomg != null)
		{
			CellReference3 reference = new CellReference3(formula.aonx());
			length += PairWriter.aate(reference, formula.aomw(formula.aonx()));
		}
		if (formula.aomi != null)
		{
			CellReference3 reference = new CellReference3(formula.aoow());
			length += PairWriter.aate(reference, formula.aomw(formula.aoow()));
		}
		if (formula.aomq != null)
		{
			CellReference3 reference = new CellReference3(formula.aopa());
			length += PairWriter.aate(reference, formula.aomw(formula.aopa()));
		}
		return length;
	}

	internal void WriteBody(CellFormula formula)
	{
		base.Size((short)ComputeLength(formula));
		data = new byte[Size()];
		data[0] = 119;
		data[1] = 8;
		int offset = 54;
		// Bytes 14 to 17 hold the formula's aomv value; each of the three entry slots has a
		// one-byte length (18, 26, 34) and, four bytes later, an all-ones word (22, 30, 38).
		System.Array.Copy(System.BitConverter.GetBytes(formula.aomv()), 0, data, 14, 4);
		System.BitConverter.GetBytes(uint.MaxValue).CopyTo(data, 22);
		System.BitConverter.GetBytes(uint.MaxValue).CopyTo(data, 30);
		System.BitConverter.GetBytes(uint.MaxValue).CopyTo(data, 38);
		CellReference3 reference1 = null;
		CellReference3 reference2 = null;
		CellReference3 reference3 = null;
		if (formula.aomg != null)
		{
			reference1 = new CellReference3(formula.aonx());
			// Only the low byte of each entry length is kept, and an absent entry leaves its
			// length byte at 0.
			data[18] = (byte)PairWriter.aate(reference1, formula.aomw(formula.aonx()));
		}
		if (formula.aomi != null)
		{
			reference2 = new CellReference3(formula.aoow());
			data[26] = (byte)PairWriter.aate(reference2, formula.aomw(formula.aoow()));
		}
		if (formula.aomq != null)
		{
			reference3 = new CellReference3(formula.aopa());
			data[34] = (byte)PairWriter.aate(reference3, formula.aomw(formula.aopa()));
		}
		// Entries are appended after the 54-byte header in this order; each aate call returns the
		// next free offset, which the following call starts from.
		if (reference1 != null)
		{
			offset = PairWriter.aate(reference1, formula.aomw(formula.aonx()), data, offset);
		}
		if (reference2 != null)
		{
			offset = PairWriter.aate(reference2, formula.aomw(formula.aoow()), data, offset);
		}
		if (reference3 != null)
		{
			offset = PairWriter.aate(reference3, formula.aomw(formula.aopa()), data, offset);
		}
	}

	internal void WriteCellText(CellFormula formula)
	{
		int offset = 0;
		string firstText = formula.aool();
		string secondText = formula.aoom();
		// 24 is the 18 bytes before the first text plus a 3-byte header for each of the two texts,
		// so null or empty texts add no payload but keep their header slot.
		base.Size(24);
		byte[] firstBytes = null;
		if (firstText != null && firstText != "")
		{
			firstBytes = NameValidator.adjt(firstText);
			base.Size((short)(base.Size() + firstBytes.Length));
		}
		byte[] secondBytes = null;
		if (secondText != null && secondText != "")
		{
			secondBytes = NameValidator.adjt(secondText);
			base.Size((short)(base.Size() + secondBytes.Length));
		}
		data = new byte[base.Size()];
		data[0] = 119;
		data[1] = 8;
		offset = 12;
		// Byte 12 is 2 here and 1 in WriteTextRecord, which is the only marker that differs
		// between the two text layouts.
		data[12] = 2;
		System.Array.Copy(System.BitConverter.GetBytes(formula.aomv()), 0, data, offset + 2, 4);
		offset += 6;
		if (firstText != null && firstText != "")
		{
			// Each text header is a 2-byte character count followed by a flag byte set to 1 when
			// the encoded length differs from the character count; "ab" encoded to 2 bytes gives
			// 0, encoded to 4 bytes gives 1.
			System.Array.Copy(System.BitConverter.GetBytes((ushort)firstText.Length), 0, data, offset, 2);
			if (firstText.Length != firstBytes.Length)
			{
				data[offset + 2] = 1;
			}
			else
			{
				data[offset + 2] = 0;
			}
			System.Array.Copy(firstBytes, 0, data, offset + 3, firstBytes.Length);
			offset += 3 + firstBytes.Length;
		}
		else
		{
			offset += 3;
		}
		if (secondText != null && secondText != "")
		{
			System.Array.Copy(System.BitConverter.GetBytes((ushort)secondText.Length), 0, data, offset, 2);
			if (secondText.Length != secondBytes.Length)
			{
				data[offset + 2] = 1;
			}
			else
			{
				data[offset + 2] = 0;
			}
			System.Array.Copy(secondBytes, 0, data, offset + 3, secondBytes.Length);
			offset += 3 + secondBytes.Length;
		}
		else
		{
			offset += 3;
		}
	}

	internal void WriteTextRecord(CellFormula formula)
	{
		int offset = 0;
		string text = formula.aomz();
		// Null or empty text becomes an empty string so the record still carries a zero-length
		// text.
		if (text == null || text.Length == 0)
		{
			text = "";
		}
		byte[] textBytes = NameValidator.adjt(text);
		// The text starts at byte 23: aoon at 18, byte 19 left zero, character count at 20 and 21,
		// and the flag at 22, so 18 plus 5 covers everything before it.
		base.Size((short)(5 + textBytes.Length + 18));
		data = new byte[base.Size()];
		data[0] = 119;
		data[1] = 8;
		offset = 12;
		data[12] = 1;
		System.Array.Copy(System.BitConverter.GetBytes(formula.aomv()), 0, data, offset + 2, 4);
		offset += 6;
		data[offset] = formula.aoon();
		offset += 2;
		System.Array.Copy(System.BitConverter.GetBytes((ushort)text.Length), 0, data, offset, 2);
		offset += 2;
		if (text.Length != textBytes.Length)
		{
			data[offset++] = 1;
		}
		else
		{
			data[offset++] = 0;
		}
		System.Array.Copy(textBytes, 0, data, offset, textBytes.Length);
	}

	internal void Reset(CellFormula formula)
	{
	}
}
