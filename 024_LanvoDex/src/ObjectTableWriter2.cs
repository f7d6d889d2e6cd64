/*
 * Serializes an embedded font as an sfnt-style file. Each of thirteen font-file tables is wrapped
 * in an ObjectEntry. Only entries whose tag appears in the font's asxc list and whose table loaded
 * are kept, sorted ordinally by tag. The writer then emits a 12-byte header, one 16-byte directory
 * record per table, and finally the table bodies in that same order.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal partial class ObjectTableWriter2 : FontSubsetBuilder {
	public override void __n5feceb66ffc86f38d952786c() {
		int key = 7;
		EmbeddedFont font = (EmbeddedFont) aeud;
		using (BigEndianWriter writer = new BigEndianWriter(aeue, false)) {
			Hashtable tables = new Hashtable();
			ArrayList entries = new ArrayList();
			tables.Add(PdfNamedAction.b("ណ", key), CreateEntry(PdfNamedAction.b("ណ", key), font.GetFontFile().asxr()));
			tables.Add(PdfNamedAction.b("ត", key), CreateEntry(PdfNamedAction.b("ត", key), font.GetFontFile().asxs()));
			tables.Add(PdfNamedAction.b("ថ", key), CreateEntry(PdfNamedAction.b("ថ", key), font.GetFontFile().asxk()));
			tables.Add(PdfNamedAction.b("ទ", key), CreateEntry(PdfNamedAction.b("ទ", key), font.GetFontFile().asxg()));
			tables.Add(PdfNamedAction.b("ធ", key), CreateEntry(PdfNamedAction.b("ធ", key), font.GetFontFile().asxm()));
			tables.Add(PdfNamedAction.b("ន", key), CreateEntry(PdfNamedAction.b("ន", key), font.GetFontFile().asxn()));
			tables.Add(PdfNamedAction.b("ប", key), CreateEntry(PdfNamedAction.b("ប", key), font.GetFontFile().asxj()));
			tables.Add(PdfNamedAction.b("ផ", key), CreateEntry(PdfNamedAction.b("ផ", key), font.GetFontFile().asxi()));
			tables.Add(PdfNamedAction.b("ពw", key), CreateEntry(PdfNamedAction.b("ពw", key), font.GetFontFile().asxt()));
			tables.Add(PdfNamedAction.b("ភ", key), CreateEntry(PdfNamedAction.b("ភ", key), font.GetFontFile().asxh()));
			tables.Add(PdfNamedAction.b("ព", key), CreateEntry(PdfNamedAction.b("ព", key), font.GetFontFile().asxl()));
			tables.Add(PdfNamedAction.b("ស", key), CreateEntry(PdfNamedAction.b("ស", key), font.GetFontFile().asxo()));
			tables.Add(PdfNamedAction.b("ហ", key), CreateEntry(PdfNamedAction.b("ហ", key), font.GetFontFile().asxu()));
			// Ordinal comparison sorts tags by raw character code, so uppercase tags come before
			// lowercase ones; SortedList.Add throws if asxc names the same tag twice.
			SortedList sorted = new SortedList(new OrdinalNameComparer());
			foreach (string tag in font.GetFontFile().asxc) {
				foreach (string name in tables.Keys) {
					if (name == tag) {
						sorted.Add(name, name);
					}
				}
			}
			foreach (DictionaryEntry entry in sorted) {
				ObjectEntry table = (ObjectEntry) tables[entry.Key];
				if (table.isLoaded) {
					entries.Add(table);
				}
			}
			// Bodies start right after the header and directory: with 9 tables this is 12 + 16*9 =
			// 156.
			uint offset = (uint) (16 * entries.Count + 12);
			writer.lqn(65536u);
			writer.lqp((ushort) entries.Count);
			// Log2Table gives floor(log2(count)), so for 9 tables entrySelector is 3, searchRange
			// is 8*16 = 128 and rangeShift is (9-8)*16 = 16.
			ushort entrySelector = Log2Table[entries.Count];
			writer.lqp((ushort) ((1 << entrySelector) * 16));
			writer.lqp(entrySelector);
			writer.lqp((ushort) ((entries.Count - (1 << entrySelector)) * 16));
			foreach (ObjectEntry table in entries) {
				string tag = table.name;
				if (tag == PdfNamedAction.b("", key)) {
					tag = PdfNamedAction.b("", key);
				}
				if (tag.Length != 4) {
					tag = tag + PdfNamedAction.b("1", key);
				}
				writer.lqn(tag);
				// The record slots hold tag, flags, offset and size, where the sfnt directory has
				// tag, checksum, offset and length.
				writer.lqn(table.flags);
				writer.lqn(offset);
				writer.lqn(table.size);
				// Advancing by the body's actual byte length makes each record point at where its
				// body lands in the loop below.
				offset += (uint) table.content.Length;
			}
			// Bodies must follow the directory order, because each record's offset was computed
			// from that order.
			foreach (ObjectEntry table in entries) {
				writer.lqn(table.content);
			}
		}
	}
	/// <summary>
	/// A null table leaves isLoaded false, so the entry is left out of the directory; otherwise iwg
	/// fills its content, size and flags.
	/// </summary>
	private ObjectEntry CreateEntry(string name, TableBase table) {
		ObjectEntry entry = new ObjectEntry();
		entry.name = name;
		if (table != null) {
			entry.isLoaded = true;
			table.iwg(out entry.content, out entry.size, out entry.flags);
		}
		return entry;
	}
	static ObjectTableWriter2() {
		Log2Table = new ushort[]{0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4};
	}

	private class OrdinalNameComparer : IComparer {
		public int Compare(object first, object second) {
			return string.CompareOrdinal((string)first, (string)second);
		}
	}

	private partial class ObjectEntry {
		public ObjectEntry() {
			isLoaded = false;
			flags = 0u;
			size = 0u;
			content = null;
			name = null;
		}
	}
}
