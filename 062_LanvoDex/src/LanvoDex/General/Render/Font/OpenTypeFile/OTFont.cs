// One font of an sfnt file (a TrueType/OpenType file, or one member of a collection): its table directory,
// the tables by tag, its name and the character-to-glyph mapping the render TrueTypeFont asks for.
using System.Collections.Generic;
using System.Text;

namespace LanvoDex.General.Render.Font.OpenTypeFile
{
	internal class OTFont
	{
		internal struct DirectoryEntry
		{
			internal uint tag;
			internal uint checkSum;
			internal uint offset;
			internal uint length;
		}

		private readonly byte[] file;
		internal readonly uint SfntVersion;
		internal readonly List<DirectoryEntry> Directory = new List<DirectoryEntry>();
		private readonly Dictionary<uint, OTTable> tables = new Dictionary<uint, OTTable>();
		private readonly Dictionary<char, uint> glyphCache = new Dictionary<char, uint>();

		internal OTFont(byte[] file, int offset)
		{
			this.file = file;
			SfntVersion = ReadUInt(offset);
			int count = ReadUShort(offset + 4);
			for (int i = 0; i < count; i++)
			{
				int record = offset + 12 + i * 16;
				if (record + 16 > file.Length)
					break;
				DirectoryEntry entry = new DirectoryEntry();
				entry.tag = ReadUInt(record);
				entry.checkSum = ReadUInt(record + 4);
				entry.offset = ReadUInt(record + 8);
				entry.length = ReadUInt(record + 12);
				Directory.Add(entry);
			}
		}

		internal byte[] GetTableData(uint tag)
		{
			foreach (DirectoryEntry entry in Directory)
			{
				if (entry.tag != tag)
					continue;
				long available = file.Length - entry.offset;
				if (available <= 0)
					return new byte[0];
				byte[] data = new byte[System.Math.Min(entry.length, available)];
				System.Array.Copy(file, (int)entry.offset, data, 0, data.Length);
				return data;
			}
			return null;
		}

		/// <summary>The table of the tag (as its table class where there is one), or null when the font has none.</summary>
		internal OTTable GetTable(uint tag)
		{
			OTTable table;
			if (tables.TryGetValue(tag, out table))
				return table;
			byte[] data = GetTableData(tag);
			if (data != null)
			{
				switch (tag)
				{
					case OpenTypeFileTags.head: table = new Table_head(this, tag, data); break;
					case OpenTypeFileTags.hhea: table = new Table_hhea(this, tag, data); break;
					case OpenTypeFileTags.hmtx: table = new Table_hmtx(this, tag, data); break;
					case OpenTypeFileTags.maxp: table = new Table_maxp(this, tag, data); break;
					case OpenTypeFileTags.loca: table = new Table_loca(this, tag, data); break;
					case OpenTypeFileTags.glyf: table = new Table_glyf(this, tag, data); break;
					case OpenTypeFileTags.cmap: table = new Table_cmap(this, tag, data); break;
					case OpenTypeFileTags.post: table = new Table_post(this, tag, data); break;
					case OpenTypeFileTags.OS2: table = new Table_OS2(this, tag, data); break;
					case OpenTypeFileTags.CFF: table = new Table_CFF(this, tag, data); break;
					default: table = new OTTable(this, tag, data); break;
				}
			}
			tables[tag] = table;
			return table;
		}

		/// <summary>Full font name from the 'name' table (id 4, else PostScript name 6, else family 1).</summary>
		internal string GetFontName()
		{
			OTTable name = GetTable(OpenTypeFileTags.name);
			if (name == null)
				return string.Empty;
			foreach (int nameID in new int[] { 4, 6, 1 })
			{
				string value = ReadName(name, nameID);
				if (!string.IsNullOrEmpty(value))
					return value;
			}
			return string.Empty;
		}

		private static string ReadName(OTTable name, int nameID)
		{
			int count = name.GetUShort(2);
			int storage = name.GetUShort(4);
			string mac = null;
			for (int i = 0; i < count; i++)
			{
				int record = 6 + i * 12;
				if (name.GetUShort(record + 6) != nameID)
					continue;
				int platform = name.GetUShort(record);
				int length = name.GetUShort(record + 8);
				int offset = storage + name.GetUShort(record + 10);
				if (offset + length > name.Length)
					continue;
				if (platform == 3 || platform == 0)
					return Encoding.BigEndianUnicode.GetString(name.Data, offset, length);
				if (platform == 1 && mac == null)
					mac = Encoding.ASCII.GetString(name.Data, offset, length);
			}
			return mac;
		}

		/// <summary>
		/// Glyph of a character through the Unicode subtable (3,1 / 0,x / 3,10), else the symbol subtable (3,0)
		/// with the code itself and, when trySymbolRange, in the U+F000 range, else the Macintosh one (1,0).
		/// 0 when none maps it.
		/// </summary>
		internal uint MapCharToGlyphID(char charCode, bool trySymbolRange)
		{
			Table_cmap cmap = GetTable(OpenTypeFileTags.cmap) as Table_cmap;
			if (cmap == null)
				return 0;
			uint glyph = MapDirectly(cmap, charCode);
			if (glyph != 0)
				return glyph;
			int symbol = cmap.FindSubtable(3, 0);
			if (symbol >= 0)
			{
				glyph = cmap.MapCode(symbol, charCode);
				if (glyph == 0 && trySymbolRange)
					glyph = cmap.MapCode(symbol, 0xF000u | (uint)(charCode & 0xFF));
				if (glyph != 0)
					return glyph;
			}
			int mac = cmap.FindSubtable(1, 0);
			if (mac >= 0)
				glyph = cmap.MapCode(mac, charCode);
			return glyph;
		}

		/// <summary>MapCharToGlyphID, remembered per character.</summary>
		internal uint FastMapCharToGlyphID(char charCode, bool trySymbolRange)
		{
			uint glyph;
			if (trySymbolRange && glyphCache.TryGetValue(charCode, out glyph))
				return glyph;
			glyph = MapCharToGlyphID(charCode, trySymbolRange);
			if (trySymbolRange)
				glyphCache[charCode] = glyph;
			return glyph;
		}

		/// <summary>Whether a Unicode subtable maps the character by itself.</summary>
		internal bool IsMapCharToGlyphIDDirectly(char charCode)
		{
			Table_cmap cmap = GetTable(OpenTypeFileTags.cmap) as Table_cmap;
			return cmap != null && MapDirectly(cmap, charCode) != 0;
		}

		private static uint MapDirectly(Table_cmap cmap, char charCode)
		{
			int subtable = cmap.FindSubtable(3, 1);
			if (subtable < 0)
				subtable = cmap.FindSubtable(0);
			if (subtable < 0)
				subtable = cmap.FindSubtable(3, 10);
			return cmap.MapCode(subtable, charCode);
		}

		private uint ReadUInt(int offset)
		{
			if (offset + 3 >= file.Length)
				return 0;
			return (uint)(file[offset] << 24 | file[offset + 1] << 16 | file[offset + 2] << 8 | file[offset + 3]);
		}

		private ushort ReadUShort(int offset)
		{
			if (offset + 1 >= file.Length)
				return 0;
			return (ushort)(file[offset] << 8 | file[offset + 1]);
		}
	}
}
