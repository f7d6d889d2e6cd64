/*
 * Builds a lookup palette for an indexed colour space. The internal constructor decodes the lookup
 * stream into one colour per index by sending each entry's components through the base space's
 * ToRGB. The public constructor takes ready-made colours instead. Both fill finalcolors with
 * packed R, G, B bytes, which ColorComponents exposes.
 */
namespace Spire.PdfViewer.Colorspace
{
    using Spire.PdfViewer.Decode.Jpeg2000.Icc.Lut;
    using Spire.PdfViewer.SL.Misc;
    using System.Windows.Media;

    public class IndexedColor : PDFColorSpace
    {
        /// <summary>
        /// Three bytes per entry, R then G then B, in palette order.
        /// </summary>
        protected internal byte[] finalcolors;
        internal Color[] Palette;
        internal int EntryCount;
        /// <summary>
        /// Components per lookup entry: the base space's count, or 3 for a supplied colour table.
        /// NumComponents stays 1 because a pixel holds a single index.
        /// </summary>
        internal int ComponentCount;

        internal IndexedColor(PDFColorSpace baseSpace, int highValue, PdfStream lookup)
        {
            this.ComponentCount = 1;
            // Indices are capped at 255, so at most 256 entries are built. EntryCount is highValue
            // + 1.
            if (highValue > 0xff)
            {
                highValue = 0xff;
            }
            this.EntryCount = ++highValue;
            byte[] num = lookup.ᜃ();
            this.ComponentCount = baseSpace.NumComponents;
            this.finalcolors = new byte[3 * highValue];
            this.Palette = new Color[highValue];
            float[] comp = new float[this.ComponentCount];
            int index = 0;
            int num3 = 0;
            for (int entry = 0; entry < highValue; entry++)
            {
                // Each entry consumes ComponentCount bytes, scaled to 0..1 by dividing by 255.
                // Once the stream runs out, the remaining components read as 1. Example: an RGB
                // base with highValue 1 consumes 6 bytes for 2 entries.
                for (int i = 0; i < comp.Length; i++)
                {
                    if (index < num.Length)
                    {
                        comp[i] = (num[index++] & 0xff) / 255f;
                    }
                    else
                    {
                        comp[i] = 1f;
                    }
                }
                float[] numArray2 = baseSpace.ToRGB(comp);
                // Each ToRGB output is cast straight to a byte for its channel, and alpha is fully
                // opaque.
                this.Palette[entry] = Color.FromArgb(0xff, (byte) numArray2[0], (byte) numArray2[1], (byte) numArray2[2]);
                this.finalcolors[num3++] = this.Palette[entry].R;
                this.finalcolors[num3++] = this.Palette[entry].G;
                this.finalcolors[num3++] = this.Palette[entry].B;
            }
        }

        public IndexedColor(Color[] table_0)
        {
            this.ComponentCount = 1;
            this.EntryCount = table_0.Length;
            // The caller's array is kept by reference, not copied.
            this.Palette = table_0;
            this.finalcolors = new byte[3 * this.EntryCount];
            this.ComponentCount = 3;
            int num = 0;
            for (int i = 0; i < this.EntryCount; i++)
            {
                this.finalcolors[num++] = table_0[i].R;
                this.finalcolors[num++] = table_0[i].G;
                this.finalcolors[num++] = table_0[i].B;
            }
        }

        public int Count
        {
            get
            {
                return this.EntryCount;
            }
        }

        public byte[] ColorComponents
        {
            get
            {
                return this.finalcolors;
            }
        }

        public override int NumComponents
        {
            get
            {
                return 1;
            }
        }
    }
}
