/*
 * Rebuilds an EMF+ object that may span several continued records into one buffer, then decodes it
 * with EmfPlusPlayer and registers the result under its object id. The collecting flag carries
 * state between calls, so CollectRecords must see the parts in stream order.
 */
using System.IO;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class MetafileRecordCollector
{
	private readonly RenderContext context;

	private int totalSize;

	private MemoryStream buffer;

	private int objectId;

	private EmfPlusObjectType objectType;

	private bool collecting;

	public MetafileRecordCollector(RenderContext context)
	{
		this.context = context;
	}

	private PlayerState State
	{
		get { return context.ResourceLoader; }
	}

	private BinaryRecordReader Reader
	{
		get { return context.ResourceCache; }
	}

	public void CollectRecords()
	{
		bool continued = State.Flags.GetBit(0);
		EmfPlusObjectType recordType = (EmfPlusObjectType)State.Flags.GetBits(1, 7);
		int recordId = State.Flags.GetBits(8, 15);
		// Later parts keep the id and type of the first part; their leading Int32 is read and
		// dropped.
		if (collecting)
		{
			Reader.ReadInt32();
			byte[] part = Reader.ReadBytes(State.DataSize - 4);
			buffer.Write(part, 0, part.Length);
			// Collection ends when the continued bit clears or the announced total has arrived.
			if (!continued || buffer.Length >= totalSize)
			{
				PlayObject();
			}
			return;
		}
		buffer = new MemoryStream();
		objectId = recordId;
		objectType = recordType;
		if (continued)
		{
			collecting = true;
			// Only the first continued part carries the total size ahead of its data.
			totalSize = Reader.ReadInt32();
			byte[] first = Reader.ReadBytes(State.DataSize - 4);
			buffer.Write(first, 0, first.Length);
			return;
		}
		totalSize = State.DataSize;
		byte[] data = Reader.ReadBytes(State.DataSize);
		buffer.Write(data, 0, data.Length);
		PlayObject();
	}

	private void PlayObject()
	{
		buffer.Position = 0L;
		EmfPlusPlayer player = new EmfPlusPlayer(buffer, context);
		object obj = player.ReadObject(objectType, (int)buffer.Length);
		if (obj != null)
		{
			context.PathHandler.SetObject(objectId, obj);
		}
		CommonHelpers.DisposeStream(buffer);
		buffer = null;
		collecting = false;
	}
}
