/*
 * Holds one record body made of a header, a length value and four data blocks. It reads and writes
 * these parts in the same fixed order. ReadBody replaces every part with a new object filled from
 * the reader. WriteBody writes whatever parts are currently held, so each must be set first or
 * writing throws on a null part.
 */
using System.IO;

internal class RecordBlock : RecordBase
{
	private RecordHeader header;

	/// <summary>
	/// This value is stored as read and written back unchanged; nothing here recomputes it from the
	/// blocks.
	/// </summary>
	private int length;

	private DataBlock primary;

	private DataBlock secondary;

	private DataBlock tertiary;

	private DataBlock trailer;

	internal RecordHeader Header
	{
		get
		{
			return header;
		}
		set
		{
			header = value;
		}
	}

	internal int Length
	{
		get
		{
			return length;
		}
		set
		{
			length = value;
		}
	}

	internal DataBlock Primary
	{
		get
		{
			return primary;
		}
		set
		{
			primary = value;
		}
	}

	internal DataBlock Secondary
	{
		get
		{
			return secondary;
		}
		set
		{
			secondary = value;
		}
	}

	internal DataBlock Tertiary
	{
		get
		{
			return tertiary;
		}
		set
		{
			tertiary = value;
		}
	}

	internal DataBlock Trailer
	{
		get
		{
			return trailer;
		}
		set
		{
			trailer = value;
		}
	}

	/// <summary>
	/// These reads must follow the same order as the writes in WriteBody, or every later field
	/// would be read from the wrong place.
	/// </summary>
	protected override void ReadBody(BinaryReader reader)
	{
		Header = new RecordHeader();
		Header.__n5feceb66ffc86f38d952786c(reader);
		Length = BinaryHelper.hxr(reader);
		Primary = new DataBlock();
		Primary.__n5feceb66ffc86f38d952786c(reader);
		Secondary = new DataBlock();
		Secondary.__n5feceb66ffc86f38d952786c(reader);
		Tertiary = new DataBlock();
		Tertiary.__n5feceb66ffc86f38d952786c(reader);
		Trailer = new DataBlock();
		Trailer.__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void WriteBody(BinaryWriter writer)
	{
		Header.__n06de973bb45531d52cdbd483(writer);
		BinaryHelper.hxp(writer, Length);
		Primary.__n06de973bb45531d52cdbd483(writer);
		Secondary.__n06de973bb45531d52cdbd483(writer);
		Tertiary.__n06de973bb45531d52cdbd483(writer);
		Trailer.__n06de973bb45531d52cdbd483(writer);
	}
}
