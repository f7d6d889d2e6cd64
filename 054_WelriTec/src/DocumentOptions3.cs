/*
 * Save options that accept only the Docx, Dotx, Dotm and Docm formats. Both the constructor and
 * the format property go through SetFormat, so any other format throws ArgumentException. The
 * parameterless constructor picks Docx. IsEnabled starts true, and Reset clears it after the base
 * reset runs.
 */
using System;
using WelriTec;

internal class DocumentOptions3 : FormatMapper
{
	public DocumentOptions3() : this(FileFormat.Docx)
	{
	}

	private FileFormat format;

	private SaveOptions context;

	private bool isActive;

	private bool isEnabled = true;

	private string name;

	public DocumentOptions3(FileFormat format)
	{
		this.SetFormat(format);
	}

	internal override void Reset()
	{
		base.Reset();
		this.IsEnabled = false;
	}

	public override FileFormat __n5feceb66ffc86f38d952786c
	{
		get
		{
			return this.format;
		}
		set
		{
			this.SetFormat(value);
		}
	}

	/// <summary>
	/// A rejected format throws before assignment, so the field keeps its earlier value.
	/// </summary>
	private void SetFormat(FileFormat format)
	{
		switch (format)
		{
		case FileFormat.Docx:
		case FileFormat.Dotx:
		case FileFormat.Dotm:
		case FileFormat.Docm:
			this.format = format;
			return;
		default:
			throw new ArgumentException("There is no writer for this document type.");
		}
	}

	public string Name
	{
		get
		{
			return this.name;
		}
		set
		{
			this.name = value;
		}
	}

	public SaveOptions Context
	{
		get
		{
			return this.context;
		}
		set
		{
			this.context = value;
		}
	}

	internal bool IsActive
	{
		get
		{
			return this.isActive;
		}
		set
		{
			this.isActive = value;
		}
	}

	internal bool IsEnabled
	{
		get
		{
			return this.isEnabled;
		}
		set
		{
			this.isEnabled = value;
		}
	}
}
