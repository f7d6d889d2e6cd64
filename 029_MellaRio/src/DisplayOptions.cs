internal partial class DisplayOptions
{
	private PasteType _target;
	private bool _isLocked;
	private bool _isHidden;
	/// <summary>
	/// Target, IsLocked and IsHidden are plain get/set wrappers over their fields, with no checks
	/// or change notification.
	/// </summary>
	public PasteType Target
	{
		get
		{
			return _target;
		}
		set
		{
			_target = value;
		}
	}
	public bool IsLocked
	{
		get
		{
			return _isLocked;
		}
		set
		{
			_isLocked = value;
		}
	}
	public bool IsHidden
	{
		get
		{
			return _isHidden;
		}
		set
		{
			_isHidden = value;
		}
	}
}
