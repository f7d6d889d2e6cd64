/*
 * Holds the options for saving in OOXML-based formats: the target file format, file name, an
 * internal OOXML version and flags for including text boxes, headers, footers, footnotes and
 * comments. Both constructors and SetFileFormat validate the format through ApplyFileFormat. The
 * public ScopeKind version is stored as a SpanKind through SetInternalVersion, which also raises
 * versionChanged.
 */
using System;
using WelriTec;
using WelriTec.Fields;

internal partial class OoxmlSaveOptions : FormatHandler
{
	#region Felder
	/// <summary>
	/// Set to true by SetInternalVersion, which SetOoxmlVersion and CreateForVersion both call; the
	/// constructors leave it false.
	/// </summary>
	private bool versionChanged;

	private FileFormat fileFormat;
	#endregion
	#region Konstruktoren
	public OoxmlSaveOptions() : this(FileFormat.Docx)
	{
	}

	public OoxmlSaveOptions(FileFormat format)
	{
		ApplyFileFormat(format);
	}
	#endregion
	#region Methods
	internal static OoxmlSaveOptions CreateForVersion(SpanKind version)
	{
		OoxmlSaveOptions options = new OoxmlSaveOptions(FileFormat.Docx);
		options.SetInternalVersion(version);
		return options;
	}

	/// <summary>
	/// Clears headers, footers, footnotes and comments, which otherwise start as true from their
	/// initializers; includeTextBoxes is left as it is.
	/// </summary>
	internal override void Reset()
	{
		base.Reset();
		SetIncludeHeaders(false);
		SetIncludeFooters(false);
		SetIncludeFootnotes(false);
		SetIncludeComments(false);
	}

	public FileFormat GetFileFormat()
	{
		return fileFormat;
	}

	public void SetFileFormat(FileFormat format)
	{
		ApplyFileFormat(format);
	}

	private void ApplyFileFormat(FileFormat format)
	{
		int formatValue = (int)format;
		// Numeric values 2 through 14 are accepted, plus WordXml whatever its value; for example a
		// format with value 1 or 15 throws ArgumentException and leaves fileFormat unchanged.
		if ((formatValue < 2 || formatValue > 14) && format != FileFormat.WordXml)
		{
			throw new System.ArgumentException
			("An invalid SaveFormat for this options type was chosen.");
		}
		fileFormat = format;
	}

	public ScopeKind GetOoxmlVersion()
	{
		// Maps each SpanKind value to the ScopeKind in the same position; any other value throws
		// rather than falling back to a default.
		switch (GetInternalVersion())
		{
		default:
			throw new InvalidOperationException("Unknown OOXML version value.");
		case SpanKind.Value0:
			return ScopeKind.Value0;
		case SpanKind.Value1:
			return ScopeKind.Value1;
		case SpanKind.Value2:
			return ScopeKind.Value2;
		}
	}

	public void SetOoxmlVersion(ScopeKind version)
	{
		switch (version)
		{
		case ScopeKind.Value0:
			SetInternalVersion(SpanKind.Value0);
			break;
		case ScopeKind.Value1:
			SetInternalVersion(SpanKind.Value1);
			break;
		case ScopeKind.Value2:
			SetInternalVersion(SpanKind.Value2);
			break;
		default:
			throw new InvalidOperationException("Unknown OOXML version value.");
		}
	}
	#endregion

	#region Properties

	internal SpanKind GetInternalVersion()
	{
		return internalVersion;
	}

	internal void SetInternalVersion(SpanKind version)
	{
		internalVersion = version;
		versionChanged = true;
	}

	internal bool GetIncludeTextBoxes()
	{
		return includeTextBoxes;
	}

	internal void SetIncludeTextBoxes(bool value)
	{
		includeTextBoxes = value;
	}

	internal bool GetIncludeHeaders()
	{
		return includeHeaders;
	}

	internal void SetIncludeHeaders(bool value)
	{
		includeHeaders = value;
	}

	internal bool GetIncludeFooters()
	{
		return includeFooters;
	}

	internal void SetIncludeFooters(bool value)
	{
		includeFooters = value;
	}

	internal bool GetIncludeFootnotes()
	{
		return includeFootnotes;
	}

	internal void SetIncludeFootnotes(bool value)
	{
		includeFootnotes = value;
	}

	internal bool GetIncludeComments()
	{
		return includeComments;
	}

	internal void SetIncludeComments(bool value)
	{
		includeComments = value;
	}

	internal bool GetVersionChanged()
	{
		return versionChanged;
	}

	public string GetFileName()
	{
		return this.fileName;
	}

	public void SetFileName(string value)
	{
		this.fileName = value;
	}
	#endregion
	#region Felder
	string fileName;
	SpanKind internalVersion;
	/// <summary>
	/// Unlike the other include flags, this one starts false.
	/// </summary>
	bool includeTextBoxes;
	bool includeHeaders = true;
	bool includeFooters = true;
	bool includeFootnotes = true;
	bool includeComments = true;
	#endregion
}
