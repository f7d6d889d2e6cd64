using Spire.License;
using System;
using System.Drawing;
using System.Drawing.Text;

internal class EmbeddedFontLoader
{
#if WELRITEC_EMBEDDEDFONTLOADER_RESOURCE_UNUSED // the parsed font of GetResource (below, under #if)
	private FontResource2 resource;
#endif

	private PrivateFontCollection fontCollection;

	private readonly byte[] fontBytes;

	private readonly WelriTec.Documents.EmbeddedFontFormat source;

	private readonly WelriTec.Documents.EmbeddedFontStyle options;

	private readonly bool isEmbedded;

	private bool resourceLoaded;

	internal EmbeddedFontLoader(byte[] fontBytes, WelriTec.Documents.EmbeddedFontFormat source, WelriTec.Documents.EmbeddedFontStyle options, bool isEmbedded)
	{
		if (fontBytes == null)
		{
			throw new ArgumentNullException("LicElem");
		}
		this.fontBytes = fontBytes;
		this.source = source;
		this.options = options;
		this.isEmbedded = isEmbedded;
	}

	internal byte[] GetFontBytes()
	{
		return fontBytes;
	}

	internal WelriTec.Documents.EmbeddedFontFormat GetSource()
	{
		return source;
	}

	internal WelriTec.Documents.EmbeddedFontStyle GetOptions()
	{
		return options;
	}

	internal bool GetIsEmbedded()
	{
		return isEmbedded;
	}

	internal FontFamily GetFontFamily()
	{
		if (fontBytes != null && fontCollection == null)
		{
			RegisterFont();
		}
		if (fontCollection != null && fontCollection.Families.Length > 0)
		{
			return fontCollection.Families[0];
		}
		return null;
	}

#if WELRITEC_EMBEDDEDFONTLOADER_RESOURCE_UNUSED // GetResource/LoadResource: named by no file; FontResource2 is a LanvoDex internal type and FontDecoder a hashed name no named twin settles
	internal FontResource2 GetResource()
	{
		if (!resourceLoaded)
		{
			resource = LoadResource();
			resourceLoaded = true;
		}
		return resource;
	}

	private FontResource2 LoadResource()
	{
		try
		{
			if (fontBytes == null)
			{
				return null;
			}
			byte[] array = null;
			if (source == WelriTec.Documents.EmbeddedFontFormat.OpenType)
			{
				array = fontBytes;
			}
			else if (source == WelriTec.Documents.EmbeddedFontFormat.EmbeddedOpenType)
			{
				array = DataUtility.__nd4735e3a265e16eee03f5971(fontBytes);
			}
			return (array != null) ? new FontDecoder().__n5feceb66ffc86f38d952786c(array, (string)null) : null;
		}
		catch (Exception)
		{
			return null;
		}
	}
#endif

	internal void RegisterFont(PrivateFontCollection collection)
	{
		if (fontBytes == null)
		{
			return;
		}
		byte[] array = null;
		if (source == WelriTec.Documents.EmbeddedFontFormat.OpenType)
		{
			array = fontBytes;
		}
		else if (source == WelriTec.Documents.EmbeddedFontFormat.EmbeddedOpenType)
		{
			array = DataUtility.TryExtractFont(fontBytes);
		}
		if (array == null)
		{
			return;
		}
		if (collection == null)
		{
			collection = new PrivateFontCollection();
		}
		IntPtr intPtr = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(array.Length);
		if (intPtr != IntPtr.Zero)
		{
			try
			{
				System.Runtime.InteropServices.Marshal.Copy(array, 0, intPtr, array.Length);
				collection.AddMemoryFont(intPtr, array.Length);
			}
			catch (Exception)
			{
			}
			finally
			{
				System.Runtime.InteropServices.Marshal.FreeCoTaskMem(intPtr);
			}
		}
	}

	private void RegisterFont()
	{
		if (fontCollection == null)
		{
			fontCollection = new PrivateFontCollection();
		}
		RegisterFont(fontCollection);
	}
}
