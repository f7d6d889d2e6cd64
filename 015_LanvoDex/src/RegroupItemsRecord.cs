/*
 * Builds a header from fixed values and throws while reading when aes.ᜀ rejects the stream against
 * it. Writing copies that header and stores the count of ᜃ() as a short.
 */
using System;
using System.IO;
using LanvoDex.Actions;

internal class RegroupItemsRecord : oy
{
	public static aes CreateHeader()
	{
		aes header = new aes();
		header.ᜃ(0);
		header.ᜁ(61720);
		return header;
	}

	protected override void ᜁ(BinaryReader reader)
	{
		if (!aes.ᜀ(CreateHeader(), reader))
		{
			throw new Exception(PdfNamedAction.b("", 5));
		}
	}

	protected override sprṔ ᜀ()
	{
		sprṔ header = CreateHeader().ᜁ();
		header.ᜀ((short)ᜃ().Count);
		return header;
	}

	protected override BinaryRecord ᜁ()
	{
		return new sprạ();
	}
}
