/*
 * Provides a font type built on TTFFont. The constructor reads default widths and per-code width
 * tables from the font dictionary, and may also read a byte map stream from it. GetWidth and
 * GetWidthVertical return table widths divided by DefaultWidth. GetOutline can look a code up in
 * that byte map before asking the base class for the glyph path. The tables are filled only during
 * construction, so every lookup relies on LoadWidths having run first.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Spire.PdfViewer.Decode;
using Spire.PdfViewer.SL.Graphics;

namespace Spire.PdfViewer.Font
{
	public class CIDFontType2 : TTFFont
	{
		/// <summary>
		/// A null table makes GetWidthVertical return 1 for every code.
		/// </summary>
		private Dictionary<char, float> verticalWidths;

		private int defaultWidth;

		private int defaultWidthVertical;

		/// <summary>
		/// When null, GetOutline passes each code through unchanged as the glyph index.
		/// </summary>
		private byte[] cidToGidMap;

		internal CIDFontType2(string baseFont, PDFObject fontDictionary, PDFFontDescriptor fontDescriptor)
			: base(baseFont, fontDictionary, fontDescriptor)
		{
			// Widths stay null unless a W entry exists, in which case GetWidth returns 1 for every
			// code.
			widths = null;
			verticalWidths = null;
			// These 1000 values are used only when DW or DW2 is absent from the dictionary.
			defaultWidth = 1000;
			defaultWidthVertical = 1000;
			LoadWidths(fontDictionary);
			PDFFontViewer.GetObject(fontDictionary, "Encoding");
			PDFObject mapObject = PDFFontViewer.GetObject(fontDictionary, "Encoding");
			if (mapObject == null)
			{
				return;
			}
			ReferenceObject referenceObject = mapObject as ReferenceObject;
			if (referenceObject != null)
			{
				StreamObject streamObject = referenceObject.GetReferencedObject() as StreamObject;
				// A referenced stream is decoded before its bytes are taken.
				streamObject.Decode();
				cidToGidMap = streamObject.GetData();
			}
			else if (mapObject is StreamObject)
			{
				cidToGidMap = (mapObject as StreamObject).GetData();
			}
		}

		private void LoadWidths(PDFObject fontDictionary)
		{
			PDFObject valueObject = PDFFontViewer.GetObject(fontDictionary, "DW");
			if (valueObject != null)
			{
				defaultWidth = (valueObject as NumberObject).GetIntValue();
			}
			// The state tracks the position within one W entry. At 0 it expects a start code. At 1
			// it expects either a width array or an end code. At 2 it expects the single width for
			// a start-to-end range. Setting it to -1 before the increment starts the next entry at
			// 0.
			int state = 0;
			int first = 0;
			int last = 0;
			PDFObject widthsObject = PDFFontViewer.GetObject(fontDictionary, "W");
			if (widthsObject != null)
			{
				widths = new Dictionary<char, float>();
				ArrayObject arrayObject;
				if (widthsObject is ReferenceObject)
				{
					arrayObject = (widthsObject as ReferenceObject).GetReferencedObject() as ArrayObject;
				}
				else
				{
					arrayObject = widthsObject as ArrayObject;
				}
				for (int i = 0; i < arrayObject.GetCount(); i++)
				{
					if (state == 0)
					{
						first = (arrayObject.GetObjectAt(i) as NumberObject).GetIntValue();
					}
					else if (state == 1)
					{
						if (arrayObject.GetObjectAt(i) is ArrayObject)
						{
							ArrayObject list = arrayObject.GetObjectAt(i) as ArrayObject;
							for (int j = 0; j < list.GetCount(); j++)
							{
								// For example, the entry 10 [500 600] stores code 10 as 500 and
								// code 11 as 600.
								char code = (char)(j + first);
								float width = (list.GetObjectAt(j) as NumberObject).GetIntValue();
								widths[code] = width;
							}
							state = -1;
						}
						else
						{
							last = (arrayObject.GetObjectAt(i) as NumberObject).GetIntValue();
						}
					}
					else
					{
						int width = (arrayObject.GetObjectAt(i) as NumberObject).GetIntValue();
						// For example, 20 25 700 sets codes 20 through 25 to 700, and the clamp
						// keeps the loop inside the char range.
						int upper = Math.Min(last, (int)char.MaxValue);
						for (int code = first; code <= upper; code++)
						{
							widths[(char)code] = width;
						}
						state = -1;
					}
					state++;
				}
			}
			valueObject = PDFFontViewer.GetObject(fontDictionary, "DW2");
			if (valueObject != null)
			{
				defaultWidthVertical = (valueObject as NumberObject).GetIntValue();
			}
			PDFObject verticalObject = PDFFontViewer.GetObject(fontDictionary, "Encoding");
			if (verticalObject == null)
			{
				return;
			}
			verticalWidths = new Dictionary<char, float>();
			ArrayObject verticalArray = verticalObject as ArrayObject;
			state = 0;
			first = 0;
			last = 0;
			for (int i = 0; i < verticalArray.GetCount(); i++)
			{
				if (state == 0)
				{
					first = (verticalArray.GetObjectAt(i) as NumberObject).GetIntValue();
				}
				else if (state == 1)
				{
					if (verticalArray.GetObjectAt(i) is ArrayObject)
					{
						ArrayObject list = verticalArray.GetObjectAt(i) as ArrayObject;
						for (int j = 0; j < list.GetCount(); j++)
						{
							char code = (char)(j + first);
							float width = (list.GetObjectAt(j) as NumberObject).GetIntValue();
							verticalWidths[code] = width;
						}
						state = -1;
					}
					else
					{
						last = (verticalArray.GetObjectAt(i) as NumberObject).GetIntValue();
					}
				}
				else
				{
					int width = (verticalArray.GetObjectAt(i) as NumberObject).GetIntValue();
					int upper = Math.Min(last, (int)char.MaxValue);
					for (int code = first; code <= upper; code++)
					{
						verticalWidths[(char)code] = width;
					}
					state = -1;
				}
				state++;
			}
		}

		/// <summary>
		/// This is virtual, so an override also changes the divisor used by both width getters.
		/// </summary>
		public virtual int DefaultWidth => defaultWidth;

		public override float GetWidth(char code, string name)
		{
			if (widths != null)
			{
				if (widths.TryGetValue(code, out var value))
				{
					// A width of 500 with a DefaultWidth of 1000 yields 0.5. A code missing from
					// the table gets 1, which equals the default width in the same relative units.
					return value / (float)DefaultWidth;
				}
				return 1f;
			}
			return 1f;
		}

		public int DefaultWidthVertical => defaultWidthVertical;

		public float GetWidthVertical(char code, string name)
		{
			if (verticalWidths != null)
			{
				float num;
				if (!verticalWidths.TryGetValue(code, out num))
				{
					return 1f;
				}
				return num / (float)DefaultWidth;
			}
			return 1f;
		}

		/// <summary>
		/// Locking the instance makes concurrent outline requests on one font run one at a time.
		/// </summary>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected internal override WPFGraphicsPath GetOutline(char src, float width)
		{
			int num = src & 0xFFFF;
			// A code whose doubled value falls past the end of the map keeps its own value as the
			// glyph index.
			if (cidToGidMap != null && num * 2 < cidToGidMap.Length)
			{
				num = cidToGidMap[num * 2];
			}
			return GetOutline(num, width);
		}
	}
}
