/*
 * Serves as the base for per-file-format option objects, holding a name and several flags.
 * CreateFor picks the concrete subclass for a FileFormat value. FindByName always returns null.
 */
using System;
using WelriTec;
using WelriTec.Fields;

internal abstract partial class FormatHandler
{
	/// <summary>
	/// Until Reset runs, isActive and isEnabled are false and isVisible is true.
	/// </summary>
	private bool isActive;

	private bool isEnabled;

	private string name;

	private bool isHidden;

	private bool isLocked;

	private bool isVisible = true;

	public abstract FileFormat Format { get; set; }

	protected FormatHandler()
	{
	}

	/// <summary>
	/// Reset leaves the handler active and enabled but not visible, the reverse of the visibility
	/// default.
	/// </summary>
	internal virtual void Reset()
	{
		IsActive(true);
		IsEnabled(true);
		IsVisible(false);
	}

	internal bool IsActive()
	{
		return isActive;
	}

	internal void IsActive(bool A_0)
	{
		isActive = A_0;
	}

	/// <summary>
	/// By default a handler declares export support only, and subclasses override these to change
	/// that.
	/// </summary>
	internal virtual bool SupportsImport()
	{
		return false;
	}

	internal virtual bool SupportsExport()
	{
		return true;
	}

	internal bool IsVisible()
	{
		return isVisible;
	}

	internal void IsVisible(bool A_0)
	{
		isVisible = A_0;
	}

	public void Name(string A_0)
	{
		name = A_0;
	}

	public string Name()
	{
		return name;
	}

	public bool IsEnabled()
	{
		return isEnabled;
	}

	public void IsEnabled(bool A_0)
	{
		isEnabled = A_0;
	}

	public bool IsHidden()
	{
		return isHidden;
	}

	public void IsHidden(bool A_0)
	{
		isHidden = A_0;
	}

	public bool IsLocked()
	{
		return isLocked;
	}

	public void IsLocked(bool A_0)
	{
		isLocked = A_0;
	}

	public static FormatHandler CreateFor(FileFormat A_0)
	{
		// The four Word package variants share one class that is told which variant it is. Any
		// format not listed here throws ArgumentException.
		switch (A_0)
		{
		case FileFormat.Docm:
		case FileFormat.Dotm:
		case FileFormat.Dotx:
		case FileFormat.Docx:
			return new WordFormatSaveOptions(A_0);
		case FileFormat.WordML:
			return new WordMLFormatSaveOptions();
		case FileFormat.Odt:
		case FileFormat.Ott:
			return new OdtSaveOptions(A_0);
		default:
			throw new ArgumentException(BookmarkStart.DecodeString("Нќќ", 9));
		}
	}

	public static FormatHandler FindByName(string A_0)
	{
		return null;
	}
}
