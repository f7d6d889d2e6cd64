/*
 * Common base for HTML export settings: the document type is fixed at construction, while the
 * enabled flag, image conversion flag and conversion parameters can be changed afterwards.
 */
using LanvoDex.Implementation.Exporting.PdfToHtml;

internal abstract class HtmlExportOptionsBase
{
	protected HtmlExportOptionsBase(HtmlDocumentType documentType)
	{
		// Options start enabled; convertImages keeps its default of false.
		this.isEnabled = true;
		this.documentType = documentType;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public HtmlDocumentType DocumentType()
	{
		return this.documentType;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal PdfToHtmlParameter Parameters()
	{
		// Stays null until SetParameters is called.
		return this.parameters;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	internal void SetParameters(PdfToHtmlParameter value)
	{
		this.parameters = value;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public bool ConvertImages()
	{
		return this.convertImages;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetConvertImages(bool value)
	{
		this.convertImages = value;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public bool IsEnabled()
	{
		return this.isEnabled;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SetIsEnabled(bool value)
	{
		this.isEnabled = value;
	}

	private bool convertImages;

	private bool isEnabled;

	/// <summary>
	/// Readonly, so a derived class chooses the type once through the base constructor.
	/// </summary>
	private readonly HtmlDocumentType documentType;

	private PdfToHtmlParameter parameters;
}
