/*
 * Creates six ObjectList values plus an IndexTable, a ByteBuffer, a CounterSet and an IndexRange,
 * all in the constructor. Each is exposed through a getter method that returns the stored field.
 * The registry adds no logic of its own beyond grouping these members.
 */
using System.Runtime.CompilerServices;

internal class ObjectRegistry
{
	private ObjectList firstList;

	private ObjectList secondList;

	private ObjectList thirdList;

	private ObjectList fourthList;

	private ObjectList fifthList;

	private ObjectList sixthList;

	private IndexTable indexMap;

	private ByteBuffer lookupBuffer;

	private CounterSet counterSet;

	private IndexRange glyphTable;

	[SpecialName]
	public IndexRange GlyphTable()
	{
		return glyphTable;
	}

	[SpecialName]
	public CounterSet CounterSet()
	{
		return counterSet;
	}

	[SpecialName]
	public ObjectList FirstList()
	{
		return firstList;
	}

	[SpecialName]
	public ObjectList SecondList()
	{
		return secondList;
	}

	[SpecialName]
	public ObjectList ThirdList()
	{
		return thirdList;
	}

	[SpecialName]
	public ObjectList FourthList()
	{
		return fourthList;
	}

	[SpecialName]
	public ObjectList FifthList()
	{
		return fifthList;
	}

	[SpecialName]
	public ObjectList SixthList()
	{
		return sixthList;
	}

	[SpecialName]
	public IndexTable IndexMap()
	{
		return indexMap;
	}

	[SpecialName]
	public ByteBuffer LookupBuffer()
	{
		return lookupBuffer;
	}

	/// <summary>
	/// Every field is assigned here, so no getter returns an unset field after construction.
	/// </summary>
	public ObjectRegistry()
	{
		glyphTable = new IndexRange();
		counterSet = new CounterSet();
		firstList = new ObjectList();
		secondList = new ObjectList();
		thirdList = new ObjectList();
		fourthList = new ObjectList();
		fifthList = new ObjectList();
		sixthList = new ObjectList();
		indexMap = new IndexTable();
		lookupBuffer = new ByteBuffer();
	}
}
