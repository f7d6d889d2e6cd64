/*
 * Loads fonts into one private font collection and looks up their families by name. LoadFamily
 * adds the font's content, taken from a file path or an in-memory byte array, then searches every
 * family in the collection. Fonts added by earlier calls therefore stay searchable. Dispose
 * releases the collection, and no method may be called afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

/// <summary>
/// Return <see cref="FontFamily"/>.
/// </summary>
internal class PrivateFontLoader : IDisposable
{
	private PrivateFontCollection fonts;

	#region Constructors and destructors
	public PrivateFontLoader()
	{
		fonts = new PrivateFontCollection();
	}
	/// <summary>
	/// Dispose all.
	/// </summary>
	public void Dispose()
	{
		if (fonts != null)
		{
			fonts.Dispose();
			fonts = null;
		}

		GC.SuppressFinalize(this);
	}
	#endregion

	#region Methods
	public FontFamily LoadFamily(FontMetrics2 font)
	{
		// File
		AddFont(font.Family.GetContent());

		return FindFamily(font.FamilyName);
	}
	#endregion

	#region Implementation (helper methods)
	private void AddFont(ContentPart content)
	{
		// Content of any other type adds nothing, but FindFamily still searches fonts added
		// earlier.
		if (content is FileStreamSource)
		{
			fonts.AddFontFile(((FileStreamSource)content).GetFilePath());
		}
		else if (content is ByteStreamSource2)
		{
			AddMemoryFont((ByteStreamSource2)content);
		}
	}

	private void AddMemoryFont(ByteStreamSource2 source)
	{
		byte[] data = source.Data;

		// Pinning stops the garbage collector from moving the array while its address is passed to
		// the native call; the handle is freed in finally even if AddMemoryFont throws.
		System.Runtime.InteropServices.GCHandle pinnedData = System.Runtime.InteropServices.GCHandle.Alloc(data, System.Runtime.InteropServices.GCHandleType.Pinned);
		try
		{
			fonts.AddMemoryFont(pinnedData.AddrOfPinnedObject(), data.Length);
		}
		finally
		{
			pinnedData.Free();
		}
	}

	private FontFamily FindFamily(string name)
	{
		FontFamily[] families = fonts.Families;

		FontFamily family;
		for (int i = 0; i < families.Length; i++)
		{
			family = families[i];

			if (CommonHelpers.AreEqualStrings(family.Name, name))
			{
				return family;
			}
		}

		// Null when no family name matches.
		return null;
	}
	#endregion
}
