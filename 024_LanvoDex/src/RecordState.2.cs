/*
 * Pairs a header and a body, reading and writing them in that same order so both directions agree
 * on layout.
 */
using System.IO;

internal class RecordState : RecordBase
{
	private RecordHeader header;
	private RecordBody body;

	internal RecordHeader Header
	{
		get
		{
			return this.header;
		}
		set
		{
			this.header = value;
		}
	}

	internal RecordBody Body
	{
		get
		{
			return this.body;
		}
		set
		{
			this.body = value;
		}
	}

	protected override void Read(BinaryReader reader)
	{
		this.Header.__n5feceb66ffc86f38d952786c(reader);
		// The reader must be a FlagSource; otherwise this is null and the next line throws.
		FlagSource flagSource = reader as FlagSource;
		this.Body.psd(flagSource.aigr());
		this.Body.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void Write(BinaryWriter writer)
	{
		this.Header.__n06de973bb45531d52cdbd483(writer);
		this.Body.__n06de973bb45531d52cdbd483(writer);
	}

	public RecordState()
	{
		// Both parts exist from construction, so Read and Write need no prior set.
		this.header = new RecordHeader();
		this.body = new RecordBody();
	}
}
