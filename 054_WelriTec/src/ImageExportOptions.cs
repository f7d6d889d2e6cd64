/*
 * Holds image export settings as private fields behind getter and setter method pairs, on top of
 * SaveOptionsBase. The save format is fixed at FileFormat.Auto, and SetSaveFormat throws for any
 * other value. Among the flag and number setters, only SetPageLimit checks its input; the rest
 * store what they are given.
 */
using System;
using WelriTec;

internal class ImageExportOptions : SaveOptionsBase
{
	private bool embedFonts;

	private bool keepLayout;

	private bool exportBookmarks;

	private bool exportComments;

	private int pageLimit;

	private bool compatibility;

	private bool encrypted;

	private bool hyperlinks;

	private bool isProtected;

	private bool signed;

	private int timeout;

	public ImageExportOptions()
	{
		// Only timeout gets a non-default start value here, so every bool field starts false and
		// pageLimit starts at 0.
		timeout = 100;
	}

	public override FileFormat SaveFormat()
	{
		return FileFormat.Auto;
	}

	/// <summary>
	/// The value is never stored because SaveFormat always reports Auto; this call can only reject
	/// other formats.
	/// </summary>
	public override void SetSaveFormat(FileFormat value)
	{
		if (value != FileFormat.Auto)
		{
			throw new ArgumentException("An invalid SaveFormat for this options type was chosen.");
		}
	}

	public int Timeout()
	{
		return timeout;
	}

	public void SetTimeout(int value)
	{
		timeout = value;
	}

	public bool EmbedFonts()
	{
		return embedFonts;
	}

	public void SetEmbedFonts(bool value)
	{
		embedFonts = value;
	}

	public bool KeepLayout()
	{
		return keepLayout;
	}

	public void SetKeepLayout(bool value)
	{
		keepLayout = value;
	}

	public ImageExportOptions Clone()
	{
		return (ImageExportOptions)MemberwiseClone();
	}

	public bool ExportBookmarks()
	{
		return exportBookmarks;
	}

	public void SetExportBookmarks(bool value)
	{
		exportBookmarks = value;
	}

	public bool ExportComments()
	{
		return exportComments;
	}

	public void SetExportComments(bool value)
	{
		exportComments = value;
	}

	public int PageLimit()
	{
		return pageLimit;
	}

	public void SetPageLimit(int value)
	{
		// Zero passes; a negative value throws before the field changes, so the old limit stays.
		if (value < 0)
		{
			throw new ArgumentOutOfRangeException("value");
		}
		pageLimit = value;
	}

	public bool Compatibility()
	{
		return compatibility;
	}

	public void SetCompatibility(bool value)
	{
		compatibility = value;
	}

	public bool Encrypted()
	{
		return encrypted;
	}

	public void SetEncrypted(bool value)
	{
		encrypted = value;
	}

	public bool Hyperlinks()
	{
		return hyperlinks;
	}

	public void SetHyperlinks(bool value)
	{
		hyperlinks = value;
	}

	public bool Protected()
	{
		return isProtected;
	}

	public void SetProtected(bool value)
	{
		isProtected = value;
	}

	public bool Signed()
	{
		return signed;
	}

	public void SetSigned(bool value)
	{
		signed = value;
	}
}
