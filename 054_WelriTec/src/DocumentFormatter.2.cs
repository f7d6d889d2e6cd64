/*
 * Abstract base for format-specific formatters that holds shared flags and a file name, with a
 * factory that picks the subclass for a FileFormat.
 */
using System;
using WelriTec;

internal abstract class DocumentFormatter
{
	private bool isEnabled;

	private bool isLocked;

	private string fileName;

	private bool isHidden;

	private bool isStrict;

	/// <summary>
	/// Caching is on by default; ApplyDefaults turns it off.
	/// </summary>
	private bool useCache = true;

	public abstract FileFormat Format { get; set; }

	/// <summary>
	/// Sets enabled and locked and disables caching, leaving hidden, strict and the file name
	/// untouched; subclasses may override it.
	/// </summary>
	internal virtual void ApplyDefaults()
	{
		IsEnabled = true;
		IsLocked = true;
		UseCache = false;
	}

	internal bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}

	/// <summary>
	/// Base defaults are read supported and write not; subclasses override these.
	/// </summary>
	internal virtual bool SupportsWrite
	{
		get
		{
			return false;
		}
	}

	internal virtual bool SupportsRead
	{
		get
		{
			return true;
		}
	}

	internal bool UseCache
	{
		get
		{
			return useCache;
		}
		set
		{
			useCache = value;
		}
	}

	public string FileName
	{
		get
		{
			return fileName;
		}
		set
		{
			fileName = value;
		}
	}

	public bool IsLocked
	{
		get
		{
			return isLocked;
		}
		set
		{
			isLocked = value;
		}
	}

	public bool IsHidden
	{
		get
		{
			return isHidden;
		}
		set
		{
			isHidden = value;
		}
	}

	public bool IsStrict
	{
		get
		{
			return isStrict;
		}
		set
		{
			isStrict = value;
		}
	}

	/// <summary>
	/// The four Word package formats share one class that receives the format, as do Odt and Ott;
	/// any other value throws ArgumentException.
	/// </summary>
	public static DocumentFormatter Create(FileFormat format)
	{
		switch (format)
		{
		case FileFormat.Dotm:
		case FileFormat.Docm:
		case FileFormat.Docx:
		case FileFormat.Dotx:
			return new WordDocumentFormatter(format);
		case FileFormat.WordML:
			return new WordMlFormatter();
		case FileFormat.Odt:
		case FileFormat.Ott:
			return new OdtSaveOptions(format);
		default:
			throw new ArgumentException(BookmarkStart.b("", 9));
		}
	}

	public static DocumentFormatter Open(string fileName)
	{
		return null;
	}
}
