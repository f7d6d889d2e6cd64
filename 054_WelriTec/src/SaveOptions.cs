/*
 * Holds save settings: the file format, a template, a file name and two flags. The constructors
 * and SetFileFormat all pass through SetFormatChecked, and the default constructor picks Docx. A
 * new instance starts enabled, and ResetState disables it after the base reset.
 */
using System;
using WelriTec;

internal class SaveOptions : SaveOptionsBase
{
	private FileFormat fileFormat;

	private TemplateInfo template;

	private bool isLocked;

	private string fileName;

	private bool isEnabled = true;

	public SaveOptions()
		: this(FileFormat.Docx)
	{
	}

	public SaveOptions(FileFormat A_0)
	{
		SetFormatChecked(A_0);
	}

	internal override void ResetState()
	{
		base.ResetState();
		IsEnabled(false);
	}

	public override FileFormat GetFileFormat()
	{
		return fileFormat;
	}

	public override void SetFileFormat(FileFormat value)
	{
		SetFormatChecked(value);
	}

	/// <summary>
	/// Only Docx, Dotx, Docm and Dotm are stored; any other value throws ArgumentException and
	/// keeps the previous format.
	/// </summary>
	private void SetFormatChecked(FileFormat A_0)
	{
		switch (A_0)
		{
		case FileFormat.Docx:
		case FileFormat.Dotx:
		case FileFormat.Docm:
		case FileFormat.Dotm:
			fileFormat = A_0;
			return;
		}
		throw new ArgumentException(BookmarkStart.b("", 16));
	}

	public string FileName()
	{
		return fileName;
	}

	public void FileName(string value)
	{
		fileName = value;
	}

	public TemplateInfo Template()
	{
		return template;
	}

	public void Template(TemplateInfo value)
	{
		template = value;
	}

	internal bool IsLocked()
	{
		return isLocked;
	}

	internal void IsLocked(bool A_0)
	{
		isLocked = A_0;
	}

	internal bool IsEnabled()
	{
		return isEnabled;
	}

	internal void IsEnabled(bool value)
	{
		isEnabled = value;
	}
}
