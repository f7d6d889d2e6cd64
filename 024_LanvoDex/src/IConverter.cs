using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Av.Layout;

/// <summary>
/// Converts a named item into an IConverter2.
/// </summary>
internal interface IConverter
{
	IConverter2 Convert(NamedItem item);
}
