/*
 * Holds the parsed font tables for one font and exposes each one twice: as a public property and
 * as an explicit ContentContext member that forwards to that property. Subclasses supply
 * ParseTable and AddTable, and Process drives them so that each stream is parsed, checked with
 * IsValid and stored only if valid. The constructor creates empty name, cmap, head, post and hmtx
 * holders up front, so the getters return objects before any stream is processed. A static
 * registry, shared by all instances, lets a "not implemented" warning be logged once per subclass
 * and name.
 */
using System;
using System.Collections;

internal abstract class FontContextBase:ContentContext
{
    public delegate void Notifier();

	protected NameTable nameTable;
	protected CmapTable cmapTable;
	protected HeadTable headTable;
	protected ByteBuffer hmtxTable;
	protected PostTable postTable;
	protected ItemCollection2 options;
	protected IErrorLogger logger;
	private IFilter host;
    private object syncRoot = new object();
    
    /// <summary>
    /// Turns one stream into a table; Process calls this first, then calls AddTable only when the
    /// result reports itself valid.
    /// </summary>
    protected abstract ParsedTable ParseTable(ByteArrayStream stream);
    protected abstract void AddTable(ParsedTable table);
    private static Hashtable registeredNames;
	
	public FontContextBase():this(new ItemCollection2())
	{
	}
	
	/// <summary>
	/// The options collection is stored as given, not copied; the parameterless constructor passes
	/// a new, empty one.
	/// </summary>
	public FontContextBase(ItemCollection2 options)
	{
		this.hmtxTable=new ByteBuffer();
		this.nameTable=new NameTable();
		this.cmapTable=new CmapTable();
		this.headTable=new HeadTable();
		this.postTable=new PostTable();
		this.options=options;
		this.logger=ServiceRegistry.Instance().Store().GetLogger();
	}
	
	public NameTable NameTable
	{
		get { return this.nameTable; }
	}

	NameTable ContentContext.NameTable()
	{
		return this.NameTable;
	}
	
	public CmapTable CmapTable
	{
		get { return this.cmapTable; }
	}
	
	CmapTable ContentContext.CmapTable()
	{
		return this.CmapTable;
	}
	
	public HeadTable HeadTable
	{
		get { return this.headTable; }
	}
	
	HeadTable ContentContext.HeadTable()
	{
		return this.HeadTable;
	}
	
	public ByteBuffer HmtxTable
	{
		get { return this.hmtxTable; }
	}
	
	ByteBuffer ContentContext.HmtxTable()
	{
		return this.HmtxTable;
	}
	
	public PostTable PostTable
	{
		get { return this.postTable; }
	}
	
	PostTable ContentContext.PostTable()
	{
		return this.PostTable;
	}
	
	public IErrorLogger Logger
	{
		get { return this.logger; }
	}
	
	IErrorLogger ContentContext.Logger()
	{
		return this.Logger;
	}
	
	public ItemCollection2 Options
	{
		get{ return this.options; }
	}
	
	ItemCollection2 ContentContext.Options()
	{
		return this.Options;
	}

	public IFilter Host
	{
		get { return this.host; }
		set { this.host=value; }
	}

	public void Process(ByteArrayStream stream)
	{
		try
		{	
			ParsedTable table=this.ParseTable(stream);
			
			if(table.IsValid())
			{
				this.AddTable(table);
			}
			
		}
		catch(Exception ex)
		{
            // Any failure in parsing or adding surfaces as a FontException with an empty message
            // and the original exception as its inner exception. This includes a null result from
            // ParseTable, which fails on IsValid.
            throw new FontException(string.Empty, ex);
		}
	}

	void ContentContext.Process(ByteArrayStream stream)
	{
		this.Process(stream);
	}

	protected void RegisterName(string name)
	{
		
		// The key joins the concrete type's full name with the name, so two subclasses reporting
		// the same name each log once.
		string s=this.GetType().FullName + name;
		
		if(!registeredNames.ContainsKey(s))
		{
			lock(syncRoot)
			{
				// The key is tested again inside the lock because it may have been added between
				// the first test and taking the lock, and Hashtable.Add throws on a duplicate key.
				if(!registeredNames.ContainsKey(s))
				{
					registeredNames.Add(s,name);
					logger.LogWarning(string.Format("{0} not implemented",name));
				}
			}
		}
	}
    
    static FontContextBase()
    {
        registeredNames = new System.Collections.Hashtable();
    }
}
