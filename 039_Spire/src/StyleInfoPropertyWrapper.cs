/*
 * Wraps a StyleInfoProperty in a DescriptiveEventArgs; the value is set at construction and only
 * read afterward.
 */
using Spire.Windows.Styles;

internal class StyleInfoPropertyWrapper : DescriptiveEventArgs
{
	private StyleInfoProperty styleInfoProperty;

	public StyleInfoPropertyWrapper(StyleInfoProperty property)
	{
		styleInfoProperty = property;
	}

	/// <summary>
	/// Returns the exact object passed to the constructor, including null, since nothing checks it.
	/// </summary>
	public StyleInfoProperty StyleInfo
	{
		get
		{
			return styleInfoProperty;
		}
	}
}
