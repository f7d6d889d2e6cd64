/*
 * Writes a 16-bit tag, then passes the writer to the payload only when that tag is non-zero.
 * Reading a non-zero tag also sets IsActive to false before passing the reader to the payload.
 */
using System.IO;

internal class FlaggedRecord : BinaryRecord
{
	private short tag;

	private zq payload = new zq();

	private bool isActive = true;

	public bool IsActive
	{
		get
		{
			return isActive;
		}
		set
		{
			isActive = value;
		}
	}

	internal short Tag
	{
		get
		{
			return tag;
		}
		set
		{
			tag = value;
		}
	}

	internal zq Payload
	{
		get
		{
			return payload;
		}
		set
		{
			payload = value;
		}
	}

	protected override void ReadFields(BinaryReader reader)
	{
		Tag = reader.ReadInt16();
		// A zero tag means nothing else was written, so reading stops after the two tag bytes.
		if (Tag != 0)
		{
			isActive = false;
			Payload.ᜉ(reader);
		}
	}

	protected override void WriteFields(BinaryWriter writer)
	{
		writer.Write(Tag);
		if (Tag != 0)
		{
			Payload.ᜉ(writer);
		}
	}
}
