/*
 * Reads the raw font file bytes of a GDI+ Font through GDI, then parses the table directory and
 * one named table into a FontTableInfo. All parsing happens inside the constructor.
 */
using System;
using System.Drawing;
using System.IO;
using WelriTec;

internal class SystemFontData
{
	private FontStreamReader fontReader;

	private FontTableInfo fontInfo;

	public FontTableInfo FontInfo()
	{
		return fontInfo;
	}

	public SystemFontData(Font font)
	{
		byte[] buffer = GetFontData(font);
		using MemoryStream stream = new MemoryStream(buffer);
		fontReader = new FontStreamReader(stream);
		fontReader.ReadTableDirectory();
		ReadFontInfo();
	}

	private void ReadFontInfo()
	{
		fontReader.SeekTable(BookmarkStart.GetString("龌叀噚碜罞", 3));
		fontInfo = new FontTableInfo(fontReader.ReadTable());
	}

	private byte[] GetFontData(Font font)
	{
		if (font == null)
		{
			throw new ArgumentNullException(nameof(font));
		}
		byte[] result = null;
		nint num = NativeGdi.CreateDC(BookmarkStart.GetString("崰碒䬔", 15), null, null, IntPtr.Zero);
		nint num2 = font.ToHfont();
		nint hgdiobj = NativeGdi.SelectObject(num, num2);
		// With a null buffer and zero size, GetFontData returns the size of the whole font;
		// uint.MaxValue signals failure.
		uint fontData = NativeGdi.GetFontData(num, 0u, 0u, null, 0u);
		if (fontData == uint.MaxValue)
		{
			Win32Error.GetLastError();
			throw new Exception(BookmarkStart.GetString("娒└䌖Ư娘愚刜怞堠簢崰┲㌴⬶崸䔺灼嬾娀堂渄", 15));
		}
		result = new byte[fontData];
		NativeGdi.GetFontData(num, 0u, 0u, result, fontData);
		// Restoring the earlier selection hands back the font handle that was selected above.
		nint hgdiobj2 = NativeGdi.SelectObject(num, hgdiobj);
		NativeGdi.DeleteObject(hgdiobj2);
		NativeGdi.DeleteObject(hgdiobj);
		NativeGdi.DeleteDC(num2);
		NativeGdi.DeleteDC(num);
		return result;
	}
}
