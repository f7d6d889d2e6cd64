/*
 * Reads and writes a record made of a FormatBlock header followed by two long values, an offset
 * and a length. Reading first requires CommandToken.srq to accept the stream against the token
 * from CreateDefaultHeader, then loads the header and copies its eqn value into Position. Writing
 * refuses a Position of -1, replaces Position with the default token's srs value and stores it in
 * the header before writing it.
 */
using System;
using System.IO;
using LanvoDex.Annotations;

internal class FileRecord2 : RecordBase2
{
	private FormatBlock header;

	private long dataOffset;

	private long dataLength;

	private short position;

	internal FormatBlock Header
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

	internal long DataOffset
	{
		get
		{
			return dataOffset;
		}
		set
		{
			dataOffset = value;
		}
	}

	internal long DataLength
	{
		get
		{
			return dataLength;
		}
		set
		{
			dataLength = value;
		}
	}

	internal short Position
	{
		get
		{
			return position;
		}
		set
		{
			position = value;
		}
	}

	public static CommandToken CreateDefaultHeader()
	{
		CommandToken token = new CommandToken();
		token.srs((short)0);
		token.srs(61448);
		token.srs(8L);
		return token;
	}

	protected override void ReadRecord(BinaryReader reader)
	{
		int messageId = 4;
		if (!CommandToken.srq(CreateDefaultHeader(), reader))
		{
			throw new Exception(Pdf3DActivation.b("", messageId));
		}
		Header.__n5feceb66ffc86f38d952786c(reader);
		Position = Header.eqn();
		DataOffset = BinaryHelper.ddc(reader);
		DataLength = BinaryHelper.ddc(reader);
	}

	protected override void WriteRecord(BinaryWriter writer)
	{
		int messageId = 7;
		if (Position == -1)
		{
			throw new ArgumentException(Pdf3DActivation.b("", messageId));
		}
		Position = CreateDefaultHeader().srs();
		Header.eqn(Position);
		Header.__n353767b239099863e13ca954(writer);
		BinaryHelper.ddb(writer, DataOffset);
		BinaryHelper.ddb(writer, DataLength);
	}

	public FileRecord2()
	{
		header = new FormatBlock();
		// -1 marks a record that has not been read or given a position yet, which WriteRecord
		// rejects with an ArgumentException.
		position = -1;
	}
}
