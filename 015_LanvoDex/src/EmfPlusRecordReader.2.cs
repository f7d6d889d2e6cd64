/*
 * Collects the bytes of one object, which may be split over several continued records, into a
 * memory buffer. Once the object is complete, it hands the buffer to an EmfPlusObjectReader and
 * stores the result in the context under the record's id. The buffer, id, type, expected total
 * size and continuing flag persist between ProcessRecords calls, so consecutive calls for the same
 * object append their chunks in arrival order.
 */
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class EmfPlusRecordReader
{
	private readonly MetafileContext context;
	private int totalSize;
	private MemoryStream buffer;
	private int objectId;
	private EmfPlusObjectType objectType;
	private bool isContinuing;

	public EmfPlusRecordReader(MetafileContext context)
	{
		this.context = context;
	}

	private RecordCursor Cursor
	{
		get { return context.uqk(); }
	}

	private RecordReader Reader
	{
		get { return context.uql(); }
	}

	public void ProcessRecords()
	{
		bool continued = Cursor.ood().adpa(0);
		EmfPlusObjectType type = (EmfPlusObjectType)Cursor.ood().adpa(1, 7);
		int id = Cursor.ood().adpa(8, 15);
		// A new object starts here, and its id and type come from this first record; later
		// continued records do not change them.
		if (!isContinuing)
		{
			buffer = new MemoryStream();
			objectId = id;
			objectType = type;
			if (continued)
			{
				isContinuing = true;
				totalSize = Reader.ReadInt32();
				// The leading four bytes are the total size just read, so they are subtracted from
				// the record's data length.
				byte[] firstChunk = Reader.ReadBytes(Cursor.ooe() - 4);
				buffer.Write(firstChunk, 0, firstChunk.Length);
				return;
			}
			totalSize = Cursor.ooe();
			byte[] data = Reader.ReadBytes(Cursor.ooe());
			buffer.Write(data, 0, data.Length);
			ReadBufferedObject();
			return;
		}
		// Each later chunk repeats a four-byte size, which is read and dropped.
		Reader.ReadInt32();
		byte[] chunk = Reader.ReadBytes(Cursor.ooe() - 4);
		buffer.Write(chunk, 0, chunk.Length);
		// The object is finished when the buffer reaches the expected size, or when a record
		// arrives without the continued flag, even if the data is short.
		if (continued && buffer.Length < totalSize)
		{
			return;
		}
		ReadBufferedObject();
	}

	private void ReadBufferedObject()
	{
		buffer.Position = 0L;
		EmfPlusObjectReader objectReader = new EmfPlusObjectReader(buffer, context);
		object obj = objectReader.ReadObject(objectType, (int)buffer.Length);
		if (obj == null)
		{
			return;
		}
		context.uqm().adou(objectId, obj);
		DataUtils.DisposeStream(buffer);
		buffer = null;
		isContinuing = false;
	}
}
