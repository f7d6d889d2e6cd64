/// <summary>
/// Groups a shell's parts: six SymbolRecord sections, a settings range, a byte table catalog, value
/// tables and a log sink. The constructor creates every part, so no getter returns null. With no
/// setters, callers work with these same instances rather than replacing them. Each ShellLayout
/// builds its own set, so separate layouts never share parts.
/// </summary>
internal class ShellLayout
{
    private SymbolRecord header;
    private SymbolRecord body;
    private SymbolRecord footer;
    private SymbolRecord sidebar;
    private SymbolRecord toolbar;
    private SymbolRecord statusBar;
    private ValueTables cache;
    private LogSink logger;
    private ByteTableReader catalog;
    private IndexRange2 settings;
    public ShellLayout()
    {
        settings = new IndexRange2();
        catalog = new ByteTableReader();
        header = new SymbolRecord();
        body = new SymbolRecord();
        footer = new SymbolRecord();
        sidebar = new SymbolRecord();
        toolbar = new SymbolRecord();
        statusBar = new SymbolRecord();
        cache = new ValueTables();
        logger = new LogSink();
    }
    public IndexRange2 Settings
    {
        get { return settings; }
    }
    public ByteTableReader Catalog
    {
        get { return catalog; }
    }
    public SymbolRecord Header
    {
        get { return header; }
    }
    public SymbolRecord Body
    {
        get { return body; }
    }
    public SymbolRecord Footer
    {
        get { return footer; }
    }
    public SymbolRecord Sidebar
    {
        get { return sidebar; }
    }
    public SymbolRecord Toolbar
    {
        get { return toolbar; }
    }
    public SymbolRecord StatusBar
    {
        get { return statusBar; }
    }
    public ValueTables Cache
    {
        get { return cache; }
    }
    public LogSink Logger
    {
        get { return logger; }
    }
}
