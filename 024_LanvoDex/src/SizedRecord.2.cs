/*
 * Reads and writes a record that opens with the CreateSignature token, followed by a header block
 * and a body built from two header values. On write, the header goes out first as a placeholder
 * and is rewritten once the byte length is known.
 */
using System.IO;
using LanvoDex.Annotations;

internal class SizedRecord : RecordBase2
{
	private BooleanOptions body;

	private FormatBlock header;

	internal BooleanOptions Body()
	{
		return body;
	}

	internal void Body(BooleanOptions value)
	{
		body = value;
	}

	internal FormatBlock Header()
	{
		return header;
	}

	internal void Header(FormatBlock value)
	{
		header = value;
	}

	public SizedRecord()
	{
		header = new FormatBlock();
	}

	public static CommandToken CreateSignature()
	{
		CommandToken result = new CommandToken();
		result.srs((short)3);
		result.srs(61730);
		return result;
	}

	protected override void ReadContent(BinaryReader reader)
	{
		if (!CommandToken.srq(CreateSignature(), reader))
		{
			throw new global::System.Exception(Pdf3DActivation.b("\u001eH\0\0.H\0\0\a\u0002", 4));
		}
		Header().__n5feceb66ffc86f38d952786c(reader);
		// The body can only be built after the header is read, because both constructor arguments
		// come from it.
		Body(new BooleanOptions((int)Header().eqo(), (int)Header().eqn()));
		Body().__n5feceb66ffc86f38d952786c(reader);
	}

	protected override void WriteContent(BinaryWriter writer)
	{
		Header(CreateSignature().srs());
		// This count is replaced below by the byte length minus 8 before the final header write.
		// Body must be set beforehand, because the constructor leaves it null.
		Header().eqn((short)Body().srj().Count);
		long position = writer.BaseStream.Position;
		Header().__n353767b239099863e13ca954(writer);
		Body().__n353767b239099863e13ca954(writer);
		long position2 = writer.BaseStream.Position;
		writer.BaseStream.Position = position;
		Header().eqn(position2 - position - 8);
		Header().__n353767b239099863e13ca954(writer);
		writer.BaseStream.Position = position2;
	}
}
