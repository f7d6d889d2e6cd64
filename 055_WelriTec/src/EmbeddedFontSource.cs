/*
 * Holds the bytes of an embedded font together with its format, style and subset flag, and turns
 * those bytes into usable fonts on demand. OpenType bytes are used as they are, EmbeddedOpenType
 * bytes are first passed through __n2b85d861d375fef1681f969b.ᜂ, and any other format yields
 * nothing. GetFontFamily loads the bytes lazily into a private GDI+ font collection through
 * LoadFonts and LoadInto. GetParsedFont parses them once and caches the result.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using WelriTec;
using WelriTec.Documents;

internal partial class EmbeddedFontSource
{
	internal EmbeddedFontSource(byte[] A_0, EmbeddedFontFormat A_1, EmbeddedFontStyle A_2, bool A_3)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("wjEAOsVbS1fx8NKyeILMerElvmkscLZ58R", 18));
		}
		fontData = A_0;
		format = A_1;
		style = A_2;
		isSubsetted = A_3;
	}

	internal byte[] GetFontData()
	{
		return fontData;
	}

	internal EmbeddedFontFormat GetFormat()
	{
		return format;
	}

	internal EmbeddedFontStyle GetStyle()
	{
		return style;
	}

	internal bool GetIsSubsetted()
	{
		return isSubsetted;
	}

	internal FontFamily GetFontFamily()
	{
		// LoadFonts always leaves fontCollection set, so loading runs only on the first call; if
		// nothing was added, this and later calls return null without retrying.
		if (fontData != null && fontCollection == null)
		{
			LoadFonts();
		}
		if (fontCollection == null)
		{
			return null;
		}
		if (fontCollection.Families.Length <= 0)
		{
			return null;
		}
		return fontCollection.Families[0];
	}

	internal __ne9abc0f4b34e183fde5ca05a GetParsedFont()
	{
		// isParsed marks that parsing has run, so a null result from a failed parse is cached too
		// and is not retried.
		if (!isParsed)
		{
			gxm = ParseFont();
			isParsed = true;
		}
		return gxm;
	}

	private __ne9abc0f4b34e183fde5ca05a ParseFont()
	{
		byte[] data = null;
		__ne9abc0f4b34e183fde5ca05a result = null;
		try
		{
			if (fontData == null)
			{
				return null;
			}
			if (format == EmbeddedFontFormat.OpenType)
			{
				data = fontData;
			}
			else if (format == EmbeddedFontFormat.EmbeddedOpenType)
			{
				data = __n2b85d861d375fef1681f969b.ᜂ(fontData);
			}
			if (data == null)
			{
				return null;
			}
			sprᵧ parser = new sprᵧ();
			result = parser.ᜀ(data, (string)null);
		}
		catch (Exception)
		{
			// Any exception from decoding or parsing becomes a null result instead of reaching the
			// caller.
			result = null;
		}
		return result;
	}

	internal void LoadInto(PrivateFontCollection A_0)
	{
		if (fontData == null)
		{
			return;
		}
		byte[] data = null;
		if (format == EmbeddedFontFormat.OpenType)
		{
			data = fontData;
		}
		else if (format == EmbeddedFontFormat.EmbeddedOpenType)
		{
			data = __n2b85d861d375fef1681f969b.ᜂ(fontData);
		}
		if (data == null)
		{
			return;
		}
		if (A_0 == null)
		{
			A_0 = new PrivateFontCollection();
		}
		// AddMemoryFont reads from unmanaged memory, so the bytes are copied into a CoTaskMem
		// block; the finally frees it whether or not adding succeeded, and copy or add errors are
		// swallowed.
		IntPtr buffer = Marshal.AllocCoTaskMem(data.Length);
		if (buffer != IntPtr.Zero)
		{
			try
			{
				try
				{
					Marshal.Copy(data, 0, buffer, data.Length);
					A_0.AddMemoryFont(buffer, data.Length);
				}
				catch (Exception)
				{
				}
			}
			finally
			{
				Marshal.FreeCoTaskMem(buffer);
			}
		}
	}

	private void LoadFonts()
	{
		if (fontCollection == null)
		{
			fontCollection = new PrivateFontCollection();
		}
		LoadInto(fontCollection);
	}

	private PrivateFontCollection fontCollection;

	private readonly byte[] fontData;

	private readonly EmbeddedFontFormat format;

	private readonly EmbeddedFontStyle style;

	private readonly bool isSubsetted;

	private bool isParsed = false;
}
