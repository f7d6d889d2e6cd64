/*
 * Keeps a header block and a payload block and writes or reads them in a fixed order, header
 * first.
 */
using System.IO;
using System.Resources;

internal partial class PersistentState : EntryBase
{
	internal HeaderBlock Header()
	{
		return aigw;
	}

	internal void SetHeader(HeaderBlock A_0)
	{
		aigw = A_0;
	}

	internal PayloadBlock Payload()
	{
		return aigx;
	}

	internal void SetPayload(PayloadBlock A_0)
	{
		aigx = A_0;
	}

	protected override void Deserialize(BinaryReader A_0)
	{
		Header().__n5feceb66ffc86f38d952786c(A_0);
		// A reader that is not a StatusRecord leaves this null, so agig throws; its value reaches
		// the payload via pfj before the payload reads.
		StatusRecord statusRecord = A_0 as StatusRecord;
		Payload().pfj(statusRecord.agig());
		Payload().__n5feceb66ffc86f38d952786c(A_0);
	}

	protected override void Serialize(BinaryWriter A_0)
	{
		Header().__n353767b239099863e13ca954(A_0);
		Payload().__n353767b239099863e13ca954(A_0);
	}

	public PersistentState()
	{
		aigw = new HeaderBlock();
		aigx = new PayloadBlock();
	}
}
