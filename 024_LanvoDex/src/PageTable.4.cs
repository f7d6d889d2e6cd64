/*
 * Reads and writes a table of 18 strings kept in the inherited xxc array, behind a three-value
 * header. Deserialize checks the header, then fills each slot whose length is nonzero. Serialize
 * writes the header, sets slots 6 and 7, then writes every slot as a length and UTF-16 text.
 */
using System;
using System.Text;
using System.IO;
using LanvoDex.Actions;

internal class PageTable : RecordBase2
{
	protected override void Deserialize(System.IO.BinaryReader reader)
	{
		// Any header other than 65535, 18, 0 throws before a slot is read.
		if (BinaryHelper.ick(reader) != 65535 || BinaryHelper.ick(reader) != 18 || BinaryHelper.ick(reader) != 0)
		{
			throw new Exception(PdfNamedAction.b("7^0./6<n8467*", 5));
		}
		for (int a = 0; a < 18; a++)
		{
			int b = BinaryHelper.ick(reader);
			if (b != 0)
			{
				// The length counts characters, at two bytes each, so 5 reads 10 bytes.
				byte[] dataBytes = reader.ReadBytes(b * 2);
				xxc[a] = System.Text.Encoding.Unicode.GetString(dataBytes);
			}
		}
	}

	protected override void Serialize(BinaryWriter bw)
	{
		BinaryHelper.ici(bw, 65535);
		BinaryHelper.ici(bw, 18);
		BinaryHelper.ici(bw, 0);
		xxc[6] = PdfNamedAction.b("p]/+0\x82.4-/*:,\x845&6*<", 3);
		xxc[7] = PdfNamedAction.b("p]/+0\x82.4-/*:,\x845&6*<", 3);
		for (int i = 0; i < 18; i++)
		{
			if (xxc[i] == null)
			{
				// A null slot is written as length 0, which Deserialize skips and leaves null.
				BinaryHelper.ici(bw, 0);
			}
			else
			{
				BinaryHelper.ici(bw, xxc[i].Length);
				bw.Write(System.Text.Encoding.Unicode.GetBytes(xxc[i]));
			}
		}
	}

	internal string[] Pages
	{
		get
		{
			return xxc;
		}
		set
		{
			xxc = value;
		}
	}

	public PageTable()
	{
		// The loops assume at least 18 slots, including any array given through Pages.
		xxc = new string[18];
	}
}
