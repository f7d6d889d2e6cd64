/*
 * Builds a CID-keyed TrueType font from a PDF font dictionary. The constructor first parses
 * horizontal and vertical width tables and their defaults via ParseWidths, then optionally fills a
 * code-to-glyph table from a two-bytes-per-entry stream. GetWidth, GetSpaceWidth and
 * GetWidthVertical read the width tables, falling back to defaults. GetOutline and
 * MapCharToGlyphId translate a character code through the glyph table before using the underlying
 * font program. Dispose releases the base font and then clears the tables.
 */
using LanvoDex.Actions;
using System.Collections.Generic;
using System.IO;

namespace LanvoDex.General.Render.Font
{
	public class CIDFontType2 : TTFFont
	{
		/// <summary>
		/// Highest code entered so far by MapCID; every code from 1 up to it has an entry in
		/// cidToGidMap.
		/// </summary>
		private int maxCid;
        	private IDictionary<char, float> widths = null;
        	private IDictionary<char, float> verticalWidths = null; 
        	private int defaultWidth = 1000;
        	/// <summary>
        	/// Holds the two vertical defaults, 880 and -1000 unless the dictionary supplies
        	/// replacements; cidToGidMap stays empty when the dictionary has no map entry.
        	/// </summary>
        	private int[] defaultVerticalWidths = { 880, -1000 };	private Dictionary<int, int> cidToGidMap = new Dictionary<int, int>();
		public IDictionary<char, float> Widths
		{
			get
			{
              			return widths;
			}
		}
		internal CIDFontType2(string name, IStatusHolder dic, PDFFontDescriptor descriptor)
			: base(name, dic, descriptor)
		{
            			// Widths are parsed before the map so the defaults and tables exist even
            			// if reading the map throws.
            			this.ParseWidths(dic);
 
			// The map entry may be an inline stream or a reference to one; both branches decode it
			// the same way.
			IStatusHolder map = PDFFontViewer.GetValue(dic, PdfNamedAction.DecodeString("CIDToGIDMap", 14));
			if (map != null)
			{
				if (map is ContentStream)
				{
					ContentStream stream = map as ContentStream;
					stream.ResolveReferences();
					// The running index is the character code, and each pair of bytes read gives
					// the glyph it maps to.
					int gid = 0;
					using (MemoryStream ms = new MemoryStream(stream.DataBytes()))
					{
						BinaryReader reader = new BinaryReader(ms);
						while (ms.Position < ms.Length)
						{
							byte b1 = 0, b2 = 0;
							if (ms.Position < ms.Length)
								b1 = reader.ReadByte();
							if (ms.Position < ms.Length)
								b2 = reader.ReadByte();

							// The bytes are big-endian: bytes 0x01 0x2C map the current index to
							// glyph 300. With an odd-length stream, the last entry takes 0 as its
							// low byte.
							MapCID(gid++, (b1 << 8) + b2);
						}
					}
				}
				else if (map is PdfReference)
				{
					ContentStream stream = (map as PdfReference).get_ResolvedObject() as ContentStream;
					stream.ResolveReferences();
					int gid = 0;
					using (MemoryStream ms = new MemoryStream(stream.DataBytes()))
					{
						BinaryReader reader = new BinaryReader(ms);
						while (ms.Position < ms.Length)
						{
							byte b1 = 0, b2 = 0;
							if (ms.Position < ms.Length)
								b1 = reader.ReadByte();
							if (ms.Position < ms.Length)
								b2 = reader.ReadByte();

							MapCID(gid++, (b1 << 8) + b2);
						}
					}
				}
			}
		}
        		/// <summary>
        		/// Writing a code above maxCid first fills each missing code between them with
        		/// glyph 0, so the table has no gaps. Codes at or below maxCid just overwrite their
        		/// entry.
        		/// </summary>
        		public void MapCID(int cid, int gid)
        		{
            			int i = 0;
            			if (cid > maxCid)
            			{
                			for (i = maxCid + 1; i <= cid; i++)
                    				if (!cidToGidMap.ContainsKey(i))
                        					cidToGidMap.Add(i, 0);
                			maxCid = cid;
            			}
            			cidToGidMap[cid] = gid;
        		}
         		private void ParseWidths(IStatusHolder fontDictionary)
        		{
			IStatusHolder entry = PDFFontViewer.GetValue(fontDictionary, PdfNamedAction.DecodeString("DW", 17));
            			if (entry != null)
            			{
                			defaultWidth = (entry as NumericPrimitive).IntValue();
                			// A zero default width is treated as absent and replaced by 1000.
                			if (defaultWidth == 0)
                    				defaultWidth = 1000;
            			}

			entry = PDFFontViewer.GetValue(fontDictionary, PdfNamedAction.DecodeString("W", 17));
            			if (entry != null)
            			{
                			widths = new Dictionary<char, float>();
                			PdfArray array;
                			if (entry is PdfReference)
                    				array = (entry as PdfReference).get_ResolvedObject() as PdfArray;
                			else
                    				array = entry as PdfArray;

                			// State machine over the array: state 0 reads a first code; state 1
                			// reads either a list of per-code widths or a last code; state 2 reads
                			// one width for the range first..last. Setting state to -1 makes the
                			// increment return it to 0. Example: [1 [500 600] 10 12 700] gives
                			// code 1 = 500, code 2 = 600, and codes 10 to 12 = 700.
                			int state = 0;
                			int first = 0;
                			int last = 0;
                			for (int index = 0; index < array.GetCount(); index++)
                			{
                    				if (state == 0)
                    				{
                        					first = (array.GetItem(index) as NumericPrimitive).IntValue();
                    				}
                    				else if (state == 1)
                    				{
                        					IStatusHolder item = array.GetItem(index);
                        					if (item is PdfReference)
                            						item = (item as PdfReference).get_ResolvedObject();
                        					if (item is PdfArray)
                        					{
                            						PdfArray widthArray = item as PdfArray;
                            						for (int i = 0; i < widthArray.GetCount(); i++)
                                						widths[(char)(i + first)] = (widthArray.GetItem(i) as NumericPrimitive).IntValue();
                            						state = -1;
                        					}
                        					else
                        					{
                            						last = (item as NumericPrimitive).IntValue();
                        					}
                    				}
                    				else
                    				{
                        					int width = (array.GetItem(index) as NumericPrimitive).IntValue();
                        					// The range is capped at 65536 codes so the loop ends
                        					// even for huge last values; if last is below first,
                        					// nothing is written.
                        					long end = System.Math.Min((long)last, (long)first + char.MaxValue);
                        					for (long code = first; code <= end; code++)
                            						widths[(char)code] = width;
                        					state = -1;
                    				}
                    				state++;
                			}
            			}
 
			entry = PDFFontViewer.GetValue(fontDictionary, PdfNamedAction.DecodeString("DW2", 17));
            			if (entry != null)
            			{
                			PdfArray dw2 = entry as PdfArray;
                			// Replacements are used only when the entry is a direct array; any
                			// other value keeps the built-in defaults.
                			if (dw2 != null)
                			{
                    				defaultVerticalWidths[0] = (dw2.GetItem(0) as NumericPrimitive).IntValue();
                    				defaultVerticalWidths[1] = (dw2.GetItem(1) as NumericPrimitive).IntValue();
                			}
            			}
 
			entry = PDFFontViewer.GetValue(fontDictionary, PdfNamedAction.DecodeString("W2", 17));
			if (entry != null)
			{
				verticalWidths = new Dictionary<char, float>();
				PdfArray w2;
				if (entry is PdfReference)
					w2 = (entry as PdfReference).get_ResolvedObject() as PdfArray;
				else
					w2 = entry as PdfArray;

				int state = 0;
				int first = 0;
				int last = 0;
				for (int index = 0; index < w2.GetCount(); index++)
				{
					if (state == 0)
					{
						if (w2.GetItem(index) is PdfArray)
						{
							PdfArray widthArray = w2.GetItem(index) as PdfArray;
							for (int i = 0; i < widthArray.GetCount(); i++)
								verticalWidths[(char)(i + first)] = (widthArray.GetItem(i) as NumericPrimitive).IntValue();
							state = -1;
						}
						else
						{
							first = (w2.GetItem(index) as NumericPrimitive).IntValue();
						}
					}
					else if (state == 1)
					{
						if (w2.GetItem(index) is PdfArray)
						{
							PdfArray widthArray = w2.GetItem(index) as PdfArray;
							for (int i = 0; i < widthArray.GetCount(); i++)
								verticalWidths[(char)(i + first)] = (widthArray.GetItem(i) as NumericPrimitive).IntValue();
							state = -1;
						}
						else
						{
							last = (w2.GetItem(index) as NumericPrimitive).IntValue();
						}
					}
					else
					{
						int width = (w2.GetItem(index) as NumericPrimitive).IntValue();
						long end = System.Math.Min((long)last, (long)first + char.MaxValue);
						for (long code = first; code <= end; code++)
							verticalWidths[(char)code] = width;
						state = -1;
					}
					state++;
				}
			}
		}
		public virtual int DefaultWidth
		{
			get
			{
              			return defaultWidth;
			}
		}
		public override float GetWidth(char code, string name)
		{
			float width;
			// Table values are in thousandths of the text size, so 500 becomes 0.5; codes without
			// an entry use DefaultWidth.
			if (widths == null)
				return DefaultWidth / 1000f;
            			if (widths.TryGetValue(code, out width))
                				return width / 1000f;
			return DefaultWidth / 1000f;
		}
		public override float GetSpaceWidth()
		{
			float width;
			if (widths == null)
				return DefaultWidth / 1000f;
			// Uses the width stored for the space code (32), or the default.
			if (widths.TryGetValue(' ', out width))
				return width / 1000f;
			return DefaultWidth / 1000f;
		}
		public int[] DefaultWidthVertical
		{
			get
			{
              			return defaultVerticalWidths;
			}
		}
		public float GetWidthVertical(char code, string name)
		{
			// Returns 1 when there is no vertical table or no entry for the code. Otherwise it
			// divides the stored value by DefaultWidth, not by a fixed 1000.
			if (verticalWidths == null)
				return 1f;
			float width;
			if (!verticalWidths.TryGetValue(code, out width))
				return 1f;
			return width / DefaultWidth;
		}
		/// <summary>
		/// Synchronized, so only one thread at a time can look up an outline on this font.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected internal override System.Drawing.Drawing2D.GraphicsPath GetOutline(char src, float width)
		{
			// A code missing from the map is used unchanged as the glyph index.
			int decode = (int)(src & 0xFFFF);
			if (cidToGidMap != null)
			{
				if (cidToGidMap.ContainsKey(decode))
					decode = cidToGidMap[decode];
			}
			return GetOutline(decode, width);
		}
        		internal int MapCharToGlyphId(char c)
        		{
            			int glyphId = (int)(c & 0xffff);
			// When a map exists, a code without an entry keeps its own value. An entry of 0,
			// including the gap fillers from MapCID, falls back to the base class lookup.
			if (cidToGidMap != null && cidToGidMap.Count != 0)
			{
				if (cidToGidMap.ContainsKey(glyphId))
				{
					glyphId = cidToGidMap[glyphId];
				}
				if (glyphId == 0)
				{
					glyphId = base.MapCharToGlyphId(c);
				}
			}
			else if (trueTypeProgram != null)
			{
				// Without a map, a TrueType program is indexed directly by the code.
				glyphId = c;
			}
			else if (type1Program != null)
			{
				glyphId = type1Program.GetGlyphIndex(glyphId);
				// -1 means the index lookup failed, so the glyph is looked up by the name
				// FontSupport returns for the code.
				if (glyphId == -1)
				{
					glyphId = type1Program.GetGlyphIndexByName(FontSupport.GetName(c));
				}
			}
            			return glyphId;
        		}
        		public override void Dispose()
        		{
            			base.Dispose();
            			// The map and width tables are cleared only after the base font is
            			// disposed; the width tables are checked for null first because they exist
            			// only when the dictionary had those entries.
            			cidToGidMap.Clear();
            			if (verticalWidths != null)
                				verticalWidths.Clear();
            			if (widths != null)
                				widths.Clear();
        		}
	}
}
