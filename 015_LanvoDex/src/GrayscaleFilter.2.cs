/// <summary>
/// Weights ᜃ, ᜆ, ᜄ by 0.299/0.587/0.114, truncates and repeats the result: 100, 200, 50 gives 153.
/// </summary>
class GrayscaleFilter : ChildItem
{
	public override Color2 Apply(Color2 color)
	{
		double gray = 0.299 * color.ᜃ() + 0.587 * color.ᜆ() + 0.114 * color.ᜄ();
		return new Color2(color.ᜁ(), (int)gray, (int)gray, (int)gray);
	}

	public override ColorItem Clone()
	{
		return new GrayscaleFilter();
	}
}
