/*
 * Loads and writes font tables around one FileContext. The constructor builds a single
 * DocumentHost and hands that same instance to the metrics, object-store and hint parsers, so all
 * three share it. Prepare and LoadTables pass the context to five components in the same fixed
 * order. LoadTables then seeks the context's reader to stored offsets and reads individual tables
 * into this loader's fields. Finish passes the context back through the components, with the
 * checksum step last. ApplyCounts copies tallies from a TextCounter into the loaded name table.
 */
using System.IO;

internal partial class FontLoader
{
	private MetricsParser metricsParser;

	private ObjectStore objectStore;

	private HintParser hintParser;

	private DocumentHost documentHost;

	private FontTableWriter tableWriter;

	private FileContext fileContext;

	private bool isLoaded;

	public bool IsLoaded()
	{
		return isLoaded;
	}

	public void IsLoaded(bool value)
	{
		isLoaded = value;
	}

	public NameTable NameTable()
	{
		return agwm;
	}

	public void NameTable(NameTable value)
	{
		agwm = value;
	}

	public HeadTable2 HeadTable()
	{
		return agwk;
	}

	public void HeadTable(HeadTable2 value)
	{
		agwk = value;
	}

	public PostTable PostTable()
	{
		return agwl;
	}

	public void PostTable(PostTable value)
	{
		agwl = value;
	}

	public LocaTable LocaTable()
	{
		return agwj;
	}

	public void LocaTable(LocaTable value)
	{
		agwj = value;
	}

	public FileContext CurrentItem()
	{
		return fileContext;
	}

	public void CurrentItem(FileContext value)
	{
		fileContext = value;
	}

	public FontLoader()
	{
		documentHost = new DocumentHost();
		metricsParser = new MetricsParser(documentHost);
		objectStore = new ObjectStore(documentHost);
		tableWriter = new FontTableWriter();
		hintParser = new HintParser(documentHost);
	}

	public MetricsParser MetricsParserAccess()
	{
		return metricsParser;
	}

	public ObjectStore OutlineParserAccess()
	{
		return objectStore;
	}

	public HintParser HintParserAccess()
	{
		return hintParser;
	}

	public DocumentHost SharedContext()
	{
		return documentHost;
	}

	public FontTableWriter CacheStore()
	{
		return tableWriter;
	}

	public void Prepare(FileContext context)
	{
		fileContext = context;
		SharedContext().agvo(context);
		MetricsParserAccess().ymv(context);
		OutlineParserAccess().Load(context);
		CacheStore().LoadGlyphTables(context);
		HintParserAccess().akpp(context);
	}

	/// <summary>
	/// Every table read first seeks BaseStream to that table's offset from context.ymg(). This way
	/// each read starts at its own table, wherever the previous read left the shared reader. The
	/// cmap, glyf, loca and head tables are read only when their length field is above zero; at
	/// zero, that field is left as it was. The post and name tables are read every time.
	/// </summary>
	public void LoadTables(FileContext context)
	{
		fileContext = context;
		SharedContext().agvo(context);
		MetricsParserAccess().ymv(context);
		OutlineParserAccess().Load(context);
		CacheStore().LoadGlyphTables(context);
		HintParserAccess().akpp(context);
		agwl = new PostTable();
		context.yma().BaseStream.Seek(context.ymg().acpm, SeekOrigin.Begin);
		agwl.__n5feceb66ffc86f38d952786c(context.yma());
		if (context.ymg().acrd > 0)
		{
			context.yma().BaseStream.Seek(context.ymg().acrc, SeekOrigin.Begin);
			agwn = new CmapTable(context.ymg().acrd);
			agwn.__n5feceb66ffc86f38d952786c(context.yma());
		}
		if (context.ymg().acsz > 0)
		{
			context.yma().BaseStream.Seek(context.ymg().acsy, SeekOrigin.Begin);
			agwo = new GlyfTable(context.ymg().acsz);
			agwo.__n5feceb66ffc86f38d952786c(context.yma());
		}
		if (context.ymg().acvb > 0)
		{
			agwj = new LocaTable();
			context.yma().BaseStream.Seek(context.ymg().acva, SeekOrigin.Begin);
			agwj.__n5feceb66ffc86f38d952786c(context.yma());
		}
		if (context.ymg().acvd > 0)
		{
			agwk = new HeadTable2();
			context.yma().BaseStream.Seek(context.ymg().acvc, SeekOrigin.Begin);
			agwk.__n5feceb66ffc86f38d952786c(context.yma());
		}
		agwm = new NameTable();
		context.yma().BaseStream.Seek(context.ymg().acru, SeekOrigin.Begin);
		agwm.__n5feceb66ffc86f38d952786c(context.yma());
	}

	public void Finish(FileContext context)
	{
		SharedContext().agvp(context);
		OutlineParserAccess().WriteTo(context);
		MetricsParserAccess().__n5feceb66ffc86f38d952786c(context);
		CacheStore().WriteImageObjects(context);
		HintParserAccess().akpr(context);
		OutlineParserAccess().Checksummer.apzq(context);
	}

	/// <summary>
	/// Does nothing until a name table is present, either read by LoadTables or set through the
	/// NameTable setter. akoz receives NewlineCount plus SpaceCount; for example, 40 and 9 give 49.
	/// </summary>
	internal void ApplyCounts(TextCounter counter)
	{
		if (agwm == null)
		{
			return;
		}
		agwm.akpl().akog().akmt((short)counter.ParagraphCount());
		agwm.akpl().akog().akmv(counter.SectionCount());
		agwm.akpl().akog().akmt(counter.LineCount());
		agwm.akpl().akog().akmw(counter.WordCount());
		agwm.akpl().akog().akmu(counter.NewlineCount());
		agwm.akoz = counter.NewlineCount() + counter.SpaceCount();
	}
}
