partial class ContainerRecord : RecordBase
{
	public PackedEntry Header()
	{
		return header;
	}
	public void SetHeader(PackedEntry value)
	{
		header = value;
	}
	public FooterRecord Footer()
	{
		return footer;
	}
	public void SetFooter(FooterRecord value)
	{
		footer = value;
	}
	public BodyRecord Body()
	{
		return body;
	}
	public void SetBody(BodyRecord value)
	{
		body = value;
	}
	public TrailerRecord Trailer()
	{
		return trailer;
	}
	public void SetTrailer(TrailerRecord value)
	{
		trailer = value;
	}
	public MetadataRecord Metadata()
	{
		return metadata;
	}
	public void SetMetadata(MetadataRecord value)
	{
		metadata = value;
	}
	public AnchorRecord Anchor()
	{
		return anchor;
	}
	public void SetAnchor(AnchorRecord value)
	{
		anchor = value;
	}
	public ItemRecord Items()
	{
		return items;
	}
	public void SetItems(ItemRecord value)
	{
		items = value;
	}
	public ExtensionRecord Extension()
	{
		return extension;
	}
	public void SetExtension(ExtensionRecord value)
	{
		extension = value;
	}
	public SignatureRecord Signature()
	{
		return signature;
	}
	public void SetSignature(SignatureRecord value)
	{
		signature = value;
	}
	public TraceRecord Trace()
	{
		return trace;
	}
	public void SetTrace(TraceRecord value)
	{
		trace = value;
	}
	public IndexRecord Index()
	{
		return index;
	}
	public void SetIndex(IndexRecord value)
	{
		index = value;
	}
	public AnchorRecord Prefix()
	{
		return prefix;
	}
	public void SetPrefix(AnchorRecord value)
	{
		prefix = value;
	}
	public ItemRecord Suffix()
	{
		return suffix;
	}
	public void SetSuffix(ItemRecord value)
	{
		suffix = value;
	}
	public static RecordBuilder CreateDefault()
	{
		RecordBuilder builder=new RecordBuilder();
		builder.SetVersion(15);
		builder.SetInstance((short)0);
		builder.SetType(61444);
		return builder;
	}
	protected override void ReadContents(System.IO.BinaryReader reader)
	{
		int key = 8;
		// Fails before any field is read when the next record in the stream does not match this
		// container's default header.
		if (!RecordBuilder.IsNext(CreateDefault(), reader))
		{
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecryptString(@"", key));
		}
		// Header and Body always exist and are always read. Each optional part is created and read
		// only when the next record matches that part's default header, in this fixed order.
		Header().Process(reader);
		if (RecordBuilder.IsNext(FooterRecord.CreateDefault(), reader))
		{
			SetFooter(new FooterRecord());
			Footer().Process(reader);
		}
		Body().Process(reader);
		// Trailer is chosen from the Body just read, not by a header check: it is read only when
		// Body is a group and not a child.
		if (Body().IsGroup() && !Body().IsChild())
		{
			SetTrailer(new TrailerRecord());
			Trailer().Process(reader);
		}
		if (RecordBuilder.IsNext(MetadataRecord.CreateDefault(), reader))
		{
			SetMetadata(new MetadataRecord());
			Metadata().Process(reader);
		}
		if (RecordBuilder.IsNext(AnchorRecord.CreateDefault(), reader))
		{
			SetAnchor(new AnchorRecord());
			Anchor().Process(reader);
		}
		if (RecordBuilder.IsNext(ItemRecord.CreateDefault(), reader))
		{
			SetItems(new ItemRecord());
			Items().Process(reader);
		}
		if (RecordBuilder.IsNext(ExtensionRecord.CreateDefault(), reader))
		{
			SetExtension(new ExtensionRecord());
			Extension().Process(reader);
		}
		if (RecordBuilder.IsNext(SignatureRecord.CreateDefault(), reader))
		{
			SetSignature(new SignatureRecord());
			Signature().Process(reader);
		}
		if (RecordBuilder.IsNext(TraceRecord.CreateDefault(), reader))
		{
			SetTrace(new TraceRecord());
			Trace().Process(reader);
		}
		if (RecordBuilder.IsNext(IndexRecord.CreateDefault(), reader))
		{
			SetIndex(new IndexRecord());
			Index().Process(reader);
		}
		// After Anchor is taken, a second record matching AnchorRecord's header goes into Prefix.
		// In the same way, a second ItemRecord goes into Suffix.
		if (RecordBuilder.IsNext(AnchorRecord.CreateDefault(), reader))
		{
			SetPrefix(new AnchorRecord());
			Prefix().Process(reader);
		}
		if (RecordBuilder.IsNext(ItemRecord.CreateDefault(), reader))
		{
			SetSuffix(new ItemRecord());
			Suffix().Process(reader);
		}
	}
	protected override void WriteContents(System.IO.BinaryWriter writer)
	{
		// Header is rebuilt from CreateDefault on every write, so a value passed to SetHeader does
		// not reach the output.
		SetHeader(CreateDefault().ToHeader());
		// The start position is kept so the header can be rewritten once the total length is
		// known. This needs a seekable stream.
		long start=writer.BaseStream.Position;
		Header().Process(writer);
		// Optional parts are written only when they are non-null, in the same order ReadContents
		// expects them.
		if(Footer()!=null)
		{
			Footer().Process(writer);
		}
		Body().Process(writer);
		if(Trailer()!=null)
		{
			Trailer().Process(writer);
		}
		if(Metadata()!=null)
		{
			Metadata().Process(writer);
		}
		if(Anchor()!=null)
		{
			Anchor().Process(writer);
		}
		if(Items()!=null)
		{
			Items().Process(writer);
		}
		if(Extension()!=null)
		{
			Extension().Process(writer);
		}
		if(Signature()!=null)
		{
			Signature().Process(writer);
		}
		if(Trace()!=null)
		{
			Trace().Process(writer);
		}
		if(Index()!=null)
		{
			Index().Process(writer);
		}
		if(Prefix()!=null)
		{
			Prefix().Process(writer);
		}
		if(Suffix()!=null)
		{
			Suffix().Process(writer);
		}
		long end=writer.BaseStream.Position;
		writer.BaseStream.Position=start;
		// Payload length is the bytes written from start to end, minus 8. For example, start 100
		// and end 140 give a payload of 32.
		Header().Payload(end-start-8L);
		Header().Process(writer);
		// Restoring the position to end lets later writes continue after this record instead of
		// overwriting it.
		writer.BaseStream.Position=end;
	}
	public ContainerRecord()
	{
		// Only header and body are created here because both read and write use them
		// unconditionally. The other parts stay null until they are read or set.
		this.header = new PackedEntry();
		this.body = new BodyRecord();
	}
}
