/*
 * Holds the MIME content-type strings for package parts, relationships, embedded images, fonts,
 * XPS and PDF. As const fields, their values are compiled into every caller, so changing one needs
 * callers rebuilt.
 */
using System.Security;

internal class MimeTypes
{
	public const string XmlMime = "application/xml";

	/// <summary>
	/// Content type of Open Packaging Conventions relationship parts.
	/// </summary>
	public const string RelationshipsMime = "application/vnd.openxmlformats-package.relationships+xml";

	public const string TiffMime = "image/tiff";

	public const string BmpMime = "image/bmp";

	public const string PngMime = "image/png";

	public const string GifMime = "image/gif";

	public const string JpegMime = "image/jpeg";

	public const string EmfMime = "image/x-emf";

	public const string WmfMime = "image/x-wmf";

	public const string PczMime = "image/x-pcz";

	public const string XpsMime = "application/vnd.ms-xpsdocument";

	public const string PdfMime = "application/pdf";

	public const string ObfuscatedFontMime = "application/vnd.openxmlformats-officedocument.obfuscatedFont";
}
