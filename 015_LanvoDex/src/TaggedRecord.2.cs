/*
 * Binary record holding a 16-bit tag followed by an sprᬒ body, read and written in that same
 * order.
 */
using System.IO;

internal class TaggedRecord : sprᩯ
{
	private ushort tag;

	private sprᬒ body = new sprᬒ();

	protected override void ᜀ(BinaryReader A_0)
	{
		tag = A_0.ReadUInt16();
		body.ᜉ(A_0);
	}

	protected override void ᜀ(BinaryWriter A_0)
	{
		A_0.Write(tag);
		body.ᜉ(A_0);
	}
}
