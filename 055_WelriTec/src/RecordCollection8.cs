/*
 * Subclass of sprᴈ, built with 8, whose reader override creates sprᤥ objects from a BinaryReader.
 */
using System.IO;

internal class RecordCollection8 : sprᴈ
{
	internal RecordCollection8()
		: base(8)
	{
	}

	protected override object ᜀ(BinaryReader reader)
	{
		return new sprᤥ(reader);
	}

	internal void ᜀ(sprᷡ source)
	{
		ᜀ(source, this);
	}
}
