/*
 * Reads and writes a fixed table of 18 optional UTF-16 strings held in wwl, after a three-value
 * header that reading checks and writing emits.
 */
using System;
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class PageList : RecordBase
{
	internal string[] Pages
	{
		get
		{
			return wwl;
		}
		set
		{
			wwl = value;
		}
	}

	protected override void ReadPages(BinaryReader reader)
	{
		int num3 = '\u0010';
		// The header must be 65535, 18, 0 in that order, or reading throws.
		if (BinaryHelper.hwi(reader) != 65535 || BinaryHelper.hwi(reader) != 18 || BinaryHelper.hwi(reader) != 0)
		{
			throw new Exception(PdfNamedAction.b("\u001f\u0015\u0014R\u0004\u001d\u0005\u0016\u0007~\u001bS\u001cw\u001b\u0004\u0014\u0019uS/àã\u0015ß\u0016YÈá÷RLS\u0003\u0001ê\b\u0011\u001e\n\u0016N_BR]XRH\u001d\u0003\u0003YW+", num3));
		}
		for (int num2 = 0; num2 < 18; num2++)
		{
			int num = BinaryHelper.hwi(reader);
			// A zero length leaves the slot untouched, which is null on a new instance; otherwise
			// the length counts characters of two bytes each.
			if (num != 0)
			{
				byte[] bytes = reader.ReadBytes(num * 2);
				wwl[num2] = Encoding.Unicode.GetString(bytes);
			}
		}
	}

	protected override void WritePages(BinaryWriter writer)
	{
		int num2 = 19;
		BinaryHelper.hwg(writer, 65535);
		BinaryHelper.hwg(writer, 18);
		BinaryHelper.hwg(writer, 0);
		wwl[6] = PdfNamedAction.b("", num2);
		wwl[7] = PdfNamedAction.b("", num2);
		for (int num3 = 0; num3 < 18; num3++)
		{
			// Null slots are written as length 0 and so read back as unset.
			if (wwl[num3] == null)
			{
				BinaryHelper.hwg(writer, 0);
			}
			else
			{
				BinaryHelper.hwg(writer, wwl[num3].Length);
				writer.Write(Encoding.Unicode.GetBytes(wwl[num3]));
			}
		}
	}

	public PageList()
	{
		wwl = new string[18];
	}
}
