/*
 * Holds HTML export settings: a document type that a subclass fixes through the protected
 * constructor, plus switches for embedded fonts and images and a replaceable conversion parameter.
 */
using LanvoDex.Implementation.Exporting.PdfToHtml;

internal abstract class HtmlExportOptionsBase
{
	private bool useEmbeddedFonts;

	private bool includeImages;

	private readonly HtmlDocumentType documentType;

	private PdfToHtmlParameter parameter;

	public HtmlDocumentType DocumentType
	{
		get
		{
			return documentType;
		}
	}

	internal PdfToHtmlParameter Parameter
	{
		get
		{
			return parameter;
		}
		set
		{
			parameter = value;
		}
	}

	public bool UseEmbeddedFonts
	{
		get
		{
			return useEmbeddedFonts;
		}
		set
		{
			useEmbeddedFonts = value;
		}
	}

	public bool IncludeImages
	{
		get
		{
			return includeImages;
		}
		set
		{
			includeImages = value;
		}
	}

	protected HtmlExportOptionsBase(HtmlDocumentType documentType)
	{
		// Images default to on; embedded fonts stay off until set.
		includeImages = true;
		this.documentType = documentType;
	}
}
