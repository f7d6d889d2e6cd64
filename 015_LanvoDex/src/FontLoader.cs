/*
 * Loads font families into a private GDI+ font collection: LoadFamily adds the key's font source,
 * either from bytes in memory or from a file path, and then searches the collection's families for
 * the requested name. Dispose releases the collection and nulls the field, so a second Dispose
 * does nothing.
 */
using LanvoDex.Actions;

using System;

using System.Collections.Concurrent;


using System.Drawing.Text;



using System.Runtime.InteropServices;



using LanvoDex.General.Paper.Drawing.Rendering.Dml.Texts;
using System.Drawing;

internal class FontLoader :IDisposable
{
    public void Dispose()
	{
		if (this.fonts != null)
		{
			((IDisposable)this.fonts).Dispose();
			this.fonts = null;
		}
		GC.SuppressFinalize(this);
	}

    private PrivateFontCollection fonts;

	public FontLoader()
	{
		this.fonts = new PrivateFontCollection();
	}

	public FontFamily LoadFamily(CodeKey A_0)
	{
		this.AddSource(A_0.FontEntry().GetSource());
		return this.FindFamily(A_0.FamilyName());
	}

	private void AddSource(ContentSource2 A_0)
	{
		if (A_0 is ByteContent)
		{
			this.AddMemoryFont((ByteContent)A_0);
			return;
		}
		// Sources of any other type add nothing, and the lookup that follows may then return null.
		if (A_0 is FileContent)
		{
			this.fonts.AddFontFile(((FileContent)A_0).FilePath());
		}
	}

	private void AddMemoryFont(ByteContent A_0)
	{
		byte[] array = A_0.Data;
		GCHandle gchandle = GCHandle.Alloc(array, GCHandleType.Pinned);
		try
		{
			this.fonts.AddMemoryFont(gchandle.AddrOfPinnedObject(), array.Length);
		}
		finally
		{
			gchandle.Free();
		}
	}

	private FontFamily FindFamily(string A_0)
	{
		FontFamily result;
		// The first match wins, and no match returns null.
		foreach (FontFamily fontFamily in this.fonts.Families)
		{
			if (NameComparer.AreEqual(fontFamily.Name, A_0))
			{
				result = fontFamily;
				return result;
			}
		}
		result = null;
		return result;
	}}
