/*
 * Serializes a record made of a nested header object followed by four raw bytes; Read first checks
 * the stream against the fixed template from CreateHeader and throws if it does not match.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class ActionBlock : RecordBase
{
	public ActionBlock()
	{
		afkq = new byte[4];
		afkp = new HeaderWriter();
	}

	public static ObjectHeader CreateHeader()
	{
		ObjectHeader obj = new ObjectHeader();
		obj.uzb(0);
		obj.uyz((short)0);
		obj.uyz(61457);
		obj.uyy(4L);
		return obj;
	}

	protected override void Read(BinaryReader A_0)
	{
		int num = 15;
		if (!ObjectHeader.uyy(CreateHeader(), A_0))
		{
			throw new Exception(PdfNamedAction.b("", num));
		}
		afkp.__n5feceb66ffc86f38d952786c(A_0);
		afkq = A_0.ReadBytes(4);
	}

	protected override void Write(BinaryWriter A_0)
	{
		afkp.__n06de973bb45531d52cdbd483(A_0);
		// The bytes come after the nested object, the same order Read consumes them in.
		A_0.Write(afkq);
	}
}
