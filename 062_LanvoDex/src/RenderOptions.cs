/// <summary>
/// Mutable bag of rendering settings; every field starts at its default of false, 0 or null.
/// </summary>
internal class RenderOptions
{
	public bool IsEnabled;

	public float Width;

	public string Label;

	public string Caption;

	public bool IsUnderlined;

	public float Margin;

	public float Padding;

	public RenderOptions()
	{
	}
}
