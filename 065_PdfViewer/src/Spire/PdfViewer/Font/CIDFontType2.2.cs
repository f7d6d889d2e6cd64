/*
 * Builds a TrueType-based CID font from a PDF font dictionary. The constructor sets default widths
 * of 1000, has loadSpecData fill the horizontal and vertical width tables from width arrays, and
 * then reads a CID-to-glyph map from a stream if one exists. GetWidth and GetWidthVertical return
 * stored widths as ratios of DefaultWidth. GetOutline maps a character code through the
 * CID-to-glyph map before asking the TTFFont base for the glyph path.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut;
namespace Spire.PdfViewer.Font
{
	public class CIDFontType2 : TTFFont
	{
		internal CIDFontType2(string fName, PDFAbstractObject refe, PDFFontDescriptor fDesc) : base(fName, refe, fDesc)
		{
			int num = 16;
			// Widths are reset before loadSpecData, so a dictionary without width arrays leaves
			// both tables null and both width getters return 1.
			base.m_dictWidths = null;
			this.m_dictWidthV = null;
			this.m_defWidth = 1000;
			this.m_defWidthVertical = 1000;
			this.loadSpecData(refe);
			PDFFontViewer.loadDictFromRef(refe, LookUpTableFPInterp.GetString("瑀潦潴楗湷桴潲楩湺慬\ue065潆瑮⹒䄮䠠≃漀", num));
			PDFAbstractObject pDFAbstractObject = PDFFontViewer.loadDictFromRef(refe, LookUpTableFPInterp.GetString("瑀潦潴楗湷桴潲楩湺洀瑡晩档灯猀", num));
			if (pDFAbstractObject != null)
			{
				// An indirect reference is resolved and its stream loaded before the map is read;
				// the early return skips the direct-stream branch.
				if (pDFAbstractObject is PDFIndirectReference)
				{
					PDFStream pDFStream = (pDFAbstractObject as PDFIndirectReference).getRefValue() as PDFStream;
					pDFStream.loadObject();
					this.m_cidToGid = pDFStream.getCIDToGID();
					return;
				}
				if (pDFAbstractObject is PDFStream)
				{
					this.m_cidToGid = (pDFAbstractObject as PDFStream).getCIDToGID();
				}
			}
		}
		private void loadSpecData(PDFAbstractObject refe)
		{
			int num = 13;
			PDFAbstractObject pDFAbstractObject = PDFFontViewer.loadDictFromRef(refe, LookUpTableFPInterp.GetString("瑀潦潴㕗㹏ㄨⴸ堀ⵁ⁜漀", num));
			if (pDFAbstractObject != null)
			{
				this.m_defWidth = (pDFAbstractObject as PDFReal).getCovertible();
			}
			PDFAbstractObject widths = PDFFontViewer.loadDictFromRef(refe, LookUpTableFPInterp.GetString("瑀潦潴㕗㹏ㄨⴸ堀ⵁ⁜漀", num));
			if (widths != null)
			{
				base.m_dictWidths = new Dictionary<char, float>();
				PDFArray list;
				if (widths is PDFIndirectReference)
				{
					list = (widths as PDFIndirectReference).getRefValue() as PDFArray;
				}
				else
				{
					list = widths as PDFArray;
				}
				// state follows the PDF W array grammar: 0 expects a first code, 1 expects either
				// a bracketed list of widths or a last code, and 2 expects one width for the whole
				// range. For [120 [400 325 500] 7080 8032 1000], codes 120 to 122 get 400, 325 and
				// 500, and codes 7080 through 8032 all get 1000.
				int state = 0, first = 0, last = 0;
				for (int h = 0; h < list.getCount(); h++)
				{
					PDFAbstractObject item = list.getObject(h);
					if (state == 0)
					{
						first = (item as PDFReal).getCovertible();
						state = 1;
					}
					else if (state == 1)
					{
						if (item is PDFArray)
						{
							PDFArray sub = item as PDFArray;
							for (int l = 0; l < sub.getCount(); l++)
							{
								base.m_dictWidths[(char)(l + first)] = (float)(sub.getObject(l) as PDFReal).getCovertible();
							}
							state = 0;
						}
						else
						{
							last = (item as PDFReal).getCovertible();
							state = 2;
						}
					}
					else
					{
						int width = (item as PDFReal).getCovertible();
						// The range end is capped at first + 65535 in long arithmetic, so a huge
						// last value cannot make the loop run past 65536 entries; the char cast
						// keeps the low 16 bits.
						long end = Math.Min((long)last, (long)first + char.MaxValue);
						for (long p = first; p <= end; p++)
						{
							base.m_dictWidths[(char)p] = (float)width;
						}
						state = 0;
					}
				}
			}
			pDFAbstractObject = PDFFontViewer.loadDictFromRef(refe, LookUpTableFPInterp.GetString("瑀潦潴㕗㹏儨洀瑡晩档灯ㄠⴸ堀ⵁ⁜漀", num));
			if (pDFAbstractObject != null)
			{
				this.m_defWidthVertical = (pDFAbstractObject as PDFReal).getCovertible();
			}
			PDFAbstractObject widthsV = PDFFontViewer.loadDictFromRef(refe, LookUpTableFPInterp.GetString("", num));
			if (widthsV != null)
			{
				this.m_dictWidthV = new Dictionary<char, float>();
				PDFArray list2;
				if (widthsV is PDFIndirectReference)
				{
					list2 = (widthsV as PDFIndirectReference).getRefValue() as PDFArray;
				}
				else
				{
					list2 = widthsV as PDFArray;
				}
				// Same three-state parse as the horizontal table, filling the vertical table
				// instead.
				int state = 0, first = 0, last = 0;
				for (int r = 0; r < list2.getCount(); r++)
				{
					PDFAbstractObject item = list2.getObject(r);
					if (state == 0)
					{
						first = (item as PDFReal).getCovertible();
						state = 1;
					}
					else if (state == 1)
					{
						if (item is PDFArray)
						{
							PDFArray sub = item as PDFArray;
							for (int t = 0; t < sub.getCount(); t++)
							{
								this.m_dictWidthV[(char)(t + first)] = (float)(sub.getObject(t) as PDFReal).getCovertible();
							}
							state = 0;
						}
						else
						{
							last = (item as PDFReal).getCovertible();
							state = 2;
						}
					}
					else
					{
						int width = (item as PDFReal).getCovertible();
						long end = Math.Min((long)last, (long)first + char.MaxValue);
						for (long y = first; y <= end; y++)
						{
							this.m_dictWidthV[(char)y] = (float)width;
						}
						state = 0;
					}
				}
			}
		}
		public virtual int DefaultWidth
		{
			get
			{
				return this.m_defWidth;
			}
		}
		/// <summary>
		/// Returns the stored width divided by DefaultWidth, so 500 with a default of 1000 gives
		/// 0.5; a code with no entry, or a null table, gives 1.
		/// </summary>
		public override float GetWidth(char code, string name)
		{
			float result;
			if (this.m_dictWidths == null)
			{
				return 1f;
			}
			if (this.m_dictWidths.TryGetValue(code, out result))
			{
				return result / (float)this.DefaultWidth;
			}
			return 1f;
		}
		public int DefaultWidthVertical
		{
			get
			{
				return this.m_defWidthVertical;
			}
		}
		public float GetWidthVertical(char code, string name)
		{
			if (this.m_dictWidthV == null)
			{
				return 1f;
			}
			float num;
			if (!this.m_dictWidthV.TryGetValue(code, out num))
			{
				return 1f;
			}
			return num / (float)this.DefaultWidth;
		}
		/// <summary>
		/// Synchronized locks this instance for each call, so concurrent outline requests run one
		/// at a time.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected internal override Spire.PdfViewer.SL.Graphics.WPFGraphicsPath GetOutline(char src, float width)
		{
			// Without a CID-to-glyph map the code itself is the glyph index; with one, the entry
			// at twice the code is used, so code 3 reads position 6.
			int index = src & 0xFFFF;
			if (this.m_cidToGid != null)
			{
				index = (int)this.m_cidToGid[(int)index * 2];
			}
			return base.GetOutline(index, width);
		}
	}
}
