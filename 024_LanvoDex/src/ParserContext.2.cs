/// <summary>
/// Holds the shared parsing state: each instance creates its own TokenReader, ObjectStore,
/// XRefTable and TrailerDictionary. Get-only properties expose them, so holders can change their
/// contents but cannot replace them.
/// </summary>
class ParserContext
{
	#region Constructors

	public ParserContext(bool A_0)
	{
		this.lexer = new TokenReader();
		this.objects = new ObjectStore();
		this.tables = new XRefTable();
		this.trailer = new TrailerDictionary();
	}
	#endregion

	#region Properties

	public TokenReader Lexer
	{
		get { return lexer;}
	}

	public ObjectStore Objects
	{
		get { return objects;}
	}

	public XRefTable Tables
	{
		get { return tables;}
	}

	public TrailerDictionary Trailer
	{
		get { return trailer;}
	}

	private TokenReader lexer;
	private ObjectStore objects;
	private XRefTable tables;
	private TrailerDictionary trailer;
	#endregion
}
