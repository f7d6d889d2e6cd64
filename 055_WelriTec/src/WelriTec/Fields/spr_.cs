/*
 * Writes font descriptions and embedded font payloads through the nzz writer, with elements
 * qualified by the "w14" or "odttf" entries of odc. The dictionary overload sets up odc and nzz
 * over a new memory stream, adds each font's bytes to nzx under its bare name, and then hands the
 * stream to nzx at "/word/fonts/". The wk overload writes one font's optional properties, each
 * guarded by HasKey, as hex, decimal or keyword text from the small formatting helpers, then
 * passes any OpenType embeddings on. Each embedding takes a relation id from the oab counter,
 * which oeg resets, and its bytes are stored under that id.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using System.Collections.Generic;
using System.IO;
using System.Text;
using WelriTec.Fields;
using System.Globalization;
using WelriTec.Collections;
using WelriTec.Utilities;
using WelriTec.Themes.HtmlHandler;
using System.Linq;
using WelriTec.Reporting;
using WelriTec.Fields.Shapes;
using WelriTec.Documents.Charts;
namespace WelriTec.Fields
{
	internal partial class sprᬶ : IDisposable
	{
		#region Methods
		private void ᜀ(Dictionary<string, byte[]> fonts)
		{
			if (fonts == null)
				return;
			// A null or empty dictionary returns before odc, nzz or nzx are touched.
			if (fonts.Count <= 0) return;
			odc = nzy.DocxNameSpace.ᜃ()["w14"];
			MemoryStream stream = new MemoryStream();
			nzz = (this.ᜂ(stream));
			nzz.ᜃ("w14", odc["w14"]);
			foreach (string name in fonts.Keys)
			{
				byte[] data = fonts[name];
				// The Replace calls strip every "/word/fonts/" occurrence, so for name "Arial" the
				// built path "/word/fonts/Arial/word/fonts/" becomes "Arial" wherever the replaced
				// form is used.
				string path = "/word/fonts/" + name.Replace("/word/fonts/", string.Empty) + "/word/fonts/";
				this.ᜀ(stream, name, "application/x-font-ttf", path.Replace("/word/fonts/", string.Empty));
				// Font data is added to nzx only when nzx.ᜆ returns -1 for the bare name.
				if (nzx.ᜆ(path.Replace("/word/fonts/", string.Empty)) == -1)
				{
					nzx.ᜁ(path, new MemoryStream(data), false, FileAttributes.Archive);
				}
			}
			nzz.ᜁ();
			nzz.ᜅ();
			// The shared stream is passed to nzx only after the loop and the two closing nzz
			// calls, so it holds every entry written above.
			nzx.ᜁ("/word/fonts/", stream, false, FileAttributes.Archive);
		}
		private void ᜀ(wk font)
		{
			nzz.ᜃ("w14", odc["w14"]);
			nzz.ᜁ("w14", odc["w14"], font.ᜅ());
			if (font.HasKey(1))
			{
				nzz.ᜃ("w14", odc["w14"]);
				string altName = font.ᜉ();
				// Text from the first "AXt" onward is dropped and NUL separators become
				// semicolons, so "A\0BAXtC" yields "A;B".
				if (altName.IndexOf("AXt") >= 0)
				{
					altName = altName.Substring(0, altName.IndexOf("AXt"));
				}
				altName = altName.Replace('\0', ';');
				nzz.ᜁ("w14", odc["w14"], altName);
				nzz.ᜁ();
			}
			if (font.HasKey(2))
			{
				nzz.ᜃ("w14", odc["w14"]);
				nzz.ᜁ("w14", odc["w14"], this.ᜀ(font.ᜋ()));
				nzz.ᜁ();
			}
			// When font.ᜀ() is false, an element is opened and closed with no value.
			if (!font.ᜀ())
			{
				nzz.ᜃ("w14", odc["w14"]);
				nzz.ᜁ();
			}
			if (font.HasKey(3))
			{
				nzz.ᜃ("w14", odc["w14"]);
				nzz.ᜁ("w14", odc["w14"], this.ᜃ(font.ᜇ()));
				nzz.ᜁ();
			}
			if (font.HasKey(4))
			{
				nzz.ᜃ("w14", odc["w14"]);
				nzz.ᜁ("w14", odc["w14"], this.ᜀ(font.ᜃ()));
				nzz.ᜁ();
			}
			if (font.HasKey(5))
			{
				nzz.ᜃ("w14", odc["w14"]);
				nzz.ᜁ("w14", odc["w14"], this.ᜀ(font.ᜌ()));
				nzz.ᜁ();
			}
			if (font.HasKey(6))
			{
				nzz.ᜃ("w14", odc["w14"]);
				// The 24 bytes from font.ᜆ() are written as six 4-byte groups, each with its byte
				// order reversed.
				nzz.ᜁ("w14", odc["w14"], ᜀ(font.ᜆ(), 0, 4, true));
				nzz.ᜁ("w14", odc["w14"], ᜀ(font.ᜆ(), 4, 4, true));
				nzz.ᜁ("w14", odc["w14"], ᜀ(font.ᜆ(), 8, 4, true));
				nzz.ᜁ("w14", odc["w14"], ᜀ(font.ᜆ(), 12, 4, true));
				nzz.ᜁ("w14", odc["w14"], ᜀ(font.ᜆ(), 16, 4, true));
				nzz.ᜁ("w14", odc["w14"], ᜀ(font.ᜆ(), 20, 4, true));
				nzz.ᜁ();
			}
			sprừ[] embeddedFonts = font.ᜀ(EmbeddedFontFormat.OpenType);
			if (embeddedFonts != null)
			{
				this.ᜀ(embeddedFonts);
			}
			nzz.ᜁ();
		}
		private string ᜄ(int value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}
		private string ᜃ(int value)
		{
			// The X4 format pads to at least four uppercase hex digits: 255 gives "00FF", while
			// 70000 gives "11170".
			return value.ToString("X4", CultureInfo.InvariantCulture);
		}
		private string ᜀ(byte[] bytes)
		{
			return this.ᜀ(bytes, 0, bytes.Length, false);
		}
		private string ᜀ(byte[] bytes, int offset, int count, bool reverse)
		{
			StringBuilder builder = new StringBuilder(count * 2);
			int step;
			if (!reverse)
			{
				step = 1;
			}
			else
			{
				step = -1;
				// Reversal starts at the group's last byte, so offset 4 with count 4 reads indices
				// 7, 6, 5, 4.
				offset += count - 1;
			}
			for (int i = 0; i < count; i++)
			{
				builder.Append(this.ᜀ(bytes[offset]));
				offset += step;
			}
			return builder.ToString();
		}
		private char[] ᜀ(byte value)
		{
			char[] chars = new char[2];
			// The high nibble picks the first character and the low nibble the second, so 0xAB
			// uses nzw[10] and then nzw[11].
			chars[0] = nzw[value >> 4 & 15];
			chars[1] = nzw[value & 15];
			return chars;
		}
		private string ᜀ(FontFamily family)
		{
			switch (family)
			{
				case FontFamily.Roman:
					return "roman";
				case FontFamily.Swiss:
					return "swiss";
				case FontFamily.Decorative:
					return "decorative";
				case FontFamily.Modern:
					return "modern";
				case FontFamily.Script:
					return "script";
			}
			return "auto";
		}
		private string ᜀ(FontPitch pitch)
		{
			switch (pitch)
			{
				case FontPitch.Fixed:
					return "fixed";
				case FontPitch.Variable:
					return "variable";
			}
			return "default";
		}
		private void ᜀ(sprừ[] embeddedFonts)
		{
			if (embeddedFonts == null)
				return;
			foreach (sprừ embeddedFont in embeddedFonts)
			{
				if (embeddedFont == null)
					continue;
				// odb is post-incremented, so with odb at 3 the name is
				// "embeddedFont3embeddedFont" and odb becomes 4.
				string fontName = "embeddedFont" + ᜄ(odb++) + "embeddedFont";
				this.ᜀ(embeddedFont, fontName);
			}
		}
		private void ᜀ(sprừ embeddedFont, string fontName)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				// oeh pre-increments oab, so after oeg the first id is "rId1", and ids keep rising
				// until the next reset.
				string relationId = this.oeh();
				string fontKey = tt.ᜀ(embeddedFont, stream);
				ᝃ().Add(relationId, stream.ToArray());
				nzz.ᜂ("odttf", this.ᜀ(embeddedFont.ᜇ()), odc["odttf"]);
				nzz.ᜀ("odttf", "binary", odc["odttf"], relationId);
				if (embeddedFont.ᜆ())
				{
					nzz.ᜀ("odttf", "binary", odc["odttf"], "odttf");
				}
				nzz.ᜀ("odttf", "binary", odc["odttf"], fontKey);
				nzz.ᜁ();
				// oau records that at least one embedded font was written.
				oau = true;
			}
		}
		private void oeg()
		{
			oab = 0;
		}
		private string oeh()
		{
			return string.Format("rId{0}", ++oab);
		}
		private string ᜀ(EmbeddedFontStyle style)
		{
			switch (style)
			{
				case EmbeddedFontStyle.Regular:
					return "regular";
				case EmbeddedFontStyle.Bold:
					return "bold";
				case EmbeddedFontStyle.Italic:
					return "italic";
				case EmbeddedFontStyle.BoldItalic:
					return "boldItalic";
			}
			// Any style outside the four listed values throws.
			throw new ArgumentException("fontStyle");
		}
		#endregion

	}
}
