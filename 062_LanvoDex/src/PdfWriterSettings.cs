/*
 * Holds per-document options for PDF output: version numbers, content and image compression, image
 * quality, document information strings, font embedding, compliance level and security. Static
 * tables built once map each compression choice to a PDF filter type, which GetContentFilterType
 * and GetImageFilterType look up. Setting non-null security options forces compliance to None, so
 * a ComplianceLevel set after SecurityOptions wins. The Initialized flag is static and shared by
 * every instance.
 */
using System;
using System.Collections;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class PdfWriterSettings
{
	/// <summary>
	/// Both compression settings default to Flate, and image quality defaults to 50 on a 0 to 100
	/// scale.
	/// </summary>
	private PdfCompressionCore contentCompression = PdfCompressionCore.Flate;

	private PdfImageCompressionCore imageCompression = PdfImageCompressionCore.Flate;

	private int imageQuality = 50;

	private static bool initialized;

	private string title;

	private string subject;

	private string keywords;

	private string producer;

	private string creator;

	private string language;

	/// <summary>
	/// Version numbers start at 0 until set, and nothing here checks their range.
	/// </summary>
	private int majorVersion;

	private int minorVersion;

	private bool isEncrypted;

	private bool embedFonts;

	/// <summary>
	/// Enabled starts true, unlike the other flags, which default to false.
	/// </summary>
	private bool enabled = true;

	private static readonly Hashtable ContentFilters;

	private static readonly Hashtable ImageFilters;

	private PdfCompliance complianceLevel;

	private PdfRc4SecurityHandler contentFilter;

	internal bool FlushPending;

	private PdfSecurityOptions securityOptions;

	internal PdfWriterSettings.WriteDelegate Writer;

	/// <summary>
	/// Ccitt3 and Ccitt4 both map to CCITTFaxDecode, so the filter type alone cannot tell them
	/// apart. The content table has no Jpeg or CCITT entries.
	/// </summary>
	static PdfWriterSettings()
	{
		PdfWriterSettings.initialized = false;
		PdfWriterSettings.ContentFilters = new Hashtable();
		PdfWriterSettings.ImageFilters = new Hashtable();
		PdfWriterSettings.ContentFilters.Add(PdfCompressionCore.None, PdfFilterType.None);
		PdfWriterSettings.ContentFilters.Add(PdfCompressionCore.Rle, PdfFilterType.RunLengthDecode);
		PdfWriterSettings.ContentFilters.Add(PdfCompressionCore.Lzw, PdfFilterType.LZWDecode);
		PdfWriterSettings.ContentFilters.Add(PdfCompressionCore.Flate, PdfFilterType.FlateDecode);
		PdfWriterSettings.ImageFilters.Add(PdfImageCompressionCore.None, PdfFilterType.None);
		PdfWriterSettings.ImageFilters.Add(PdfImageCompressionCore.Rle, PdfFilterType.RunLengthDecode);
		PdfWriterSettings.ImageFilters.Add(PdfImageCompressionCore.Lzw, PdfFilterType.LZWDecode);
		PdfWriterSettings.ImageFilters.Add(PdfImageCompressionCore.Flate, PdfFilterType.FlateDecode);
		PdfWriterSettings.ImageFilters.Add(PdfImageCompressionCore.Jpeg, PdfFilterType.DCTDecode);
		PdfWriterSettings.ImageFilters.Add(PdfImageCompressionCore.Ccitt3, PdfFilterType.CCITTFaxDecode);
		PdfWriterSettings.ImageFilters.Add(PdfImageCompressionCore.Ccitt4, PdfFilterType.CCITTFaxDecode);
	}

	internal PdfWriterSettings()
	{
	}

	public static bool Initialized
	{
		get
		{
			return PdfWriterSettings.initialized;
		}
		set
		{
			PdfWriterSettings.initialized = value;
		}
	}

	internal int MajorVersion
	{
		get
		{
			return this.majorVersion;
		}
		set
		{
			this.majorVersion = value;
		}
	}

	internal int MinorVersion
	{
		get
		{
			return this.minorVersion;
		}
		set
		{
			this.minorVersion = value;
		}
	}

	internal PdfCompressionCore ContentCompression
	{
		get
		{
			return this.contentCompression;
		}
		set
		{
			this.contentCompression = value;
		}
	}

	internal PdfImageCompressionCore ImageCompression
	{
		get
		{
			return this.imageCompression;
		}
		set
		{
			this.imageCompression = value;
		}
	}

	internal int ImageQuality
	{
		get
		{
			return this.imageQuality;
		}
		set
		{
			// Both ends are accepted: 0 and 100 pass, while -1 or 101 throw ArgumentException and
			// leave the previous quality unchanged.
			if (value < 0 || value > 100)
			{
				throw new ArgumentException(PdfNamedAction.DecryptString("", 11));
			}
			this.imageQuality = value;
		}
	}

	internal bool IsEncrypted
	{
		get
		{
			return this.isEncrypted;
		}
		set
		{
			this.isEncrypted = value;
		}
	}

	internal bool UsesEncodedImageFilter
	{
		get
		{
			// True only for Jpeg, Ccitt3 and Ccitt4, the choices mapped to DCTDecode or
			// CCITTFaxDecode; None, Rle, Lzw and Flate give false.
			switch (this.imageCompression)
			{
			case PdfImageCompressionCore.Jpeg:
			case PdfImageCompressionCore.Ccitt3:
			case PdfImageCompressionCore.Ccitt4:
				return true;
			default:
				return false;
			}
		}
	}

	internal PdfFilterType GetContentFilterType()
	{
		// A compression value with no table entry yields null from the Hashtable, and the unboxing
		// cast then throws NullReferenceException rather than returning a default.
		return (PdfFilterType)PdfWriterSettings.ContentFilters[this.contentCompression];
	}

	internal PdfFilterType GetImageFilterType()
	{
		return (PdfFilterType)PdfWriterSettings.ImageFilters[this.imageCompression];
	}

	internal bool EmbedFonts
	{
		get
		{
			return this.embedFonts;
		}
		set
		{
			this.embedFonts = value;
		}
	}

	internal string Title
	{
		get
		{
			return this.title;
		}
		set
		{
			this.title = value;
		}
	}

	internal string Subject
	{
		get
		{
			return this.subject;
		}
		set
		{
			this.subject = value;
		}
	}

	internal string Language
	{
		get
		{
			return this.language;
		}
		set
		{
			this.language = value;
		}
	}

	internal string Keywords
	{
		get
		{
			return this.keywords;
		}
		set
		{
			this.keywords = value;
		}
	}

	internal string Producer
	{
		get
		{
			return this.producer;
		}
		set
		{
			this.producer = value;
		}
	}

	internal string Creator
	{
		get
		{
			return this.creator;
		}
		set
		{
			this.creator = value;
		}
	}

	internal PdfCompliance ComplianceLevel
	{
		get
		{
			return this.complianceLevel;
		}
		set
		{
			this.complianceLevel = value;
		}
	}

	internal PdfRc4SecurityHandler ContentFilter
	{
		get
		{
			return this.contentFilter;
		}
		set
		{
			this.contentFilter = value;
		}
	}

	internal PdfSecurityOptions SecurityOptions
	{
		get
		{
			return this.securityOptions;
		}
		set
		{
			this.securityOptions = value;
			// Assigning null leaves the compliance level as it was, while any non-null options
			// reset it to None.
			if (value != null)
			{
				this.ComplianceLevel = PdfCompliance.None;
			}
		}
	}

	public bool Enabled
	{
		get
		{
			return this.enabled;
		}
		set
		{
			this.enabled = value;
		}
	}

	/// <summary>
	/// Callback signature for the Writer field, taking font metrics, the spr᜔ value and the output
	/// stream.
	/// </summary>
	internal delegate void WriteDelegate(FontMetrics metrics, spr᜔ glyphs, Stream stream);
}
