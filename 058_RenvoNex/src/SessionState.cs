/// <summary>
/// Holds a title, a description, a parent layout and an enabled flag behind plain getters and
/// setters that do no checks. Clear resets all four, leaving null text, a default layout and the
/// flag off.
/// </summary>
internal class SessionState
{
	internal string GetTitle()
	{
		return (title);
	}
	internal void SetTitle(string value)
	{
		title = value;
	}
	internal string GetDescription()
	{
		return (description);
	}
	internal void SetDescription(string value)
	{
		description = value;
	}
	internal PageLayout GetParent()
	{
		return (parent);
	}
	internal void SetParent(PageLayout value)
	{
		parent = value;
	}
	internal bool GetIsEnabled()
	{
		return (isEnabled);
	}
	internal void SetIsEnabled(bool value)
	{
		isEnabled = value;
	}
	internal void Clear()
	{
		title = null;
		description = null;
		parent = default(PageLayout);
		isEnabled = false;
	}
	private string title;
	private string description;
	private PageLayout parent;
	private bool isEnabled;
}
