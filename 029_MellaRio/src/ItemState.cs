/// <summary>
/// Holds the state of an item
/// </summary>
internal class ItemState
{
	#region Fields

	private bool isReadOnly = false;

	private bool isEnabled = false;

	private int priority;

	private object tag;

	#endregion

	#region Constructors

	/// <summary>
	/// Instantiate ItemState
	/// </summary>
	internal ItemState()
	{

	}

	/// <summary>
	/// Instantiate ItemState
	/// </summary>
	/// <param name="b1"></param>
	/// <param name="b2"></param>
	/// <param name="i1"></param>
	internal ItemState(bool b1, bool b2, int i1)
	{
		isReadOnly = b1;
		isEnabled = b2;
		priority = i1;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Copy 
	/// </summary>
	/// <param name="source"></param>
	internal void CopyFrom(ItemState source)
	{
		isReadOnly = source.isReadOnly;
		isEnabled = source.isEnabled;
		priority = source.priority;
		tag = source.tag;
	}
	#endregion

	#region Properties
	/// <summary>
	/// Get property read-only
	/// </summary>
	public bool IsReadOnly
	{
		get
		{
			return isReadOnly;
		}
		set
		{
			isReadOnly = value;
		}
	}

	/// <summary>
	/// Get property enabled
	/// </summary>
	public bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}

	/// <summary>
	/// Get property priority
	/// </summary>
	public int Priority
	{
		get
		{
			return priority;
		}
		set
		{
			priority = value;
		}
	}
	#endregion

	/// <summary>
	/// Sets all values at once
	/// </summary>
	/// <param name="value1"></param>
	/// <param name="value2"></param>
	/// <param name="value3"></param>
	internal void Assign(bool value1, bool value2, int value3)
	{
		isReadOnly = value1;
		isEnabled = value2;
		priority = value3;
	}

	/// <summary>
	/// Always matches
	/// </summary>
	/// <param name="cell"></param>
	/// <returns></returns>
	internal bool Matches(Cell cell)
	{
		return true;
	}

	/// <summary>
	/// Gets or sets an attached object
	/// </summary>
	public object Tag
	{
		get
		{
			return tag;
		}
		set
		{
			tag = value;
		}
	}
}
