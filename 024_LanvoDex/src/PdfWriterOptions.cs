/// <summary>
/// Carries the settings for writing a PDF: document metadata strings, resolution, text and image
/// compression, JPEG quality, font embedding, bookmark export, compliance level and security.
/// Compression choices are plain enum fields; GetContentFilter and GetImageFilter turn them into
/// PDF filter types through two static lookup tables filled once by the static constructor.
/// SecurityOptions and Compliance are linked: assigning non-null SecurityOptions forces Compliance
/// to None, so the order of assignment decides which setting survives. UseLegacyMode is static and
/// therefore shared by every instance.
/// </summary>
internal class PdfWriterOptions
{
	/// <summary>
	/// Signature of the Writer field, taking a GlyphCodec, a CharacterSet and the destination
	/// stream.
	/// </summary>
	internal delegate void WriteCallback(GlyphCodec A_0, CharacterSet A_1, System.IO.Stream A_2);

	internal WriteCallback Writer;

	/// <summary>
	/// Static, so one assignment changes the mode for every options object in the process.
	/// </summary>
	private static bool useLegacyMode;

	private string title;

	private string author;

	private string subject;

	private string keywords;

	private string creator;

	private string producer;

	/// <summary>
	/// Both resolutions start at 0, since neither field has an initializer.
	/// </summary>
	private int resolutionX;

	private int resolutionY;

	/// <summary>
	/// Text and image compression both default to Flate.
	/// </summary>
	private LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfCompressionCore textCompression = LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfCompressionCore.Flate;

	private LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore imageCompression = LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Flate;

	/// <summary>
	/// The setter enforces a 0 to 100 range, but this initial value of 50 does not pass through it.
	/// </summary>
	private int jpegQuality = 50;

	private bool embedFullFonts;

	private bool exportBookmarks;

	/// <summary>
	/// Keyed by boxed PdfCompressionCore values; filled only in the static constructor and read by
	/// GetContentFilter.
	/// </summary>
	private static readonly System.Collections.Hashtable contentFilters;

	private static readonly System.Collections.Hashtable imageFilters;

	private LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfCompliance compliance;

	/// <summary>
	/// A separate flag; no member of this class links it to SecurityHandler or SecurityOptions.
	/// </summary>
	internal bool EnableEncryption;

	private PdfRc4SecurityHandler securityHandler;

	private LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfSecurity.PdfSecurityOptions securityOptions;

	/// <summary>
	/// Starts true.
	/// </summary>
	private bool enabled = true;

	internal PdfWriterOptions()
	{
	}

	public static bool UseLegacyMode
	{
		get
		{
			return useLegacyMode;
		}
		set
		{
			useLegacyMode = value;
		}
	}

	internal int ResolutionX
	{
		get
		{
			return resolutionX;
		}
		set
		{
			resolutionX = value;
		}
	}

	internal int ResolutionY
	{
		get
		{
			return resolutionY;
		}
		set
		{
			resolutionY = value;
		}
	}

	internal LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfCompressionCore TextCompression
	{
		get
		{
			return textCompression;
		}
		set
		{
			textCompression = value;
		}
	}

	internal LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore ImageCompression
	{
		get
		{
			return imageCompression;
		}
		set
		{
			imageCompression = value;
		}
	}

	/// <summary>
	/// Both bounds are inclusive: 0 and 100 are stored, while 101 or -1 throws ArgumentException
	/// and leaves the previous value in place.
	/// </summary>
	internal int JpegQuality
	{
		get
		{
			return jpegQuality;
		}
		set
		{
			if (value < 0 || value > 100)
			{
				throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7));
			}
			jpegQuality = value;
		}
	}

	internal bool EmbedFullFonts
	{
		get
		{
			return embedFullFonts;
		}
		set
		{
			embedFullFonts = value;
		}
	}

	/// <summary>
	/// Returns true only for Jpeg, Ccitt3 and Ccitt4; None, Rle, Lzw, Flate and any other value
	/// return false.
	/// </summary>
	internal bool IsLossyImage()
	{
		switch (imageCompression)
		{
		case LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Jpeg:
		case LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Ccitt3:
		case LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Ccitt4:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Looks up the current textCompression in contentFilters, for example Lzw gives LZWDecode; for
	/// a value with no entry the Hashtable returns null and the unboxing cast throws
	/// NullReferenceException.
	/// </summary>
	internal LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType GetContentFilter()
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType)contentFilters[textCompression];
	}

	/// <summary>
	/// Same lookup against imageFilters; Ccitt3 and Ccitt4 both yield CCITTFaxDecode, so the
	/// returned filter alone does not tell them apart.
	/// </summary>
	internal LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType GetImageFilter()
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType)imageFilters[imageCompression];
	}

	internal bool ExportBookmarks
	{
		get
		{
			return exportBookmarks;
		}
		set
		{
			exportBookmarks = value;
		}
	}

	/// <summary>
	/// Runs once before the first use of the type, so both tables are complete before any instance
	/// can call the Get methods.
	/// </summary>
	static PdfWriterOptions()
	{
		useLegacyMode = false;
		// Content has four entries (None, Rle, Lzw, Flate) and images add Jpeg, Ccitt3 and Ccitt4
		// for seven; adding an enum member without a row here breaks its lookup.
		contentFilters = new System.Collections.Hashtable();
		imageFilters = new System.Collections.Hashtable();
		contentFilters.Add(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfCompressionCore.None, LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.None);
		contentFilters.Add(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfCompressionCore.Rle, LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.RunLengthDecode);
		contentFilters.Add(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfCompressionCore.Lzw, LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.LZWDecode);
		contentFilters.Add(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfCompressionCore.Flate, LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.FlateDecode);
		imageFilters.Add(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.None, LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.None);
		imageFilters.Add(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Rle, LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.RunLengthDecode);
		imageFilters.Add(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Lzw, LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.LZWDecode);
		imageFilters.Add(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Flate, LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.FlateDecode);
		imageFilters.Add(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Jpeg, LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.DCTDecode);
		imageFilters.Add(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Ccitt3, LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.CCITTFaxDecode);
		imageFilters.Add(LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfImageCompressionCore.Ccitt4, LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering.PdfFilterType.CCITTFaxDecode);
	}

	internal string Title
	{
		get
		{
			return title;
		}
		set
		{
			title = value;
		}
	}

	internal string Author
	{
		get
		{
			return author;
		}
		set
		{
			author = value;
		}
	}

	internal string Producer
	{
		get
		{
			return producer;
		}
		set
		{
			producer = value;
		}
	}

	internal string Subject
	{
		get
		{
			return subject;
		}
		set
		{
			subject = value;
		}
	}

	internal string Keywords
	{
		get
		{
			return keywords;
		}
		set
		{
			keywords = value;
		}
	}

	internal string Creator
	{
		get
		{
			return creator;
		}
		set
		{
			creator = value;
		}
	}

	/// <summary>
	/// A value set here is overwritten with None whenever a non-null SecurityOptions is assigned
	/// afterwards.
	/// </summary>
	internal LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfCompliance Compliance
	{
		get
		{
			return compliance;
		}
		set
		{
			compliance = value;
		}
	}

	internal PdfRc4SecurityHandler SecurityHandler
	{
		get
		{
			return securityHandler;
		}
		set
		{
			securityHandler = value;
		}
	}

	internal LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfSecurity.PdfSecurityOptions SecurityOptions
	{
		get
		{
			return securityOptions;
		}
		set
		{
			securityOptions = value;
			// Setting Compliance to some level and then SecurityOptions to an object leaves
			// Compliance at None; the reverse order keeps that level alongside the security
			// options. Assigning null leaves Compliance untouched.
			if (value != null)
			{
				Compliance = LanvoDex.General.Paper.Drawing.Rendering.Pdf.PdfCompliance.None;
			}
		}
	}

	public bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}
}
