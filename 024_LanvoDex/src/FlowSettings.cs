/// <summary>
/// Holds flow layout options as plain mutable properties with no validation. A new instance starts
/// with LineSpacing 1.5, KeepTogether and IsVisible true, and every other flag false.
/// </summary>
internal class FlowSettings
{
	private LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode recognition;

	private bool isEnabled;

	private IValueProvider owner;

	private bool isCompact;

	private bool isCollapsed;

	private bool allowSplit;

	private float lineSpacing = 1.5f;

	private bool keepTogether = true;

	private bool isVisible = true;

	public bool AllowSplit
	{
		get { return allowSplit; }
		set { allowSplit = value; }
	}

	public LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode Recognition
	{
		get { return recognition; }
		set { recognition = value; }
	}

	public bool IsEnabled
	{
		get { return isEnabled; }
		set { isEnabled = value; }
	}

	public bool IsVisible
	{
		get { return isVisible; }
		set { isVisible = value; }
	}

	public object Owner
	{
		get { return owner; }
		// The cast throws InvalidCastException when the value does not implement IValueProvider;
		// null is accepted and clears the owner.
		set { owner = (IValueProvider)value; }
	}

	public bool IsCompact
	{
		get { return isCompact; }
		set { isCompact = value; }
	}

	public float LineSpacing
	{
		get { return lineSpacing; }
		set { lineSpacing = value; }
	}

	public bool KeepTogether
	{
		get { return keepTogether; }
		set { keepTogether = value; }
	}

	public bool IsCollapsed
	{
		get { return isCollapsed; }
		set { isCollapsed = value; }
	}

	public FlowSettings()
	{
	}
}
