/*
 * Reads and writes a container made of a header, an always-present options section and up to
 * eleven optional sections, in a fixed order. Deserialize first requires the stream to match the
 * CreateDefault table, then reads the header and each optional section only when ActionTable.tnv
 * accepts that section's template. Serialize writes the header, options and every non-null section
 * in the same order, then seeks back and rewrites the header with the length of what followed.
 * Header and options are created in the constructor because both methods use them without null
 * checks.
 */
using System.Runtime.CompilerServices;
using System.IO;
using System;

internal partial class ActionSetRecord : ActionBase
{
	[SpecialName]
	public PackedHeader GetHeader()
	{
		return header;
	}

	[SpecialName]
	public void SetHeader(PackedHeader value)
	{
		header = value;
	}

	[SpecialName]
	public TargetRecord GetTarget()
	{
		return target;
	}

	[SpecialName]
	public void SetTarget(TargetRecord value)
	{
		target = value;
	}

	[SpecialName]
	public OptionsRecord GetOptions()
	{
		return options;
	}

	[SpecialName]
	public void SetOptions(OptionsRecord value)
	{
		options = value;
	}

	[SpecialName]
	public PayloadRecord GetPayload()
	{
		return payload;
	}

	[SpecialName]
	public void SetPayload(PayloadRecord value)
	{
		payload = value;
	}

	[SpecialName]
	public ExtensionRecord GetExtension()
	{
		return extension;
	}

	[SpecialName]
	public void SetExtension(ExtensionRecord value)
	{
		extension = value;
	}

	[SpecialName]
	public DestinationRecord GetDestination()
	{
		return destination;
	}

	[SpecialName]
	public void SetDestination(DestinationRecord value)
	{
		destination = value;
	}

	[SpecialName]
	public FlagsRecord GetFlags()
	{
		return flags;
	}

	[SpecialName]
	public void SetFlags(FlagsRecord value)
	{
		flags = value;
	}

	[SpecialName]
	public HintsRecord GetHints()
	{
		return hints;
	}

	[SpecialName]
	public void SetHints(HintsRecord value)
	{
		hints = value;
	}

	[SpecialName]
	public SerializedRecord GetMetadata()
	{
		return metadata;
	}

	[SpecialName]
	public void SetMetadata(SerializedRecord value)
	{
		metadata = value;
	}

	[SpecialName]
	public SignatureRecord GetSignature()
	{
		return signature;
	}

	[SpecialName]
	public void SetSignature(SignatureRecord value)
	{
		signature = value;
	}

	[SpecialName]
	public FooterRecord GetFooter()
	{
		return footer;
	}

	[SpecialName]
	public void SetFooter(FooterRecord value)
	{
		footer = value;
	}

	[SpecialName]
	public DestinationRecord GetReserved()
	{
		return reserved;
	}

	[SpecialName]
	public void SetReserved(DestinationRecord value)
	{
		reserved = value;
	}

	[SpecialName]
	public FlagsRecord GetTrailer()
	{
		return trailer;
	}

	[SpecialName]
	public void SetTrailer(FlagsRecord value)
	{
		trailer = value;
	}

	/// <summary>
	/// The same table serves two purposes: Deserialize checks it against the stream before reading
	/// anything, and Serialize takes its header from it with tnw().
	/// </summary>
	public static ActionTable CreateDefault()
	{
		ActionTable result = new ActionTable();
		result.tny(15);
		result.tnw((short)0);
		result.tnw(61444);
		return result;
	}

	protected override void Deserialize(BinaryReader reader)
	{
		int num = 6;
		// A stream that fails this first check throws before the header or any section is read.
		if (!ActionTable.tnv(CreateDefault(), reader))
		{
			throw new Exception(LanvoDex.Actions.PdfNamedAction.b("", num));
		}
		GetHeader().__n5feceb66ffc86f38d952786c(reader);
		if (ActionTable.tnv(TargetRecord.abey(), reader))
		{
			SetTarget(new TargetRecord());
			GetTarget().__n5feceb66ffc86f38d952786c(reader);
		}
		GetOptions().__n5feceb66ffc86f38d952786c(reader);
		// Payload is read only when aeor() is true and aeoo() is false, while Serialize writes it
		// whenever it is non-null, so the options values decide whether a written payload is read
		// back.
		if (GetOptions().aeor() && !GetOptions().aeoo())
		{
			SetPayload(new PayloadRecord());
			GetPayload().__n5feceb66ffc86f38d952786c(reader);
		}
		if (ActionTable.tnv(ExtensionRecord.aepe(), reader))
		{
			SetExtension(new ExtensionRecord());
			GetExtension().__n5feceb66ffc86f38d952786c(reader);
		}
		// Destination and Reserved are tested with the same DestinationRecord.pde() template, and
		// Flags and Trailer with the same FlagsRecord.hlz() template, so only their position in
		// this sequence decides which field a matching section fills.
		if (ActionTable.tnv(DestinationRecord.pde(), reader))
		{
			SetDestination(new DestinationRecord());
			GetDestination().__n5feceb66ffc86f38d952786c(reader);
		}
		if (ActionTable.tnv(FlagsRecord.hlz(), reader))
		{
			SetFlags(new FlagsRecord());
			GetFlags().__n5feceb66ffc86f38d952786c(reader);
		}
		if (ActionTable.tnv(HintsRecord.tos(), reader))
		{
			SetHints(new HintsRecord());
			GetHints().__n5feceb66ffc86f38d952786c(reader);
		}
		if (ActionTable.tnv(SerializedRecord.CreateDefault(), reader))
		{
			SetMetadata(new SerializedRecord());
			GetMetadata().__n5feceb66ffc86f38d952786c(reader);
		}
		if (ActionTable.tnv(SignatureRecord.acwc(), reader))
		{
			SetSignature(new SignatureRecord());
			GetSignature().__n5feceb66ffc86f38d952786c(reader);
		}
		if (ActionTable.tnv(FooterRecord.acvz(), reader))
		{
			SetFooter(new FooterRecord());
			GetFooter().__n5feceb66ffc86f38d952786c(reader);
		}
		if (ActionTable.tnv(DestinationRecord.pde(), reader))
		{
			SetReserved(new DestinationRecord());
			GetReserved().__n5feceb66ffc86f38d952786c(reader);
		}
		if (ActionTable.tnv(FlagsRecord.hlz(), reader))
		{
			SetTrailer(new FlagsRecord());
			GetTrailer().__n5feceb66ffc86f38d952786c(reader);
		}
	}

	protected override void Serialize(BinaryWriter writer)
	{
		// The header is rebuilt from CreateDefault on every call, so any header set earlier is
		// discarded before writing.
		SetHeader(CreateDefault().tnw());
		// Remembering the start position lets the header be overwritten in place at the end, which
		// needs a seekable base stream.
		long num = writer.BaseStream.Position;
		GetHeader().__n353767b239099863e13ca954(writer);
		if (GetTarget() != null)
		{
			GetTarget().__n353767b239099863e13ca954(writer);
		}
		// This writing order matches the reading order in Deserialize, section for section.
		GetOptions().__n353767b239099863e13ca954(writer);
		if (GetPayload() != null)
		{
			GetPayload().__n353767b239099863e13ca954(writer);
		}
		if (GetExtension() != null)
		{
			GetExtension().__n353767b239099863e13ca954(writer);
		}
		if (GetDestination() != null)
		{
			GetDestination().__n353767b239099863e13ca954(writer);
		}
		if (GetFlags() != null)
		{
			GetFlags().__n353767b239099863e13ca954(writer);
		}
		if (GetHints() != null)
		{
			GetHints().__n353767b239099863e13ca954(writer);
		}
		if (GetMetadata() != null)
		{
			GetMetadata().__n353767b239099863e13ca954(writer);
		}
		if (GetSignature() != null)
		{
			GetSignature().__n353767b239099863e13ca954(writer);
		}
		if (GetFooter() != null)
		{
			GetFooter().__n353767b239099863e13ca954(writer);
		}
		if (GetReserved() != null)
		{
			GetReserved().__n353767b239099863e13ca954(writer);
		}
		if (GetTrailer() != null)
		{
			GetTrailer().__n353767b239099863e13ca954(writer);
		}
		long num2 = writer.BaseStream.Position;
		writer.BaseStream.Position = num;
		// The stored length is the number of bytes written from the header's start onward, minus
		// 8. For example, a start at 100 and an end at 160 gives 160 - 100 - 8 = 52. The rewritten
		// header must be the same size as the first write, or it would overwrite the section bytes
		// after it.
		GetHeader().Payload(num2 - num - 8L);
		GetHeader().__n353767b239099863e13ca954(writer);
		// Restoring the end position leaves the writer after the whole record, as if the header
		// had not been rewritten.
		writer.BaseStream.Position = num2;
	}

	public ActionSetRecord()
	{
		header = new PackedHeader();
		options = new OptionsRecord();
	}
}
