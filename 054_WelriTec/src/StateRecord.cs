/*
 * Stores an index, a flag word and four CupidByTag values as six 32-bit integers, and rebuilds a
 * CupidByTag from them; reading and writing use the same field order.
 */
using System.IO;

internal partial class StateRecord : SerializableRecord
{
	internal StateRecord()
		: base(ElementKind2.StateRecord, 1)
	{
	}

	internal StateRecord(int index, int nFlags, CupidByTag cupidByTag)
		: this()
	{
		_index = index;
		_nFlags = nFlags;
		if (cupidByTag != null)
		{
			_nWdDocUserId = cupidByTag._nDocUserId;
			_nWdUserId = cupidByTag._nUserId;
			_nWdPropMask = cupidByTag._nPropMask;
			_nWdId = cupidByTag._nId;
		}
		else
		{
			// With no CupidByTag, both user ids become 0 and the mask and id become -1.
			_nWdDocUserId = 0;
			_nWdUserId = 0;
			_nWdPropMask = -1;
			_nWdId = -1;
		}
	}

	protected override void ReadContents(BinaryReader reader)
	{
		_index = reader.ReadInt32();
		_nWdDocUserId = reader.ReadInt32();
		_nWdUserId = reader.ReadInt32();
		// On disk the flags come between the user id and the mask, unlike the constructor's
		// assignment order.
		_nFlags = reader.ReadInt32();
		_nWdPropMask = reader.ReadInt32();
		_nWdId = reader.ReadInt32();
	}

	protected override void WriteContents(BinaryWriter writer)
	{
		writer.Write(_index);
		writer.Write(_nWdDocUserId);
		writer.Write(_nWdUserId);
		writer.Write(_nFlags);
		writer.Write(_nWdPropMask);
		writer.Write(_nWdId);
	}

	internal CupidByTag RetrieveCupidByTag()
	{
		// Builds a fresh CupidByTag on each call.
		return new CupidByTag(_nWdDocUserId, _nWdUserId, _nWdPropMask, _nWdId);
	}
}
