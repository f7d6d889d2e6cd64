/*
 * Turns a set of blend factors and two endpoint colors into a PdfColorBlend, and makes deep
 * copies. ToColorBlend reads the Positions, Count and BlendColors it inherits together with the
 * local factors array. Set Factors before calling it whenever there is more than one position.
 */
using LanvoDex.Actions;
using System;

namespace LanvoDex.Graphics
{
    public sealed class PdfBlend : PdfBlendBase
    {
        /// <summary>
        /// Weights, one per entry, that ToColorBlend passes to BlendColors along with the first two
        /// input colors.
        /// </summary>
        private float[] factors;
        public PdfBlend()
        {
            
        }
        public PdfBlend(int count)
            : base(count)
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
                // Null is rejected. Any other value is stored as the result of SetArray, cast to
                // float[].
                if (value == null)
                {
                    throw new ArgumentNullException(PdfNamedAction.DecodeString("䥬堮捰䵲弴㵶嶸彺內䭾㉀夂嵄将", 7));
                }
                factors = SetArray(value) as float[];
            }
        }
        internal PdfColorBlend ToColorBlend(PdfRGBColor[] colors, PdfColorSpace colorSpace)
        {
            PdfColorBlend a = null;
            float[] b = null;
            PdfRGBColor[] c = null;
            PdfRGBColor d = default, e = default;
            int f = 0, g = 0;
            if (colors == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("䥬堮捰䵲弴㵶嶸彺內䭾㉀夂嵄将", 16));
            }
            // A missing Positions array becomes a single zero position, which then takes the
            // three-stop path below.
            if (Positions == null)
            {
                Positions = new float[1];
            }
            a = new PdfColorBlend(Count);
            b = Positions;
            c = null;
            // A single position p expands into stops 0, p and 1. For example, p = 0.4 gives
            // positions {0, 0.4, 1} with colors {c0, c0, c1}.
            if (b.Length == 1)
            {
                b = new float[3];
                b[0] = 0;
                b[1] = Positions[0];
                b[2] = 1;
                c = new PdfRGBColor[3];
                c[0] = colors[0];
                c[1] = colors[0];
                c[2] = colors[1];
            }
            else
            {
                d = colors[0];
                e = colors[1];
                c = new PdfRGBColor[Count];
                f = 0;
                g = Count;
                // Builds one color per Count entry from factors[f] and the two endpoints, while
                // the positions stay as Positions.
                while (f < g)
                {
                    c[f] = BlendColors(factors[f], d, e, colorSpace);
                    f++;
                }
            }
            a.Positions = b;
            a.Colors = c;
            return a;
        }
        internal PdfBlend DeepCopy()
        {
            // MemberwiseClone shares the array references, so both arrays are cloned afterwards to
            // keep the copy independent.
            PdfBlend a = MemberwiseClone() as PdfBlend;
            if (factors != null)
            {
                a.Factors = factors.Clone() as float[];
            }
            if (Positions != null)
            {
                a.Positions = Positions.Clone() as float[];
            }
            return a;
        }
    }
}
