/*
 * Loads the complete binary font data behind a System.Drawing Font through GDI calls and wraps it
 * in an in-memory stream. One table is parsed from it into a FontHeaderTable exposed as Header.
 * All reading happens inside the constructor, while the stream is open.
 */
using System;
using System.Drawing;
using System.IO;

internal class FontHeaderLoader
{
	private FontDataReader reader;

	private FontHeaderTable header;

	public FontHeaderTable Header
	{
		get
		{
			return header;
		}
	}

	public FontHeaderLoader(Font font)
	{
		byte[] array = ReadFontData(font);
		using (MemoryStream input = new MemoryStream(array))
		{
			reader = new FontDataReader(input);
			reader.oqc();
			LoadHeader();
		}
	}

	private void LoadHeader()
	{
		reader.oqc(WelriTec.BookmarkStart.b("", 7));
		header = new FontHeaderTable(reader.opy());
	}

	private byte[] ReadFontData(Font font)
	{
		int key = 15;
		if (font == null)
		{
			throw new ArgumentNullException(WelriTec.BookmarkStart.b("", key));
		}
		byte[] array = null;
		IntPtr deviceContext = FontSerializer.CreateDC(WelriTec.BookmarkStart.b("", key), null, null, IntPtr.Zero);
		IntPtr fontHandle = font.ToHfont();
		IntPtr previousFont = FontSerializer.SelectObject(deviceContext, fontHandle);
		// The first call, with a null buffer and zero length, only learns the data size;
		// uint.MaxValue signals failure and raises an exception.
		uint size = FontSerializer.GetFontData(deviceContext, 0u, 0u, null, 0u);
		if (size == uint.MaxValue)
		{
			NativeMethods.GetLastError();
			throw new Exception(WelriTec.BookmarkStart.b("", key));
		}
		array = new byte[size];
		FontSerializer.GetFontData(deviceContext, 0u, 0u, array, size);
		// The original font is put back into the device context before the handles are deleted.
		IntPtr selectedFont = FontSerializer.SelectObject(deviceContext, previousFont);
		FontSerializer.DeleteObject(selectedFont);
		FontSerializer.DeleteObject(previousFont);
		FontSerializer.DeleteDC(fontHandle);
		FontSerializer.DeleteDC(deviceContext);
		return array;
	}
}
