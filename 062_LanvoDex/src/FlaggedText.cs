/// <summary>
/// Holds a text string together with a boolean flag, both set by the constructor.
/// </summary>
internal class FlaggedText
{
	internal bool Flag;

	internal string Text;

	public FlaggedText(bool flag, string text)
	{
		this.Flag = flag;
		this.Text = text;
	}
}
