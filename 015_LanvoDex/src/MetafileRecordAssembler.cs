/*
 * Rebuilds objects from metafile records whose data may span several records, and stores each
 * finished object in the sink's object table under its id. ReadRecord decodes the header flags,
 * then either starts a new buffer or appends to the pending one. AssembleObject parses the
 * buffered bytes and clears the partial state. The fields carry state from one ReadRecord call to
 * the next, so records must arrive in stream order.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class MetafileRecordAssembler
{
	public void ReadRecord()
	{
		bool isContinued = Header().Flags().Bit(0);
		EmfPlusObjectType objType = (EmfPlusObjectType)Header().Flags().Bits(1, 7);
		int objId = Header().Flags().Bits(8, 15);
		// Follow-up records keep the id and type taken from the first piece, and only their
		// continuation bit is checked.
		if (isPartial) // Have we encountered already a partial object?
		{
			Reader().ReadInt32(); // skip the first 4 bytes
			byte[] buf2 = ReadData(Header().DataSize() - 4);
			// Appends are capped at the declared total: with 100 expected, 90 buffered and 30
			// read, only 10 bytes are written.
			long remaining = Math.Max(0L, expectedLength - buffer.Length);
			buffer.Write(buf2, 0, (int)Math.Min(buf2.Length, remaining));
			if (!isContinued || buffer.Length >= expectedLength)
			{
				AssembleObject();
			}
		}
		else
		{
			buffer = new MemoryStream();
			objectId = objId;
			objectType = objType;
			if (isContinued)
			{
				isPartial = true; // now we have a partial object, and we should not interpret incoming data until it is whole
				expectedLength = Math.Max(0, Reader().ReadInt32()); // total length of the object data
				byte[] buf3 = ReadData(Header().DataSize() - 4);
				buffer.Write(buf3, 0, buf3.Length);
			}
			else
			{
				expectedLength = Math.Max(0, Header().DataSize());
				byte[] buf4 = ReadData(Header().DataSize());
				buffer.Write(buf4, 0, buf4.Length);
				AssembleObject();
			}
		}
	}

	private readonly ActionSink sink;

	private int expectedLength;
	private MemoryStream buffer;
	private int objectId;
	private EmfPlusObjectType objectType;
	private bool isPartial;

	public MetafileRecordAssembler(ActionSink sink)
	{
		this.sink = sink;
	}

	private RecordHeader2 Header()
	{
		return sink.Header();
	}

	private RecordReader Reader()
	{
		return sink.Reader();
	}

	private byte[] ReadData(int count)
	{
		return Reader().ReadBytes(Math.Max(0, count));
	}

	private void AssembleObject()
	{
		buffer.Position = 0;
		MetafileObjectReader objBase = new MetafileObjectReader(buffer, this.sink);
		object obj = objBase.ReadObject(objectType, (int)buffer.Length);
		if (obj != null)
		{
			sink.Objects().Set(objectId, obj);
		}
		NameComparer.Close(buffer);
		buffer = null;
		isPartial = false;
	}
}
