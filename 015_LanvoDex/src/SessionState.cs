/*
 * Groups six SearchableTable instances with a word table pair, lookup tables, a byte-run decoder
 * and a position. The constructor creates each one, and the read-only getters hand out those same
 * objects, so any change a caller makes is seen by every other holder of this SessionState.
 */
using System.Drawing.Drawing2D;

internal partial class SessionState
{
	/// <summary>
	/// Each of the six buffers is its own instance; none is shared with another field or another
	/// SessionState.
	/// </summary>
	private SearchableTable firstBuffer;

	private SearchableTable secondBuffer;

	private SearchableTable thirdBuffer;

	private SearchableTable fourthBuffer;

	private SearchableTable fifthBuffer;

	private SearchableTable sixthBuffer;

	private WordTablePair registry;

	private LookupTables manager;

	private ByteRunDecoder table;

	private Position2 context;

	public Position2 Context
	{
		get
		{
			return context;
		}
	}

	public ByteRunDecoder Table
	{
		get
		{
			return table;
		}
	}

	public SearchableTable FirstBuffer
	{
		get
		{
			return firstBuffer;
		}
	}

	public SearchableTable SecondBuffer
	{
		get
		{
			return secondBuffer;
		}
	}

	public SearchableTable ThirdBuffer
	{
		get
		{
			return thirdBuffer;
		}
	}

	public SearchableTable FourthBuffer
	{
		get
		{
			return fourthBuffer;
		}
	}

	public SearchableTable FifthBuffer
	{
		get
		{
			return fifthBuffer;
		}
	}

	public SearchableTable SixthBuffer
	{
		get
		{
			return sixthBuffer;
		}
	}

	public WordTablePair Registry
	{
		get
		{
			return registry;
		}
	}

	public LookupTables Manager
	{
		get
		{
			return manager;
		}
	}

	/// <summary>
	/// After this runs, every getter returns a non-null object.
	/// </summary>
	public SessionState()
	{
		context = new Position2();
		table = new ByteRunDecoder();
		firstBuffer = new SearchableTable();
		secondBuffer = new SearchableTable();
		thirdBuffer = new SearchableTable();
		fourthBuffer = new SearchableTable();
		fifthBuffer = new SearchableTable();
		sixthBuffer = new SearchableTable();
		registry = new WordTablePair();
		manager = new LookupTables();
	}
}
