/*
 * Builds a CID-keyed TrueType font from a PDF font dictionary. The constructor parses horizontal
 * and vertical width tables into per-code dictionaries and may load a byte map from character code
 * to glyph. GetWidth and GetWidthVertical return a code's width divided by the default width, and
 * fall back to 1 when there is no table or no entry for that code. GetOutline passes the code
 * through the byte map, when one is present, before handing it to the base class's outline lookup
 * by integer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Spire.PdfViewer;

namespace Spire.PdfViewer.Font
{
	/// <summary>
	/// Represents an CIDFont Type 2.<br/>
	/// </summary>
	public class CIDFontType2 : TTFFont
	{
		/// <summary>
		/// Horizontal widths per character code, filled by extractWidths. This stays null when the
		/// dictionary has no width array, and GetWidth then returns 1 for every code.
		/// </summary>
		private Dictionary<char, float> dW;
		private Dictionary<char, float> dW2;
		private int DW;
		private int DW2;
		/// <summary>
		/// Decoded stream bytes, read as two bytes per code. This is null when the dictionary lacks
		/// the entry, and GetOutline then uses the code itself.
		/// </summary>
		private byte[] cIDtoGIDMap;

		internal CIDFontType2(string type, PdfObject dict, PDFFontDescriptor descriptor) : base (type, dict, descriptor)
		{
			dW = null;
			dW2 = null;
			// These defaults of 1000 hold unless extractWidths finds an entry that overrides them.
			DW = 1000;
			DW2 = 1000;
			extractWidths (dict);
			PDFFontViewer.GetDictionaryValue(dict, PdfName.DW);
			PdfObject tmp = PDFFontViewer.GetDictionaryValue(dict, new PdfName(3, (int)Convert.ToUInt32( "9A3F016E", 16 ), (int)Convert.ToUInt32( "E6CEEF6D", 16 )));
			if (tmp != null)
			{
				// An indirect reference is dereferenced and its data initialised before decoding,
				// while a direct stream is decoded as it is. Any other object type leaves the map
				// null.
				if (tmp is PdfIndirectReference)
				{
					PdfStream stream=((PdfIndirectReference)tmp).DereferenceObject() as PdfStream;
                    stream.InitializeData();
					cIDtoGIDMap=stream.GetDecodedBytes();
				}
				else if (tmp is PdfStream)
					cIDtoGIDMap = ((PdfStream)tmp).GetDecodedBytes();
			}
		}
        /// <summary>
        /// Reads optional default widths and parses each width array with a small state machine.
        /// State 0 reads a start code. State 1 reads either an explicit width list or an end code.
        /// State 2 reads the single width for that whole code range.
        /// </summary>
        private void extractWidths(PdfObject dict)
        {
            int startRange = 0;
            int endRange = 0;
            int state = 0;
            PdfObject w_ = PDFFontViewer.GetDictionaryValue(dict, new PdfName(3, (int)Convert.ToUInt32( "9A41EF75", 16 ), (int)Convert.ToUInt32( "AC43E740", 16 )));
            if (w_ != null)
            {
                this.DW = (w_ as PdfNumber).IntValue();
            }
            startRange = 0;
            endRange = 0;
            state = 0;
            PdfObject w = PDFFontViewer.GetDictionaryValue(dict, new PdfName(3, (int)Convert.ToUInt32( "106F5FE6", 16 ), (int)Convert.ToUInt32( "CB71B3EA", 16 )));
            if (w != null)
            {
                dW = new Dictionary<char, float>();
                PdfArray array;
                if (w is PdfIndirectReference)
                    array = ((PdfIndirectReference)w).DereferenceObject() as PdfArray;
                else
                    array = w as PdfArray;
                // Example: for [10 [500 600] 20 25 300], 10 becomes the start and the list sets
                // 10→500 and 11→600. Then 20 becomes the start, 25 the end, and 300 is given to
                // every code from 20 to 25.
                for (int i = 0;i < array.Size();i++)
                {
                    PdfObject object1 = array.get(i);
                    if (state == 0)
                    {
                        startRange = (object1 as PdfNumber).IntValue();
                    }
                    else if (state == 1)
                    {
                        if (object1 is PdfArray)
                        {
                            PdfArray widths = (PdfArray)object1;
                            for (int k = 0; k < widths.Size(); k++)
                            {
                                // Consecutive codes starting at startRange each take the next
                                // width in the list.
                                char c = (char)(k + startRange);
                                float f = (widths.get(k) as PdfNumber).IntValue();
                                dW[c] = f;
                            }
                            // Setting the state to -1 lets the shared increment below bring it
                            // back to 0 for the next run.
                            state = -1;
                        }
                        else
                        {
                            endRange = (object1 as PdfNumber).IntValue();
                        }
                    }
                    else
                    {
                        int width = (object1 as PdfNumber).IntValue();
                        // The end code is clamped so the char cast cannot wrap. An end below the
                        // start adds no entries.
                        int lastCode = Math.Min(endRange, (int)char.MaxValue);
                        for (int code = startRange; code <= lastCode; code++)
                            dW[(char)code] = width;
                        state = -1;
                    }
                    state++;
                }
            }
            PdfObject w2_ = PDFFontViewer.GetDictionaryValue(dict, new PdfName(3, (int)Convert.ToUInt32( "9A41EF75", 16 ), (int)Convert.ToUInt32( "A1670675", 16 )));
            if (w2_ != null)
            {
                this.DW2 = (w2_ as PdfNumber).IntValue();
            }
            // The vertical array is parsed the same way as the horizontal one, into dW2.
            PdfObject w2 = PDFFontViewer.GetDictionaryValue(dict, new PdfName(3, Convert.ToInt32("4160E1", 16), Convert.ToInt32("A6779C52", 16)));
            if (w2 != null)
            {
                dW2 = new Dictionary<char, float>();
                PdfArray array2 = w2 as PdfArray;
                state = 0;
                startRange = 0;
                endRange = 0;
                for (int i = 0;i < array2.Size();i++)
                {
                    PdfObject object1 = array2.get(i);
                    if (state == 0)
                    {
                        startRange = (object1 as PdfNumber).IntValue();
                    }
                    else if (state == 1)
                    {
                        if (object1 is PdfArray)
                        {
                            PdfArray widths = (PdfArray)object1;
                            for (int k = 0; k < widths.Size(); k++)
                            {
                                char c = (char)(k + startRange);
                                float f = (widths.get(k) as PdfNumber).IntValue();
                                dW2[c] = f;
                            }
                            state = -1;
                        }
                        else
                        {
                            endRange = (object1 as PdfNumber).IntValue();
                        }
                    }
                    else
                    {
                        int width = (object1 as PdfNumber).IntValue();
                        int lastCode = Math.Min(endRange, (int)char.MaxValue);
                        for (int code = startRange; code <= lastCode; code++)
                            dW2[(char)code] = width;
                        state = -1;
                    }
                    state++;
                }
            }

        }
			/**
        * Gets the default width for the fount.
        * @return the default width for the font
        */
        public virtual int DefaultWidth
        {
            get { return DW; }
        }
        public override float GetWidth(char code,string name)
        {
			// A width found in the table is divided by DefaultWidth. For example, 500 with the
			// default of 1000 gives 0.5. A code that is not in the table gets 1.
			if (dW == null) return 1;

            float width;
            if (dW.TryGetValue(code, out width))
                return width / DefaultWidth;

            return 1.0f;
        }

        /// <summary>
        /// Gets the default vertical width for the fount.
        /// </summary>
		/// <value>the default vertical width for the font</value>
        public int DefaultWidthVertical
        {
            get { return DW2; }
        }

        public float GetWidthVertical(char code, string name)
        {

            if (dW2 == null)
                return 1;
            float width;
            // Codes missing from the vertical table get 1.
            if (!dW2.TryGetValue(code, out width))
                return 1;
            return width / DefaultWidth;


        }
		/// <summary>
		/// Synchronized locks on the instance, so concurrent outline requests on one font run one
		/// at a time.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected internal override GraphicsPath GetOutline(char src, float width)
		{
			int unicode;
			if (cIDtoGIDMap == null) unicode = (int)(src & (int)Convert.ToUInt32( "FFFF", 16 ));
			else
			{
				// Each map entry takes two bytes, and only the byte at offset 2*code+1 is used.
				// For example, code 3 reads index 7, and a code past the end of the map becomes 0.
				int index = (int)(src) * 2 + 1;
				unicode = index < cIDtoGIDMap.Length ? (int)cIDtoGIDMap[index] : 0;
			}
			return GetOutline(unicode, width);
		}




    }
}
