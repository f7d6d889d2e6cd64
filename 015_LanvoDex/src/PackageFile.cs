/*
 * Describes one file of a package: a bare file name, a content stream and a compression flag.
 */
using System;
using System.IO;

internal class PackageFile
{
	private Stream content;

	private string fileName;

	private bool isCompressed;

	public string FileName
	{
		get
		{
			return fileName;
		}
		set
		{
			int num = 14;
			NameComparer.CheckArgument(value, LanvoDex.Actions.PdfNamedAction.b("", num));
			// Any directory part makes the value invalid: for "dir/a.txt" GetFileName returns
			// "a.txt", which is not equal to the value, so it throws.
			if (Path.GetFileName(value) != value)
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", num));
			}
			fileName = value;
		}
	}

	public Stream Content
	{
		get
		{
			return content;
		}
		set
		{
			content = value;
		}
	}

	internal bool HasContent
	{
		get
		{
			// HasContent becomes true once a non-null stream is assigned to Content.
			return content != null;
		}
	}

	public bool IsCompressed
	{
		get
		{
			return isCompressed;
		}
		set
		{
			isCompressed = value;
		}
	}
}
