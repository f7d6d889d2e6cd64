/*
 * Reads and writes a record made of a header, a 16-byte first identifier, an optional 16-byte
 * second identifier, a trailer record and a data block. On read, the header's instance value
 * decides whether the second identifier is present and what padding is subtracted from the stored
 * length. On write, ResolveCode sets the code in the key from which identifiers are set.
 * Subclasses override the codes, the padding and the header check.
 */
using System;
using System.IO;

internal partial class ExtendedRecord3 : RecordBase2
{
	internal  TrailerRecord Trailer()
	{
		return this.trailer;
	}
	
	internal ExtendedRecord3()
	{
		this.SetKey(new ByteBuffer6());
		this.trailer = new TrailerRecord();
	}
	
	/// <summary>
	/// Builds the key pattern that ValidateHeader matches the stream against. The values 0x3d4 and
	/// 0x3d5 equal the codes 980 and 981.
	/// </summary>
	public static KeyCollection2 CreateBuilder()
	{
		KeyCollection2 builder = new KeyCollection2();
		builder.SetAltShort((short) 0);
		builder.AddShort(0x3d4);
		builder.AddShort(0x3d5);
		builder.SetInt(0xf01a);
		return builder;
	}
	
	protected override  void Deserialize(BinaryReader reader)
	{
		this.ValidateHeader(reader);
		this.GetHeader().Read(reader);
		this.SetUid1(reader.ReadBytes(0x10));
		if (this.IsExtended())
		{
			this.SetUid2(reader.ReadBytes(0x10));
		}
		this.Trailer().Read(reader);
		// The data size is the header length minus the padding. For example, a length of 150 with
		// instance 980 reads 150 - 50 = 100 bytes.
		this.SetData(reader.ReadBytes((int) (this.GetHeader().GetLength() - this.GetPadding())));
	}
	
	protected override  void Serialize(BinaryWriter writer)
	{
		KeyCollection2 builder;
		long headerPosition;
		long dataStart;
		long dataEnd;
		builder = ExtendedRecord3.CreateBuilder();
		builder.SetShort(this.ResolveCode());
		this.SetKey(builder.BuildKey());
		headerPosition = writer.BaseStream.Position;
		this.GetHeader().Write(writer);
		if (this.GetUid1() != null)
		{
			writer.Write(this.GetUid1());
		}
		if (this.GetUid2() != null)
		{
			writer.Write(this.GetUid2());
		}
		this.Trailer().Write(writer);
		dataStart = writer.BaseStream.Position;
		writer.Write(this.GetData());
		dataEnd = writer.BaseStream.Position;
		// The length is known only after the data is written, so the header is written a second
		// time over the first copy. The position then returns to the end.
		writer.BaseStream.Position = headerPosition;
		this.GetHeader().SetLength((dataEnd - dataStart) + this.GetPadding());
		this.GetHeader().Write(writer);
		writer.BaseStream.Position = dataEnd;
	}
	
	protected virtual  short ResolveCode()
	{
		// The code is 981 only when both identifiers are set. On read, that code is what makes
		// IsExtended read the second identifier.
		if (this.GetUid1() != null && this.GetUid2() != null)
		{
			return 981;
		}
		else
		{
			return 980;
		}
	}
	
	protected virtual  int GetPadding()
	{
		if (this.GetHeader().GetInstance() != 980)
		{
			return 66;
		}
		else
		{
			return 50;
		}
	}
	
	protected override  bool IsExtended()
	{
		return this.GetHeader().GetInstance() == 981;
	}
	
	protected override  void ValidateHeader(BinaryReader reader)
	{
		int num = 12;
		if (!KeyCollection2.MatchesStream(ExtendedRecord3.CreateBuilder(), reader))
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
	}
}
