/// <summary>
/// Holds two FontStore references, set only in the constructor and returned by First and Second.
/// </summary>
internal sealed class StorePair
{
	private FontStore x;
	private FontStore y;

	public StorePair(FontStore x, FontStore y)
	{
		this.x = x;
		this.y = y;
	}

	public FontStore First()
	{
		return x;
	}

	public FontStore Second()
	{
		return y;
	}
}
