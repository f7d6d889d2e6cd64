using LanvoDex.Actions;
using LanvoDex.IO;

/// <summary>
/// Represents a class that contains the names according to the specific application.
/// </summary>
internal class ContentKinds
{
	public const string FormatPdf = "PDF";
	public const string ContentText = "Text";
	public const string ImageBitmap = "ImageB";
	public const string ImageColor = "ImageC";
	public const string ImageIndexed = "ImageI";
}
