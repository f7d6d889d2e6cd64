/// <summary>
/// Mutable holder of public flag, size, spacing and string fields.
/// </summary>
internal class TextOptions
{
	public bool IsEnabled;

	public float Width;

	public string Title;

	public string Label;

	public bool IsVisible;

	public float Height;

	public float Spacing;
}
