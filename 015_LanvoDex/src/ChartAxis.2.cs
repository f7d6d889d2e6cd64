/// <summary>
/// 坐标轴类型。
/// </summary>
/// <remarks>
/// 作用是确定一个坐标轴。
/// </remarks>
internal class ChartAxis
{
	/// <summary>
	/// Created lazily on the first read of Layout, so the getter never returns null and repeated
	/// reads return the same instance.
	/// </summary>
	private ChartLines layout;
	internal ChartLines Layout
	{
		get
		{
			if (null == this.layout)
			{
				this.layout = new ChartLines();
			}
			return this.layout;
		}
	}

	/// <summary>
	/// Follows the same lazy pattern as layout: Formatting builds one SeriesContainer on first
	/// access and then keeps returning it.
	/// </summary>
	private SeriesContainer formatting;
	internal SeriesContainer Formatting
	{
		get {
			if (null == this.formatting)
			{
				this.formatting = new SeriesContainer();
			}
			return this.formatting;
		}
	}

	/// <summary>
	/// These four flags are plain stored values with no checks, defaults of false, and no side
	/// effects when set.
	/// </summary>
	private bool isDirty;
	internal bool IsDirty
	{
		get { return isDirty; }
		set { isDirty = value; }
	}
	private bool isLocked;
	internal bool IsLocked
	{
		get { return isLocked; }
		set { isLocked = value; }
	}
	private bool isSelected;
	internal bool IsSelected
	{
		get { return isSelected; }
		set { isSelected = value; }
	}
	private bool isCollapsed;
	internal bool IsCollapsed
	{
		get { return isCollapsed; }
		set { isCollapsed = value; }
	}
}
