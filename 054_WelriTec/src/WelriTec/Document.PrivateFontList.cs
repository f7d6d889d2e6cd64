// Written from its callers (the docx font-table writer DocxPackageWriter.WriteXmlPart EmbedFontFaces): the
// document's private font files (Document.PrivateFontList, as the twins DocumentExporter.3 and DocumentFieldWriter.3 read
// it) and the bytes of an installed font (FontBytes.GetFontData, the GDI read the HTML and EPUB exporters make inline).
using System;
using System.Collections.Generic;
using System.Drawing;

namespace WelriTec
{
	public partial class Document
	{
		private readonly List<PrivateFontPath> m_privateFontList = new List<PrivateFontPath>();

		/// <summary>
		/// Font files outside the installed fonts, embedded in the saved file when their family and style are used.
		/// </summary>
		public List<PrivateFontPath> PrivateFontList
		{
			get { return m_privateFontList; }
		}
	}
}

/// <summary>
/// The whole font file of an installed font, read through GDI (as EpubExporter and HtmlExporter read it).
/// </summary>
internal static class FontBytes
{
	internal static byte[] GetFontData(Font font)
	{
		IntPtr hDC = GdiFontNative.CreateDC("DISPLAY", null, null, IntPtr.Zero);
		IntPtr hFont = font.ToHfont();
		IntPtr hOld = GdiFontNative.SelectObject(hDC, hFont);
		uint size = GdiFontNative.GetFontData(hDC, 0u, 0u, null, 0u);
		byte[] data = new byte[size];
		GdiFontNative.GetFontData(hDC, 0u, 0u, data, size);
		GdiFontNative.SelectObject(hDC, hOld);
		GdiFontNative.DeleteObject(hFont);
		GdiFontNative.DeleteDC(hDC);
		return data;
	}
}
