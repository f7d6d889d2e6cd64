// The 'post' table: glyph index of a glyph name (formats 1 and 2, with the 258 standard Macintosh names of
// the TrueType specification); 0 (.notdef) when the name is not there.
using System;
using System.Collections.Generic;
using System.Text;

namespace LanvoDex.General.Render.Font.OpenTypeFile
{
	internal class Table_post : OTTable
	{
		private static readonly string[] standardNames = (
			".notdef .null nonmarkingreturn space exclam quotedbl numbersign dollar percent ampersand quotesingle " +
			"parenleft parenright asterisk plus comma hyphen period slash zero one two three four five six seven " +
			"eight nine colon semicolon less equal greater question at A B C D E F G H I J K L M N O P Q R S T U V " +
			"W X Y Z bracketleft backslash bracketright asciicircum underscore grave a b c d e f g h i j k l m n o " +
			"p q r s t u v w x y z braceleft bar braceright asciitilde Adieresis Aring Ccedilla Eacute Ntilde " +
			"Odieresis Udieresis aacute agrave acircumflex adieresis atilde aring ccedilla eacute egrave " +
			"ecircumflex edieresis iacute igrave icircumflex idieresis ntilde oacute ograve ocircumflex odieresis " +
			"otilde uacute ugrave ucircumflex udieresis dagger degree cent sterling section bullet paragraph " +
			"germandbls registered copyright trademark acute dieresis notequal AE Oslash infinity plusminus " +
			"lessequal greaterequal yen mu partialdiff summation product pi integral ordfeminine ordmasculine " +
			"Omega ae oslash questiondown exclamdown logicalnot radical florin approxequal Delta guillemotleft " +
			"guillemotright ellipsis nonbreakingspace Agrave Atilde Otilde OE oe endash emdash quotedblleft " +
			"quotedblright quoteleft quoteright divide lozenge ydieresis Ydieresis fraction currency " +
			"guilsinglleft guilsinglright fi fl daggerdbl periodcentered quotesinglbase quotedblbase perthousand " +
			"Acircumflex Ecircumflex Aacute Edieresis Egrave Iacute Icircumflex Idieresis Igrave Oacute " +
			"Ocircumflex apple Ograve Uacute Ucircumflex Ugrave dotlessi circumflex tilde macron breve dotaccent " +
			"ring cedilla hungarumlaut ogonek caron Lslash lslash Scaron scaron Zcaron zcaron brokenbar Eth eth " +
			"Yacute yacute Thorn thorn minus multiply onesuperior twosuperior threesuperior onehalf onequarter " +
			"threequarters franc Gbreve gbreve Idotaccent Scedilla scedilla Cacute cacute Ccaron ccaron dcroat").Split(' ');

		private Dictionary<string, int> nameToGlyph;

		internal Table_post(OTFont font, uint tag, byte[] data) : base(font, tag, data)
		{
		}

		internal int GetGlyphNameIndex(string name)
		{
			if (nameToGlyph == null)
				nameToGlyph = ReadNames();
			int glyph;
			if (name != null && nameToGlyph.TryGetValue(name, out glyph))
				return glyph;
			return 0;
		}

		private Dictionary<string, int> ReadNames()
		{
			Dictionary<string, int> names = new Dictionary<string, int>();
			uint version = GetUInt(0);
			if (version == 0x00010000)
			{
				for (int i = 0; i < standardNames.Length; i++)
					names[standardNames[i]] = i;
			}
			else if (version == 0x00020000 && Length >= 34)
			{
				int glyphCount = GetUShort(32);
				int pos = 34 + glyphCount * 2;
				List<string> custom = new List<string>();
				while (pos < Length)
				{
					int len = GetByte(pos);
					if (pos + 1 + len > Length)
						break;
					custom.Add(Encoding.ASCII.GetString(Data, pos + 1, len));
					pos += 1 + len;
				}
				for (int glyph = 0; glyph < glyphCount; glyph++)
				{
					int index = GetUShort(34 + glyph * 2);
					string glyphName = null;
					if (index < standardNames.Length)
						glyphName = standardNames[index];
					else if (index - standardNames.Length < custom.Count)
						glyphName = custom[index - standardNames.Length];
					if (glyphName != null && !names.ContainsKey(glyphName))
						names[glyphName] = glyph;
				}
			}
			return names;
		}
	}
}
