internal class ChartDataRecord : PacketBase
{
	internal ChartDataRecord()
	{
		ftx(2167);
	}

	internal int ComputeLength(CellFormula formula)
	{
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
		base.ftt((short)ComputeLength(formula));
		ftp = new byte[fts()];
		ftp[0] = 119;
		ftp[1] = 8;
		int offset = 54;
		System.Array.Copy(System.BitConverter.GetBytes(formula.aomv()), 0, ftp, 14, 4);
		System.BitConverter.GetBytes(uint.MaxValue).CopyTo(ftp, 22);
		System.BitConverter.GetBytes(uint.MaxValue).CopyTo(ftp, 30);
		System.BitConverter.GetBytes(uint.MaxValue).CopyTo(ftp, 38);
		CellReference3 reference1 = null;
		CellReference3 reference2 = null;
		CellReference3 reference3 = null;
		if (formula.aomg != null)
		{
			reference1 = new CellReference3(formula.aonx());
			ftp[18] = (byte)PairWriter.aate(reference1, formula.aomw(formula.aonx()));
		}
		if (formula.aomi != null)
		{
			reference2 = new CellReference3(formula.aoow());
			ftp[26] = (byte)PairWriter.aate(reference2, formula.aomw(formula.aoow()));
		}
		if (formula.aomq != null)
		{
			reference3 = new CellReference3(formula.aopa());
			ftp[34] = (byte)PairWriter.aate(reference3, formula.aomw(formula.aopa()));
		}
		if (reference1 != null)
		{
			offset = PairWriter.aate(reference1, formula.aomw(formula.aonx()), ftp, offset);
		}
		if (reference2 != null)
		{
			offset = PairWriter.aate(reference2, formula.aomw(formula.aoow()), ftp, offset);
		}
		if (reference3 != null)
		{
			offset = PairWriter.aate(reference3, formula.aomw(formula.aopa()), ftp, offset);
		}
	}

	internal void WriteCellText(CellFormula formula)
	{
		int offset = 0;
		string firstText = formula.aool();
		string secondText = formula.aoom();
		base.ftt(24);
		byte[] firstBytes = null;
		if (firstText != null && firstText != "")
		{
			firstBytes = NameValidator.adjt(firstText);
			base.ftt((short)(base.fts() + firstBytes.Length));
		}
		byte[] secondBytes = null;
		if (secondText != null && secondText != "")
		{
			secondBytes = NameValidator.adjt(secondText);
			base.ftt((short)(base.fts() + secondBytes.Length));
		}
		ftp = new byte[base.fts()];
		ftp[0] = 119;
		ftp[1] = 8;
		offset = 12;
		ftp[12] = 2;
		System.Array.Copy(System.BitConverter.GetBytes(formula.aomv()), 0, ftp, offset + 2, 4);
		offset += 6;
		if (firstText != null && firstText != "")
		{
			System.Array.Copy(System.BitConverter.GetBytes((ushort)firstText.Length), 0, ftp, offset, 2);
			if (firstText.Length != firstBytes.Length)
			{
				ftp[offset + 2] = 1;
			}
			else
			{
				ftp[offset + 2] = 0;
			}
			System.Array.Copy(firstBytes, 0, ftp, offset + 3, firstBytes.Length);
			offset += 3 + firstBytes.Length;
		}
		else
		{
			offset += 3;
		}
		if (secondText != null && secondText != "")
		{
			System.Array.Copy(System.BitConverter.GetBytes((ushort)secondText.Length), 0, ftp, offset, 2);
			if (secondText.Length != secondBytes.Length)
			{
				ftp[offset + 2] = 1;
			}
			else
			{
				ftp[offset + 2] = 0;
			}
			System.Array.Copy(secondBytes, 0, ftp, offset + 3, secondBytes.Length);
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
		if (text == null || text.Length == 0)
		{
			text = "";
		}
		byte[] textBytes = NameValidator.adjt(text);
		base.ftt((short)(5 + textBytes.Length + 18));
		ftp = new byte[base.fts()];
		ftp[0] = 119;
		ftp[1] = 8;
		offset = 12;
		ftp[12] = 1;
		System.Array.Copy(System.BitConverter.GetBytes(formula.aomv()), 0, ftp, offset + 2, 4);
		offset += 6;
		ftp[offset] = formula.aoon();
		offset += 2;
		System.Array.Copy(System.BitConverter.GetBytes((ushort)text.Length), 0, ftp, offset, 2);
		offset += 2;
		if (text.Length != textBytes.Length)
		{
			ftp[offset++] = 1;
		}
		else
		{
			ftp[offset++] = 0;
		}
		System.Array.Copy(textBytes, 0, ftp, offset, textBytes.Length);
	}

	internal void Reset(CellFormula formula)
	{
	}
}
