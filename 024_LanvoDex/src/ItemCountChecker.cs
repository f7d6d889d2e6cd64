/// <summary>
/// Answers count questions about an ItemSource2 by comparing its amdv() value with a threshold:
/// above zero, at least two, or at least a given count.
/// </summary>
class ItemCountChecker 
{
	#region Fields
	private ItemSource2 source ;
	#endregion

	#region Constructor
	/// <summary>
	/// 初始化<see cref="ItemCountChecker"/>的新實例。
	/// </summary>
	public ItemCountChecker(ItemSource2 source) {
		this.source = source ; 
	}
	#endregion

	public bool HasItems() {
		return (source.amdv() > 0) ; 
	}

	public bool HasAtLeastTwo() {
		return HasAtLeast(2);
	}

	public bool HasAtLeast(int count) {
		return (source.amdv() >= count) ;
	}
}
