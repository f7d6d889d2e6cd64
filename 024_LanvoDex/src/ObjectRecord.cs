/// <summary>
/// Reads and writes an ordered chain of child records behind a leading entry that must match the
/// one CreateDefault builds, or reading throws. Header and Annotation are always handled; Resource
/// is read only when Annotation.ahsi() is true and ahsf() false; each other child is read only when
/// NumericBuffer.TryReadEntry accepts its class's entry. Each optional child is written only when
/// not null. Dictionary and Array entries are tried twice, filling the plain property, then the
/// Extra one. Writing rebuilds Header from CreateDefault, writes it, writes the children, then
/// seeks back to rewrite it after xrg gets the span minus 8 (108 bytes gives 100).
/// </summary>
internal class ObjectRecord : Node
{
	public EntryRecord Header { get; set; }

	public ContentRecord Content { get; set; }

	public AnnotationRecord Annotation { get; set; }

	public ResourceRecord Resource { get; set; }

	public TrailerRecord Trailer { get; set; }

	public DictionaryRecord Dictionary { get; set; }

	public ArrayRecord Array { get; set; }

	public FontRecord Font { get; set; }

	public StreamRecord Stream { get; set; }

	public NameRecord NameEntry { get; set; }

	public ReferenceRecord Reference { get; set; }

	public DictionaryRecord DictionaryExtra { get; set; }

	public ArrayRecord ArrayExtra { get; set; }

	public static NumericBuffer CreateDefault()
	{
		NumericBuffer buffer = new NumericBuffer();
		buffer.SetSecondaryShort(15);
		buffer.SetShort((short)0);
		buffer.SetInt(61444);
		return (buffer);
	}

	protected override void ReadFields(System.IO.BinaryReader reader)
	{
		if (!NumericBuffer.TryReadEntry(CreateDefault(), reader))
		{
			throw new System.Exception(" ");
		}
		Header.__n5feceb66ffc86f38d952786c(reader);
		if (NumericBuffer.TryReadEntry(ContentRecord.adyr(), reader))
		{
			Content = new ContentRecord();
			Content.__n5feceb66ffc86f38d952786c(reader);
		}
		Annotation.__n5feceb66ffc86f38d952786c(reader);
		if (Annotation.ahsi() && !Annotation.ahsf())
		{
			Resource = new ResourceRecord();
			Resource.__n5feceb66ffc86f38d952786c(reader);
		}
		if (NumericBuffer.TryReadEntry(TrailerRecord.ahsv(), reader))
		{
			Trailer = new TrailerRecord();
			Trailer.__n5feceb66ffc86f38d952786c(reader);
		}
		if (NumericBuffer.TryReadEntry(DictionaryRecord.qff(), reader))
		{
			Dictionary = new DictionaryRecord();
			Dictionary.__n5feceb66ffc86f38d952786c(reader);
		}
		if (NumericBuffer.TryReadEntry(ArrayRecord.hwd(), reader))
		{
			Array = new ArrayRecord();
			Array.__n5feceb66ffc86f38d952786c(reader);
		}
		if (NumericBuffer.TryReadEntry(FontRecord.vme(), reader))
		{
			Font = new FontRecord();
			Font.__n5feceb66ffc86f38d952786c(reader);
		}
		if (NumericBuffer.TryReadEntry(StreamRecord.adzc(), reader))
		{
			Stream = new StreamRecord();
			Stream.__n5feceb66ffc86f38d952786c(reader);
		}
		if (NumericBuffer.TryReadEntry(NameRecord.afzj(), reader))
		{
			NameEntry = new NameRecord();
			NameEntry.__n5feceb66ffc86f38d952786c(reader);
		}
		if (NumericBuffer.TryReadEntry(ReferenceRecord.afzg(), reader))
		{
			Reference = new ReferenceRecord();
			Reference.__n5feceb66ffc86f38d952786c(reader);
		}
		if (NumericBuffer.TryReadEntry(DictionaryRecord.qff(), reader))
		{
			DictionaryExtra = new DictionaryRecord();
			DictionaryExtra.__n5feceb66ffc86f38d952786c(reader);
		}
		if (NumericBuffer.TryReadEntry(ArrayRecord.hwd(), reader))
		{
			ArrayExtra = new ArrayRecord();
			ArrayExtra.__n5feceb66ffc86f38d952786c(reader);
		}
	}

	protected override void WriteFields(System.IO.BinaryWriter writer)
	{
		Header = CreateDefault().BuildEntry();
		long start = writer.BaseStream.Position;
		Header.__n06de973bb45531d52cdbd483(writer);
		if (Content != null)
		{
			Content.__n06de973bb45531d52cdbd483(writer);
		}
		Annotation.__n06de973bb45531d52cdbd483(writer);
		if (Resource != null)
		{
			Resource.__n06de973bb45531d52cdbd483(writer);
		}
		if (Trailer != null)
		{
			Trailer.__n06de973bb45531d52cdbd483(writer);
		}
		if (Dictionary != null)
		{
			Dictionary.__n06de973bb45531d52cdbd483(writer);
		}
		if (Array != null)
		{
			Array.__n06de973bb45531d52cdbd483(writer);
		}
		if (Font != null)
		{
			Font.__n06de973bb45531d52cdbd483(writer);
		}
		if (Stream != null)
		{
			Stream.__n06de973bb45531d52cdbd483(writer);
		}
		if (NameEntry != null)
		{
			NameEntry.__n06de973bb45531d52cdbd483(writer);
		}
		if (Reference != null)
		{
			Reference.__n06de973bb45531d52cdbd483(writer);
		}
		if (DictionaryExtra != null)
		{
			DictionaryExtra.__n06de973bb45531d52cdbd483(writer);
		}
		if (ArrayExtra != null)
		{
			ArrayExtra.__n06de973bb45531d52cdbd483(writer);
		}
		long end = writer.BaseStream.Position;
		writer.BaseStream.Position = start;
		Header.xrg(end - start - 8L);
		Header.__n06de973bb45531d52cdbd483(writer);
		writer.BaseStream.Position = end;
	}

	public ObjectRecord()
	{
		Header = new EntryRecord();
		Annotation = new AnnotationRecord();
	}
}
