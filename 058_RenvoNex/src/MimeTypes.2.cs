/// <summary>
/// Holds MIME type strings as constants in three nested classes (application, image and text
/// types), each with a private constructor so it can't be created from outside; callers read the
/// values as compile-time constants, such as MimeTypes.ImageTypes.Png.
/// </summary>
internal sealed class MimeTypes
{
	private MimeTypes()
	{
	}

	internal sealed class ApplicationTypes
	{
		public const string OctetStream = "application/octet-stream";
		public const string Pdf = "application/pdf";
		public const string Rtf = "application/rtf";
		public const string SoapXml = "application/soap+xml";
		public const string Zip = "application/zip";
		private ApplicationTypes()
		{
		}
	}
	internal sealed class ImageTypes
	{
		public const string Gif = "image/gif";
		public const string Jpeg = "image/jpeg";
		public const string Tiff = "image/tiff";
		public const string Png = "image/png";
		public const string Bmp = "image/bmp";
		private ImageTypes()
		{
		}
	}
	internal sealed class TextTypes
	{
		public const string Html = "text/html";
		public const string PlainText = "text/plain";
		public const string RichText = "text/richtext";
		public const string Xml = "text/xml";
		private TextTypes()
		{
		}
	}
}
