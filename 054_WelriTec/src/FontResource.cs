/*
 * Groups a path string, a private font collection and a stream in one mutable struct; copies of it
 * share the same collection and stream objects.
 */
using System.IO;
using System.Drawing.Text;

internal struct FontResource
{
	private string	familyName;

	private PrivateFontCollection	fonts;
	private Stream fontStream;


	#region Propertyies
	/// <summary>
	/// Reads and writes the familyName field.
	/// </summary>
	public string ResourcePath { get { return familyName; } set { familyName = value; } }
	public PrivateFontCollection FontCollection {get { return fonts; } set { fonts = value; }}
	public Stream ResourceStream
	{
		get { return fontStream; }
		set { fontStream = value; }
	}
	#endregion
}
