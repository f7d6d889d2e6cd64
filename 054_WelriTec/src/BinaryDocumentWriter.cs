/*
 * Holds a caption and an output file format for a document writer. The format defaults to Doc, and
 * every assignment, whether from a constructor or the Format property, goes through one validation
 * step.
 */
using System;
using WelriTec;

internal class BinaryDocumentWriter : DocumentWriter
{
	private string caption;

	private FileFormat format;

	public BinaryDocumentWriter()
		: this(FileFormat.Doc)
	{
	}

	public BinaryDocumentWriter(FileFormat format)
	{
		SetFormat(format);
	}

	public override FileFormat Format
	{
		get
		{
			return format;
		}
		set
		{
			SetFormat(value);
		}
	}

	public string Caption
	{
		get
		{
			return caption;
		}
		set
		{
			caption = value;
		}
	}

	/// <summary>
	/// Only Doc and Dot are accepted. Any other value throws ArgumentException and leaves the
	/// stored format as it was.
	/// </summary>
	private void SetFormat(FileFormat value)
	{
		int num = 1;
		switch (value)
		{
		case FileFormat.Doc:
		case FileFormat.Dot:
			format = value;
			return;
		}
		throw new ArgumentException(WelriTec.BookmarkStart.b("", num));
	}
}
