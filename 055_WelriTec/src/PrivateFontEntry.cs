/*
 * Value-type bundle pairing a font name with its source stream and the PrivateFontCollection
 * holding it. Copies of the struct share the referenced stream and collection objects.
 */
using System.Drawing.Text;
using System.IO;

internal struct PrivateFontEntry
{
	/// <summary>
	/// In a default instance all three fields are null.
	/// </summary>
	private PrivateFontCollection fontCollection;

	private string fontName;

	private Stream fontStream;

	public string FontName
	{
		get
		{
			return fontName;
		}
		set
		{
			fontName = value;
		}
	}

	public Stream FontStream
	{
		get
		{
			return fontStream;
		}
		set
		{
			fontStream = value;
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
