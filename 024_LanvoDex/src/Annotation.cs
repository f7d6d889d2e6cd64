/// <summary>
/// Holds a text string paired with a FunctionBase content; both can be replaced after construction.
/// </summary>
internal class Annotation
{
	private string text;

	private FunctionBase content;

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	public FunctionBase Content
	{
		get
		{
			return content;
		}
		set
		{
			content = value;
		}
	}

	public Annotation(string A_0, FunctionBase A_1)
	{
		Text = A_0;
		Content = A_1;
	}
}
