internal partial class CellFormat4
{
	/// <summary>
	/// Leaves extended false, so step and extra stay at zero and IsEquivalentTo ignores them.
	/// </summary>
	internal CellFormat4(bool visible, string label, string tag, int start, int end)
	{
		this.visible = visible;
		this.label = label;
		this.tag = tag;
		extended = false;
		this.start = start;
		this.end = end;
	}

	/// <summary>
	/// Sets extended true, so IsEquivalentTo also compares step and extra.
	/// </summary>
	internal CellFormat4(bool visible, string label, string tag, int start, int end, int step, int extra)
	{
		this.visible = visible;
		this.label = label;
		this.tag = tag;
		extended = true;
		this.start = start;
		this.end = end;
		this.extra = extra;
		this.step = step;
	}

	public bool Visible
	{
		get
		{
			return visible;
		}
	}

	public string Label
	{
		get
		{
			return label;
		}
	}

	public string Tag
	{
		get
		{
			return tag;
		}
	}

	public bool Extended
	{
		get
		{
			return extended;
		}
	}

	public int Extra
	{
		get
		{
			return extra;
		}
	}

	public int End
	{
		get
		{
			return end;
		}
	}

	public int Step
	{
		get
		{
			return step;
		}
	}

	public int Start
	{
		get
		{
			return start;
		}
	}

	/// <summary>
	/// Compares every field by value, with == on strings comparing text; step and extra count only
	/// when extended, which must already match on both sides; a null other throws
	/// NullReferenceException.
	/// </summary>
	internal bool IsEquivalentTo(CellFormat4 other)
	{
		return extended == other.extended && visible == other.visible && label == other.label && tag == other.tag && start == other.start && end == other.end && (!Extended || (extra == other.extra && step == other.step));
	}

	private bool visible;

	private string label;

	private string tag;

	private bool extended;

	private int start;

	private int step;

	private int end;

	private int extra;
}
