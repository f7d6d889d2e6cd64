/*
 * Builds a CID-keyed TrueType font that measures glyph widths and produces outlines by character
 * code. The constructor sets default widths of 1000, calls ReadDisplay2 to fill the horizontal and
 * vertical width tables from the font dictionary, and then may store a raw byte table used later
 * to turn codes into glyph numbers. GetWidth and GetWidthVertical look codes up in those tables,
 * and GetOutline uses the byte table before handing a glyph number to the base outline routine.
 */
using System.Collections.Generic;
using System.Drawing.Drawing2D;

namespace Spire.PdfViewer.Font
{
    public class CIDFontType2 : TTFFont
    {
        internal CIDFontType2(string basefont, PdfDictionary desc, PDFFontDescriptor fdesc)
            :base(basefont,desc,fdesc)
        {
            this.cidWidths = null;
            this.cidWidthsVertical = null;
            // 1000 is the PDF default for DW and DW2, so these values hold whenever the dictionary
            // leaves those keys out.
            this.cidDefaultWidth =1000;
            this.cidDefaultWidthVertical = 1000;

            this.ReadDisplay2(desc);
            desc.GetDictionaryObject(Constants.PdfName.DESCENDANTFONTS);
            IPdfObject map = desc.GetDictionaryObject(Constants.PdfName.W2);
            if (map != null) {
                if (map is PdfReference) {
                    PdfStream stream = ((PdfReference)map).GetObject() as PdfStream;
                    stream.Decode();
                    this.cidToGIDMap = stream.GetData();
                    return;
                }
                if (map is PdfStream) {
                    this.cidToGIDMap = ((PdfStream)map).GetData();
                }
            }
        }
        
        /// <summary>
        /// Parses the W and W2 width arrays with a small state machine: state 0 reads a starting
        /// code, and state 1 either reads a list of widths or a closing code, which puts state 2 on
        /// the width for the whole range.
        /// </summary>
        private void ReadDisplay2(PdfDictionary array){
            int state, first, last;
            PdfArray ar1;
            PdfArray ar2;
            IPdfObject ar;
            ar = array.GetDictionaryObject(Constants.PdfName.DW);//"Int"
            if (ar != null) {
                cidDefaultWidth = ((PdfNumber)ar).IntValue;
            }
            state = 0;
            first = 0;
            last = 0;
            IPdfObject w = array.GetDictionaryObject(Constants.PdfName.W);
            if (w != null) {
                cidWidths = new Dictionary<char, float>();
                if (w is PdfReference)
                    ar1 = ((PdfReference)w).GetObject() as PdfArray;
                else
                    ar1 = w as PdfArray;
                // The loop header's ++state turns each reset to -1 back into 0, so the next entry
                // is read as a new starting code.
                for (int i = 0; i < ar1.Length; ++i, ++state) {
                    IPdfObject o = ar1[i];
                    if (state == 0) {
                        first = ((PdfNumber)o).IntValue;
                    }
                    else if (state == 1) {
                        if (o is PdfArray) {
                            ar2 = (PdfArray)o;
                            for (int j = 0; j < ar2.Length; ++j) {
                                // Consecutive codes from first get the listed widths; for example,
                                // 120 [400 500] maps 120 to 400 and 121 to 500.
                                cidWidths[(char)(j + first)] = ((PdfNumber)ar2[j]).IntValue;
                            }
                            state = -1;
                        }
                        else {
                            last = ((PdfNumber)o).IntValue;
                        }
                    }
                    else {
                        int width = ((PdfNumber)o).IntValue;
                        // The range is clamped to the char range, so a negative first or a last
                        // above 65535 cannot wrap the cast; for example, 7 9 250 gives codes 7, 8
                        // and 9 a width of 250.
                        int lo = System.Math.Max(first, 0);
                        int hi = System.Math.Min(last, (int)char.MaxValue);
                        for (int c = lo; c <= hi; ++c)
                            cidWidths[(char)c] = width;
                        state = -1;
                    }
                }
            }
            ar=array.GetDictionaryObject(Constants.PdfName.DW2);
            if (ar!=null){
                cidDefaultWidthVertical = ((PdfNumber)ar).IntValue;
            }
            // W2 must be a direct array here; unlike W, a reference is not resolved.
            IPdfObject w2 = array.GetDictionaryObject(Constants.PdfName.W2);
            if (w2 != null) {
                cidWidthsVertical = new Dictionary<char, float>();
                PdfArray warr2 = w2 as PdfArray;
                state = 0;
                first = 0;
                last = 0;
                for (int idx = 0; idx < warr2.Length; ++idx, ++state) {
                    IPdfObject next = warr2[idx];
                    if (state == 0) {
                        first = ((PdfNumber)next).IntValue;
                    }
                    else if (state == 1) {
                        if (next is PdfArray) {
                            PdfArray array11 = (PdfArray)next;
                            for (int index = 0; index < array11.Length; ++index) {
                                cidWidthsVertical[(char)(index + first)] = ((PdfNumber)array11[index]).IntValue;
                            }
                            state = -1;
                        }
                        else {
                            last = ((PdfNumber)next).IntValue;
                        }
                    }
                    else {
                        int width = ((PdfNumber)next).IntValue;
                        int lo2 = System.Math.Max(first, 0);
                        int hi2 = System.Math.Min(last, (int)char.MaxValue);
                        for (int idx2 = lo2; idx2 <= hi2; ++idx2)
                            cidWidthsVertical[(char)idx2] = width;
                        state = -1;
                    }
                }
            }
        }
        public virtual int DefaultWidth
        {
            get{return cidDefaultWidth ;}
        }  
        /// <summary>
        /// Returns the width as a fraction of the default width; for example, 500 with DW 1000
        /// gives 0.5. A code missing from the table, or a font with no W entry, gives 1.
        /// </summary>
        public override float GetWidth(char code,  string name) {
            float ret;
            if (cidWidths != null) {
                if (!cidWidths.TryGetValue(code,out ret))
                    return 1f;
                else
                    return ret / DefaultWidth;
            }
            else
                return 1f;
        }


        public int DefaultWidthVertical
        {
            get { return cidDefaultWidthVertical; }
        }
        public float GetWidthVertical(char code, string name)
        {
            if (cidWidthsVertical == null)
                return 1f;
            float ret;
            if (!cidWidthsVertical.TryGetValue(code, out ret))
                return 1f;
            return (ret / DefaultWidth);
        }

        /// <summary>
        /// Synchronized locks on the instance, so concurrent outline requests on one font run one
        /// at a time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected internal override GraphicsPath GetOutline(char src, float width)
        {
            int gNo=src & 0xffff;;
            // Each code owns two bytes of the table, and the bounds check means a missing table or
            // an out-of-range code keeps the code itself as the glyph number.
            if(cidToGIDMap!=null && gNo*2+1 < cidToGIDMap.Length){
                gNo= cidToGIDMap[gNo*2+1];
            }
            return GetOutline(gNo, width);            
        } 
    }
}
