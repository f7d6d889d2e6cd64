/*
 * Reads the parts of one Word-format file into a set of stores and tables, and writes the stores
 * back. The constructor builds a single TextPositionMap and gives it to the page, property and
 * page-table readers, so all three share one object table. Initialize loads the five stores in a
 * fixed order. ReadSections repeats that load, then parses further tables by seeking the file's
 * WordReader base stream to absolute offsets taken from CurrentFileTable. WriteSections writes
 * only the five stores, and in a different order from the load.
 */
using System.IO;

internal class DocumentLoader
{
	private sprᵩ _pageReader;

	private PropertyStore _fontReader;

	private PageTable _imageReader;

	private TextPositionMap _objectTable;

	private BlipStore _resourceReader;

	private sprờ _document;

	private RecordList3 _fontTable;

	private Table2 _catalog;

	private spr្ _contentStreams;

	private PageHeader _pageHeader;

	private spr᪐ _sectionTable;

	private LongOperand _longOperand;

	[System.Runtime.CompilerServices.SpecialName]
	public Table2 Catalog()
	{
		return _catalog;
	}


	[System.Runtime.CompilerServices.SpecialName]
	public void Catalog(Table2 value)
	{
		_catalog = value;
	}


	[System.Runtime.CompilerServices.SpecialName]
	public spr្ ContentStreams()
	{
		return _contentStreams;
	}


	[System.Runtime.CompilerServices.SpecialName]
	public void ContentStreams(spr្ value)
	{
		_contentStreams = value;
	}


	[System.Runtime.CompilerServices.SpecialName]
	public RecordList3 FontTable()
	{
		return _fontTable;
	}


	[System.Runtime.CompilerServices.SpecialName]
	public void FontTable(RecordList3 value)
	{
		_fontTable = value;
	}


	[System.Runtime.CompilerServices.SpecialName]
	public sprờ Document()
	{
		return _document;
	}


	[System.Runtime.CompilerServices.SpecialName]
	public void Document(sprờ value)
	{
		_document = value;
	}


	/// <summary>
	/// BlipStore is the only reader built without the shared TextPositionMap. The loader must be
	/// constructed before Initialize or ReadSections, because both reach the readers through these
	/// fields.
	/// </summary>
	public DocumentLoader()
	{
		_objectTable = new TextPositionMap();
		_pageReader = new sprᵩ(_objectTable);
		_fontReader = new PropertyStore(_objectTable);
		_resourceReader = new BlipStore();
		_imageReader = new PageTable(_objectTable);
	}


	[System.Runtime.CompilerServices.SpecialName]
	public sprᵩ PageReader()
	{
		return _pageReader;
	}


	[System.Runtime.CompilerServices.SpecialName]
	public PropertyStore FontReader()
	{
		return _fontReader;
	}


	[System.Runtime.CompilerServices.SpecialName]
	public PageTable ImageReader()
	{
		return _imageReader;
	}


	[System.Runtime.CompilerServices.SpecialName]
	public TextPositionMap ObjectTable()
	{
		return _objectTable;
	}


	[System.Runtime.CompilerServices.SpecialName]
	public BlipStore ResourceReader()
	{
		return _resourceReader;
	}


	public void Initialize(sprờ file)
	{
		_document = file;
		// The shared object table is read first, before the three readers that were built around
		// it.
		ObjectTable().Read(file);
		PageReader().ReadStructure(file);
		FontReader().Load(file);
		ResourceReader().LoadBlips(file);
		ImageReader().ReadFrom(file);
	}


	/// <summary>
	/// This runs the same five loads as Initialize, so calling both on one file reads every store
	/// twice.
	/// </summary>
	public void ReadSections(sprờ file)
	{
		_document = file;
		ObjectTable().Read(file);
		PageReader().ReadStructure(file);
		FontReader().Load(file);
		ResourceReader().LoadBlips(file);
		ImageReader().ReadFrom(file);

		// The content streams are always parsed, with no length check, starting at offset jbl.
		_contentStreams = new spr្();
		file.WordReader().BaseStream.Seek(file.CurrentFileTable().jbl, SeekOrigin.Begin);
		_contentStreams.ᜉ(file.WordReader());

		// Each of the following tables is parsed only when its length field is above zero. When a
		// length is zero, the field keeps its previous value, which is null unless a setter or an
		// earlier call assigned it.
		if (file.CurrentFileTable().ᝈ > 0L)
		{
			file.WordReader().BaseStream.Seek(file.CurrentFileTable().ᝇ, SeekOrigin.Begin);
			// The table length from the file table is passed to the constructor before parsing
			// begins.
			_sectionTable = new spr᪐(file.CurrentFileTable().ᝈ);
			_sectionTable.ᜉ(file.WordReader());
		}

		if (file.CurrentFileTable().jcx > 0L)
		{
			file.WordReader().BaseStream.Seek(file.CurrentFileTable().jcw, SeekOrigin.Begin);
			_longOperand = new LongOperand(file.CurrentFileTable().jcx);
			_longOperand.ᜉ(file.WordReader());
		}

		if (file.CurrentFileTable().ឮ > 0L)
		{
			_fontTable = new RecordList3();
			file.WordReader().BaseStream.Seek(file.CurrentFileTable().ឭ, SeekOrigin.Begin);
			_fontTable.ᜉ(file.WordReader());
		}

		if (file.CurrentFileTable().ឰ > 0L)
		{
			_catalog = new Table2();
			file.WordReader().BaseStream.Seek(file.CurrentFileTable().ឯ, SeekOrigin.Begin);
			_catalog.ᜉ(file.WordReader());
		}

		// The page header has no guard, so it is always parsed, from offset jci.
		_pageHeader = new PageHeader();
		file.WordReader().BaseStream.Seek(file.CurrentFileTable().jci, SeekOrigin.Begin);
		_pageHeader.ᜉ(file.WordReader());
	}


	/// <summary>
	/// The tables parsed by ReadSections are not written here, and _document is left unchanged. The
	/// property store is written before the page structure, and its Names collection is written
	/// last.
	/// </summary>
	public void WriteSections(sprờ file)
	{
		ObjectTable().Write2(file);
		FontReader().WriteTo(file);
		PageReader().WriteStructure(file);
		ResourceReader().WriteBlips(file);
		ImageReader().WriteTo(file);
		FontReader().Names.ᜁ(file);
	}
}
