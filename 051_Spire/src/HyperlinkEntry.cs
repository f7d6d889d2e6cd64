/// <summary>
/// Stores a hyperlink's id, target text, row and column; Clone copies all four values into a new
/// entry, and GetSerializedSize derives a length from their decimal text forms.
/// </summary>
internal class HyperlinkEntry : System.ICloneable
{
	private int _id;
	private string _target;
	private int _row;
	private int _column;
	public int Id
	{
		get
		{
			return this._id;
		}
		set
		{
			this._id = value;
		}
	}
	public string Target
	{
		get
		{
			return this._target;
		}
		set
		{
			this._target = value;
		}
	}
	public int Row
	{
		get
		{
			return this._row;
		}
		set
		{
			this._row = value;
		}
	}
	public int Column
	{
		get
		{
			return this._column;
		}
		set
		{
			this._column = value;
		}
	}
	/// <summary>
	/// Defaults are id 1, empty target, row 0 and column 720.
	/// </summary>
	public HyperlinkEntry()
	{
		this._id = 1;
		this._target = string.Empty;
		this._column = 720;
	}
	/// <summary>
	/// Defaults are assigned first and then overwritten, so every argument, including a null
	/// target, replaces them.
	/// </summary>
	public HyperlinkEntry(int id, string target, int row, int column)
	{
		this._id = 1;
		this._target = string.Empty;
		this._column = 720;
		this._id = id;
		this._target = target;
		this._row = row;
		this._column = column;
	}
	public object Clone()
	{
		return new HyperlinkEntry(this.Id, this.Target, this.Row, this.Column);
	}
	public int GetSerializedSize()
	{
		// Simplifies to 10 plus the character counts of id, target, row and column; for id 1,
		// target "a.htm", row 0 and column 720 that is 10 + 1 + 5 + 1 + 3 = 20. A null target
		// throws here.
		return 4 - 3 + this._id.ToString().Length + (5 - 3) + this._target.Length + (6 - 3) + this._row.ToString().Length + (5 - 3) + this._column.ToString().Length + 2;
	}
}
