/*
 * Represents an indexed color space as a palette of Color values plus a packed byte array of R, G,
 * B triples. The internal constructor decodes each lookup-table entry through a base color space's
 * ToRGB; the public constructor takes ready-made colors. NumComponents is 1 because a color is
 * given by a single index.
 */
using System.Drawing;

namespace LanvoDex.General.Render.ColorSpace
{
    public class IndexedColor : PDFColorSpace
    {
        /// <summary>
        /// Holds three bytes per entry in R, G, B order, so entry n starts at index 3n.
        /// </summary>
        protected internal byte[] finalcolors;
        internal Color[] Palette;
        internal int EntryCount;
        internal int ComponentCount;

        #region"Constructor"

        internal IndexedColor(PDFColorSpace singlecolor, int num, ContentStream lookup)
            : base(ColorSpaceType.RGB)
        {
            ComponentCount = 1;
            // The highest index is clamped to 0..255 and then incremented, so the table always has
            // 1 to 256 entries; for example, -5 gives 1 entry and 300 gives 256.
            if (num < 0)
                num = 0;
            else if (num > 255)
                num = 255;
            num++;
            EntryCount = num;
            byte[] lookuplist = lookup.Bytes();
            // A base space that reports zero components makes the division below throw
            // DivideByZeroException.
            ComponentCount = singlecolor.NumComponents;
            int i = lookuplist.Length / ComponentCount;
            finalcolors = new byte[3 * num];
            Palette = new Color[num];
            float[] tempvalue = new float[ComponentCount];

            int l1 = 0;
            int l2 = 0;
            for (int i1 = 0; i1 < num; i1++)
            {
                // Each entry takes ComponentCount bytes in order, each scaled from 0..255 to 0..1,
                // and 1.0 fills in once the bytes run out. For example, a base RGB space with
                // bytes 255,0,0 for entry 0 gives 1,0,0 and then Color 255,0,0.
                for (int i2 = 0; i2 < tempvalue.Length; i2++)
                    if (l1 < lookuplist.Length)
                        tempvalue[i2] = ((lookuplist[l1++]) & 0xff) / 255f;
                    else
                        tempvalue[i2] = 1.0f;
                float[] values = singlecolor.ToRGB(tempvalue);
                // The values are scaled by 255 only when all three are at most 1; otherwise they
                // are cast to byte unscaled.
                if (values[0] <= 1.0f)
                {
                    if (values[1] <= 1.0f)
                    {
                        if (values[2] <= 1.0f)
                        {
                            Palette[i1] = Color.FromArgb((byte)(values[0] * 255), (byte)(values[1] * 255), (byte)(values[2] * 255));
                        }
                        else
                            Palette[i1] = Color.FromArgb((byte)(values[0]), (byte)(values[1]), (byte)(values[2]));
                    }
                    else
                        Palette[i1] = Color.FromArgb((byte)(values[0]), (byte)(values[1]), (byte)(values[2]));
                }
                else
                    Palette[i1] = Color.FromArgb((byte)(values[0]), (byte)(values[1]), (byte)(values[2]));

                finalcolors[l2++] = Palette[i1].R;
                finalcolors[l2++] = Palette[i1].G;
                finalcolors[l2++] = Palette[i1].B;
            }
        }
        #endregion

        #region "Initialize this new color space"

        /// <summary> 
        /// This constructor initializes this new IndexedColor color space to specify
        /// a palette consisting of a fixed set of colors that can be referred
        /// to arbitrarily in color operators.
        /// </summary>
        /// <param name="table">Contains one Color object for each entry in this colorspace's lookup table.</param>
        public IndexedColor(Color[] table)
        {
            ComponentCount = 1;

            EntryCount = table.Length;
            // The caller's array is stored as Palette, not copied, so later changes to it show in
            // Palette but not in the bytes packed below.
            Palette = table;
            finalcolors = new byte[3 * EntryCount];
            ComponentCount = 3;
            int i = 0;
            for (int j = 0; j < EntryCount; j++)
            {
                finalcolors[i++] = table[j].R;
                finalcolors[i++] = table[j].G;
                finalcolors[i++] = table[j].B;
            }
        }

        #endregion

        #region"Properties"

        /// <summary> Returns the number of entries in the lookup table as an integer.
        /// </summary>
        public int Count
        {
            get
            {
                return EntryCount;
            }

        }

        ///<summary>Gets the array of color for IndexedColor</summary>
        public byte[] ColorComponents
        {
            get
            {
                return finalcolors;
            }
        }

        ///<summary>Gets the number of NumComponents</summary>
        public override int NumComponents
        {
            get
            {
                return 1;
            }
        }

        #endregion

    }
}
