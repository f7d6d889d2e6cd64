/*
 * Builds drawing records by looking up the record type in a static table of prototype instances
 * and cloning the match, so each read gets its own object and the registered prototypes stay
 * unchanged. The static constructor fills the table once, and a type missing from it is read
 * through the prototype stored under key 65535. Byte-array readers take the type from the UInt16
 * at offset + 2 and move the caller's offset past the record. Stream readers peek at the same
 * header and rewind before the record reads itself.
 */
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[global::System.CLSCompliant(false)]
internal class RecordFactory
{
	/// <summary>
	/// Maps the integer record type to its prototype; it is written only during static construction
	/// and only read afterwards.
	/// </summary>
	private static Dictionary<int, MsoRecordBase> records;

	private RecordFactory()
	{
	}

	/// <summary>
	/// Runs once before the first member is used, so every ReadRecord call sees the full table.
	/// </summary>
	static RecordFactory()
	{
		records = new Dictionary<int, MsoRecordBase>();
		RegisterRecords();
	}

	public static MsoRecordBase ReadRecord(MsoRecordBase parent, MsoRecords type, byte[] data, ref int offset)
	{
		MsoRecordBase recordInstance;
		if (records.ContainsKey((int)type))
		{
			recordInstance = (MsoRecordBase)records[(int)type].Clone();

			recordInstance.dth(data, offset);
			// Moves the caller's offset past the record, its Length plus 8 more bytes; for
			// example, offset 100 and Length 16 give 124, where the next record's type is then
			// read at 126.
			offset += recordInstance.Length + 8;

			return recordInstance;
		}
		else
		{
			recordInstance = (MsoRecordBase)records[65535].Clone();

			recordInstance.dth(data, offset);
			offset += recordInstance.Length + 8;

			return recordInstance;
		}
	}

	public static MsoRecordBase ReadRecord(MsoRecordBase parent, MsoRecords type, byte[] data, ref int offset, IMsoOptions options)
	{
		MsoRecordBase recordInstance;
		if (records.ContainsKey((int)type))
		{
			recordInstance = (MsoRecordBase)records[(int)type].Clone();
		}
		else
		{
			recordInstance = (MsoRecordBase)records[65535].Clone();
		}

		// Options are passed in before the bytes are read, and the parameterless member runs only
		// after reading, so these three calls must stay in this order.
		recordInstance.dth(options);
		recordInstance.dth(data, offset);
		recordInstance.__ne629fa6598d732768f7c726b();

		offset += recordInstance.Length + 8;

		return recordInstance;
	}

	public static MsoRecordBase ReadRecord(MsoRecordBase parent, byte[] data, ref int offset)
	{
		return ReadRecord(parent, (MsoRecords)System.BitConverter.ToUInt16(data, offset + 2), data, ref offset);
	}

	public static MsoRecordBase ReadRecord(MsoRecordBase parent, byte[] data, ref int offset, IMsoOptions options)
	{
		return ReadRecord(parent, (MsoRecords)System.BitConverter.ToUInt16(data, offset + 2), data, ref offset, options);
	}

	public static MsoRecordBase ReadRecord(MsoRecordBase parent, System.IO.Stream stream)
	{
		byte[] recordHeaderBytes = new byte[4];
		stream.Read(recordHeaderBytes, 0, 4);

		// Rewinding by 4 leaves the stream at the record start so the record reads its own header;
		// the stream must therefore support seeking.
		stream.Position -= 4;

		return ReadRecord(parent, (MsoRecords)System.BitConverter.ToUInt16(recordHeaderBytes, 2), stream);
	}

	public static MsoRecordBase ReadRecord(MsoRecordBase parent, MsoRecords type, System.IO.Stream stream)
	{
		MsoRecordBase recordInstance;

		if (records.ContainsKey((int)type))
		{
			recordInstance = (MsoRecordBase)records[(int)type].Clone();
		}
		else
		{
			recordInstance = (MsoRecordBase)records[65535].Clone();
		}

		// Only the stream is passed here; unlike the byte-array path, no offset is returned, so
		// the caller relies on the stream's own position after this read.
		recordInstance.__nef2d127de37b942baad06145(stream);
		return recordInstance;
	}

	public static MsoRecordBase ReadRecord(MsoRecordBase parent, System.IO.Stream stream, IMsoOptions options)
	{
		byte[] recordHeaderBytes = new byte[4];
		stream.Read(recordHeaderBytes, 0, 4);
		stream.Position -= 4;

		return ReadRecord(parent, (MsoRecords)System.BitConverter.ToUInt16(recordHeaderBytes, 2), stream, options);
	}

	public static MsoRecordBase ReadRecord(MsoRecordBase parent, MsoRecords type, System.IO.Stream stream, IMsoOptions options)
	{
		MsoRecordBase recordInstance;
		if (records.ContainsKey((int)type))
		{
			recordInstance = (MsoRecordBase)records[(int)type].Clone();
		}
		else
		{
			recordInstance = (MsoRecordBase)records[65535].Clone();
		}

		// Same order as the byte-array overload: options first, then reading from the stream, then
		// the parameterless member.
		recordInstance.dth(options);

		recordInstance.__nef2d127de37b942baad06145(stream);
		recordInstance.__ne629fa6598d732768f7c726b();
		return recordInstance;
	}

	public static MsoRecordBase FindRecord(MsoRecords type)
	{
		// There is no fallback here, unlike in ReadRecord: the dictionary indexer throws
		// KeyNotFoundException for an unregistered type.
		MsoRecordBase recordInstance = records[(int)type];
		if (recordInstance != null)
		{
			recordInstance = (MsoRecordBase)recordInstance.Clone();
		}
		return recordInstance;
	}

	private static void RegisterRecords()
	{
		// Dictionary.Add throws on a repeated key, so each record type may be registered only
		// once; every prototype is built with a null parent.
		MsoRecordBase handlerObject;

		handlerObject = new RecordTable(null);
		records.Add((int)MsoRecords.msofbtClientTextbox, handlerObject);
		handlerObject = new ShapeRecord3(null);
		records.Add((int)MsoRecords.msofbtSp, handlerObject);
		handlerObject = new SpgrContainer(null);
		records.Add((int)MsoRecords.msofbtSpgrContainer, handlerObject);
		handlerObject = new AnchorRecord(null);
		records.Add((int)MsoRecords.msofbtAnchor, handlerObject);
		handlerObject = new ClientAnchorRecord(null);
		records.Add((int)MsoRecords.msofbtClientAnchor, handlerObject);
		handlerObject = new spr6460(null);
		records.Add((int)MsoRecords.msofbtDgContainer, handlerObject);
		handlerObject = new RegroupItemsRecord(null);
		records.Add((int)MsoRecords.msofbtRegroupItems, handlerObject);
		handlerObject = new DrawingGroupRecord(null);
		records.Add((int)MsoRecords.msofbtDg, handlerObject);
		handlerObject = new DggContainerRecord(null);
		records.Add((int)MsoRecords.msofbtDggContainer, handlerObject);
		handlerObject = new MsoOptRecord(null);
		records.Add((int)MsoRecords.msofbtOPT, handlerObject);
		handlerObject = new CommentOptions(null);
		records.Add((int)MsoRecords.msofbtSpContainer, handlerObject);
		handlerObject = new SplitMenuColorsRecord(null);
		records.Add((int)MsoRecords.msofbtSplitMenuColors, handlerObject);
		handlerObject = new spr6863(null);
		records.Add((int)MsoRecords.msofbtDgg, handlerObject);
		handlerObject = new BlipStoreEntry(null);
		records.Add((int)MsoRecords.msofbtBSE, handlerObject);
		handlerObject = new DrawingGroupRecord2(null);
		records.Add((int)MsoRecords.msofbtSpgr, handlerObject);
		handlerObject = new BlipStoreContainer(null);
		records.Add((int)MsoRecords.msofbtBstoreContainer, handlerObject);
		handlerObject = new ClientDataRecord(null);
		records.Add((int)MsoRecords.msofbtClientData, handlerObject);
		handlerObject = new EmbeddedDataRecord(null);
		// This entry is the fallback that every ReadRecord overload clones for unregistered types,
		// so removing it would make those reads throw.
		records.Add(65535, handlerObject);
		handlerObject = new ChildAnchorRecord(null);
		records.Add((int)MsoRecords.msofbtChildAnchor, handlerObject);
	}
}
