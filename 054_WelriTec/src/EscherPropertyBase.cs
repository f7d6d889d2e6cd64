// One entry of an Office drawing property table (the .doc OPT record's FOPTE): property id, blip-id flag, written by the entry kinds (FlaggedRecord simple value, BinaryBlip complex data).
using System.IO;

internal abstract class EscherPropertyBase
{
	private int id;

	private bool isBlipId;

	internal EscherPropertyBase(int id, bool isBlipId)
	{
		this.id = id;
		this.isBlipId = isBlipId;
	}

	internal int Id()
	{
		return id;
	}

	internal void Id(int value)
	{
		id = value;
	}

	internal int GetId()
	{
		return id;
	}

	internal bool IsBlipId()
	{
		return isBlipId;
	}

	internal abstract void Write(Stream stream);

	internal abstract EscherPropertyBase Clone();
}
