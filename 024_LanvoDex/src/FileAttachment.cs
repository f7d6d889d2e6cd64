/*
 * Holds an attachment's file name, data stream and enabled flag behind get/set methods, and the
 * name setter rejects any value that carries a directory part.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;

internal class FileAttachment
{
	private Stream dataStream;

	private string fileName;

	private bool isEnabled;

	[SpecialName]
	public string GetFileName()
	{
		return fileName;
	}

	[SpecialName]
	public void SetFileName(string value)
	{
		int num = 9;
		StringHelper.zou(value, PdfNamedAction.b("", num));
		// Path.GetFileName keeps only the last path segment, so "docs/a.txt" gives "a.txt",
		// differs and throws, while a bare "a.txt" passes.
		if (Path.GetFileName(value) != value)
		{
			throw new ArgumentException(PdfNamedAction.b("", num));
		}
		fileName = value;
	}

	[SpecialName]
	public Stream GetDataStream()
	{
		return dataStream;
	}

	[SpecialName]
	public void SetDataStream(Stream value)
	{
		dataStream = value;
	}

	[SpecialName]
	internal bool HasDataStream()
	{
		return dataStream != null;
	}

	[SpecialName]
	public bool GetIsEnabled()
	{
		return isEnabled;
	}

	[SpecialName]
	public void SetIsEnabled(bool value)
	{
		isEnabled = value;
	}
}
