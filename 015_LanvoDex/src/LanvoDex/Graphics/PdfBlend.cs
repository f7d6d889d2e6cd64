/*
 * Holds per-point blend factors on top of the inherited positions and turns a pair of colours into
 * a PdfColorBlend. With a single position, BuildColorBlend makes a three-stop blend; otherwise it
 * interpolates one colour per point from the factors. Clone copies both arrays.
 */
using LanvoDex.Actions;
namespace LanvoDex.Graphics
{
    public sealed class PdfBlend : PdfBlendBase
    {
        /// <summary>
        /// Null until the Factors setter runs; BuildColorBlend reads entries 0 to Count-1 when
        /// there is more than one position.
        /// </summary>
        private float[] factors = null;
        public PdfBlend()
        {
        }
        public PdfBlend(int count) : base(count)
        {
        }
        public float[] Factors
        {
            get
            {
                return factors;
            }
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException(PdfNamedAction.b(@"處塝敠吢廤䁦僨", 7));
                }
                factors = SetArray(value) as float[];
            }
        }

        internal PdfColorBlend BuildColorBlend(PdfRGBColor[] colours, PdfColorSpace colorSpace)
        {
            PdfColorBlend pdfColorBlend;
            float[] array;
            PdfRGBColor[] array2;
            if (colours == null)
            {
                throw new System.ArgumentNullException(PdfNamedAction.b(@"夠娢桤漦椨", 2));
            }
            if (this.Positions == null)
            {
                // A default single position of 0 sends the blend down the three-stop branch.
                this.Positions = new float[1];
            }
            pdfColorBlend = new PdfColorBlend(this.Count);
            array = this.Positions;
            array2 = null;
            // Example: Positions {0.4} gives positions {0, 0.4, 1} and colours {c0, c0, c1}, so
            // the colour stays c0 up to 0.4 and then moves to c1. Both branches read colours[0]
            // and colours[1].
            if (array.Length == 1)
            {
                array = new float[3];
                array[0] = 0f;
                array[1] = this.Positions[0];
                array[2] = 1f;
                array2 = new PdfRGBColor[3];
                array2[0] = colours[0];
                array2[1] = colours[0];
                array2[2] = colours[1];
            }
            else
            {
                PdfRGBColor pdfRGBColor = colours[0];
                PdfRGBColor b = colours[1];
                array2 = new PdfRGBColor[this.Count];
                // Colour i is Interpolate of factors[i] between the two colours, and the positions
                // pass through unchanged.
                for (int i = 0; i < this.Count; i++)
                {
                    array2[i] = PdfBlendBase.Interpolate(factors[i], pdfRGBColor, b, colorSpace);
                }
            }
            pdfColorBlend.Positions = array;
            pdfColorBlend.Colors = array2;
            return pdfColorBlend;
        }

        internal PdfBlend Clone()
        {
            // MemberwiseClone shares the array references, so each non-null array is cloned and
            // reassigned to give the copy its own arrays.
            PdfBlend pdfBlend = this.MemberwiseClone() as PdfBlend;
            if (this.factors != null)
            {
                pdfBlend.Factors = (this.factors.Clone() as float[]);
            }
            if (this.Positions != null)
            {
                pdfBlend.Positions = (this.Positions.Clone() as float[]);
            }
            return pdfBlend;
        }
    }
}
