/*
 * A mutable struct bundling a font file name, its content stream and a PrivateFontCollection, with
 * no logic of its own; being a value type, setting a property on a copy leaves the original
 * unchanged.
 */
using System.Drawing.Text;
using System.IO;

internal struct FontResource2
{
	private PrivateFontCollection fontCollection;

	private string fileName;

	private Stream contentStream;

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

	public Stream ContentStream
	{
		get
		{
			return contentStream;
		}
		set
		{
			contentStream = value;
		}
	}

	public PrivateFontCollection FontCollection
	{
		get
		{
			return fontCollection;
		}
		set
		{
			fontCollection = value;
		}
	}
}
