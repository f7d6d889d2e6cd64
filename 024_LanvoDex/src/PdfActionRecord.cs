internal partial class PdfActionRecord : RecordBase
{
	public HeaderRecord GetHeader()
	{
		return zgb;
	}

	public void SetHeader(HeaderRecord value)
	{
		zgb = value;
	}

	public StreamRecord GetStream()
	{
		return zgc;
	}

	public void SetStream(StreamRecord value)
	{
		zgc = value;
	}

	public FlagsRecord GetFlags()
	{
		return zgd;
	}

	public void SetFlags(FlagsRecord value)
	{
		zgd = value;
	}

	public AnnotationRecord GetAnnotation()
	{
		return zge;
	}

	public void SetAnnotation(AnnotationRecord value)
	{
		zge = value;
	}

	public DictionaryRecord GetDictionary()
	{
		return zgf;
	}

	public void SetDictionary(DictionaryRecord value)
	{
		zgf = value;
	}

	public PageTreeRecord GetPageTree()
	{
		return zgg;
	}

	public void SetPageTree(PageTreeRecord value)
	{
		zgg = value;
	}

	public ResourcesRecord GetResources()
	{
		return zgh;
	}

	public void SetResources(ResourcesRecord value)
	{
		zgh = value;
	}

	public TrailerRecord GetTrailer()
	{
		return zgi;
	}

	public void SetTrailer(TrailerRecord value)
	{
		zgi = value;
	}

	public OutlineRecord GetOutline()
	{
		return zgj;
	}

	public void SetOutline(OutlineRecord value)
	{
		zgj = value;
	}

	public XrefRecord GetXref()
	{
		return zgk;
	}

	public void SetXref(XrefRecord value)
	{
		zgk = value;
	}

	public CatalogRecord GetCatalog()
	{
		return zgl;
	}

	public void SetCatalog(CatalogRecord value)
	{
		zgl = value;
	}

	public PageTreeRecord GetLink()
	{
		return zgm;
	}

	public void SetLink(PageTreeRecord value)
	{
		zgm = value;
	}

	public ResourcesRecord GetTarget()
	{
		return zgn;
	}

	public void SetTarget(ResourcesRecord value)
	{
		zgn = value;
	}

	/// <summary>
	/// Builds a fresh ActionBuffer from three fixed calls; Deserialize checks the reader against
	/// it, and Serialize takes the header written first from it.
	/// </summary>
	public static ActionBuffer CreateDefault()
	{
		ActionBuffer buffer = new ActionBuffer();
		buffer.ood(15);
		buffer.oob((short)0);
		buffer.oob(61444);
		return buffer;
	}

	/// <summary>
	/// Reads the parts in a fixed order, which must match the order Serialize writes them in; a
	/// part not present keeps its earlier value, which may be null.
	/// </summary>
	protected override void Deserialize(System.IO.BinaryReader reader)
	{
		// The reader is checked against the default buffer before anything is read, and a failed
		// check throws, so no part is filled.
		if (!ActionBuffer.ooa(CreateDefault(), reader))
			throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", 12));

		// No null check is needed because the constructor always creates the header and flags.
		GetHeader().__n19581e27de7ced00ff1ce50b(reader);

		// Each optional part is created and read only when ActionBuffer.ooa returns true for the
		// value from that record type's static method and the reader.
		if (ActionBuffer.ooa(StreamRecord.uys(), reader))
		{
			SetStream(new StreamRecord());
			GetStream().__n19581e27de7ced00ff1ce50b(reader);
		}

		GetFlags().__n19581e27de7ced00ff1ce50b(reader);

		// The annotation has no check on the reader; it is read only when xyf is true and xyc is
		// false on the flags just read.
		if (GetFlags().xyf() && !GetFlags().xyc())
		{
			SetAnnotation(new AnnotationRecord());
			GetAnnotation().__n19581e27de7ced00ff1ce50b(reader);
		}

		if (ActionBuffer.ooa(DictionaryRecord.xys(), reader))
		{
			SetDictionary(new DictionaryRecord());
			GetDictionary().__n19581e27de7ced00ff1ce50b(reader);
		}

		if (ActionBuffer.ooa(PageTreeRecord.lsm(), reader))
		{
			SetPageTree(new PageTreeRecord());
			GetPageTree().__n19581e27de7ced00ff1ce50b(reader);
		}

		if (ActionBuffer.ooa(ResourcesRecord.fhn(), reader))
		{
			SetResources(new ResourcesRecord());
			GetResources().__n19581e27de7ced00ff1ce50b(reader);
		}

		if (ActionBuffer.ooa(TrailerRecord.oow(), reader))
		{
			SetTrailer(new TrailerRecord());
			GetTrailer().__n19581e27de7ced00ff1ce50b(reader);
		}

		if (ActionBuffer.ooa(OutlineRecord.uzd(), reader))
		{
			SetOutline(new OutlineRecord());
			GetOutline().__n19581e27de7ced00ff1ce50b(reader);
		}

		if (ActionBuffer.ooa(XrefRecord.wlk(), reader))
		{
			SetXref(new XrefRecord());
			GetXref().__n19581e27de7ced00ff1ce50b(reader);
		}

		if (ActionBuffer.ooa(CatalogRecord.wlh(), reader))
		{
			SetCatalog(new CatalogRecord());
			GetCatalog().__n19581e27de7ced00ff1ce50b(reader);
		}

		// Uses the same PageTreeRecord.lsm check as the page tree above, so a second passing check
		// in this position fills Link instead.
		if (ActionBuffer.ooa(PageTreeRecord.lsm(), reader))
		{
			SetLink(new PageTreeRecord());
			GetLink().__n19581e27de7ced00ff1ce50b(reader);
		}

		// Likewise repeats the ResourcesRecord.fhn check, and a pass here fills Target.
		if (ActionBuffer.ooa(ResourcesRecord.fhn(), reader))
		{
			SetTarget(new ResourcesRecord());
			GetTarget().__n19581e27de7ced00ff1ce50b(reader);
		}
	}

	/// <summary>
	/// Writes the header, then every non-null part, then goes back to rewrite the header with a
	/// length; the stream must support seeking.
	/// </summary>
	protected override void Serialize(System.IO.BinaryWriter writer)
	{
		// Any header set earlier is replaced, so callers cannot keep their own.
		SetHeader(CreateDefault().oob());
		long start = writer.BaseStream.Position;
		GetHeader().__n19581e27de7ced00ff1ce50b(writer);

		if (GetStream() != null)
			GetStream().__n19581e27de7ced00ff1ce50b(writer);

		// Flags are written with no null check, so they must not have been set to null.
		GetFlags().__n19581e27de7ced00ff1ce50b(writer);

		if (GetAnnotation() != null)
			GetAnnotation().__n19581e27de7ced00ff1ce50b(writer);

		if (GetDictionary() != null)
			GetDictionary().__n19581e27de7ced00ff1ce50b(writer);

		if (GetPageTree() != null)
			GetPageTree().__n19581e27de7ced00ff1ce50b(writer);

		if (GetResources() != null)
			GetResources().__n19581e27de7ced00ff1ce50b(writer);

		if (GetTrailer() != null)
			GetTrailer().__n19581e27de7ced00ff1ce50b(writer);

		if (GetOutline() != null)
			GetOutline().__n19581e27de7ced00ff1ce50b(writer);

		if (GetXref() != null)
			GetXref().__n19581e27de7ced00ff1ce50b(writer);

		if (GetCatalog() != null)
			GetCatalog().__n19581e27de7ced00ff1ce50b(writer);

		if (GetLink() != null)
			GetLink().__n19581e27de7ced00ff1ce50b(writer);

		if (GetTarget() != null)
			GetTarget().__n19581e27de7ced00ff1ce50b(writer);

		// For example, start 100 and end 160 give qil the value 52, the span written minus 8.
		long end = writer.BaseStream.Position;
		writer.BaseStream.Position = start;
		GetHeader().qil(end - start - 8L);
		// This second write must take the same number of bytes as the first, or it would overwrite
		// the start of the parts after it.
		GetHeader().__n19581e27de7ced00ff1ce50b(writer);
		// Moves back to the end so later writes follow this record.
		writer.BaseStream.Position = end;
	}

	/// <summary>
	/// Only header and flags are created here, matching the two parts read and written without null
	/// checks.
	/// </summary>
	public PdfActionRecord()
	{
		zgb = new HeaderRecord();
		zgd = new FlagsRecord();
	}
}
