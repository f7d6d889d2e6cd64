/// <summary>
/// Extends CellRunList with a current index that starts at -1 and two flags that start false. The
/// constructor only forwards the FormatFlags to the base class.
/// </summary>
internal class ViewState : CellRunList
{
	private int currentIndex = -1;

	private bool isEnabled;

	private bool isLocked;

	public int CurrentIndex
	{
		get
		{
			return this.currentIndex;
		}
		set
		{
			this.currentIndex = value;
		}
	}

	public bool IsEnabled
	{
		get
		{
			return this.isEnabled;
		}
		set
		{
			this.isEnabled = value;
		}
	}

	public bool IsLocked
	{
		get
		{
			return this.isLocked;
		}
		set
		{
			this.isLocked = value;
		}
	}

	public ViewState(FormatFlags flags)
		: base(flags)
	{
	}
}
