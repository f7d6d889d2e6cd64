/*
 * Builds the PDF functions that turn a multicolor gradient, given as parallel arrays of colors and
 * stop positions, into shading data. BuildFunction finds the common spacing of the stops, samples
 * the gradient at that spacing through GetColor and GetIndices, and packs the samples into a
 * sampled function for RGB, CMYK or grayscale. CreateStitchingFunction instead joins one
 * exponential interpolation function per pair of neighboring colors. Every path reads colors and
 * Positions together by index, so both arrays must be set and of equal length before any function
 * is built.
 */
using System;
using System.Linq;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.Functions;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// Represents the colors and positions of a multicolor gradient.
    /// </summary>
    public sealed class PdfColorBlend : PdfBlendBase
    {
        #region Fields
        /// <summary>
        /// Parallel to Positions: colors[i] is the color at stop Positions[i].
        /// </summary>
        private PdfRGBColor[] colors;
        private PdfBrush brush;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfColorBlend"/> class.
        /// </summary>
        public PdfColorBlend()
            : base()
        {
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfColorBlend"/> class.
        /// </summary>
        /// <param name="count">The count.</param>
        public PdfColorBlend(int count)
            : base(count)
        {
        }

        /// <summary>
        /// Keeps the brush reference without calling a base constructor that takes a count.
        /// </summary>
        internal PdfColorBlend(PdfBrush brush)
        {
            this.brush = brush;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the colors.
        /// </summary>
        /// <value>The colors.</value>
        public PdfRGBColor[] Colors
        {
            get
            {
                return this.colors;
            }
            set
            {
                // A null array is rejected here, so the field only becomes null when the colors
                // were never assigned.
                if (value == null)
                {
                    throw new ArgumentNullException(PdfNamedAction.DecodeString("\x3C6B\x492A\x2EB4\x3219\x6189\x2ECE\x5B1C\x552C\x724F\x672A\u0014A1\x1FDC", 0));
                }
                // The result of SetArray is cast with as, so a result that is not a PdfRGBColor
                // array is stored as null.
                this.colors = this.SetArray(value) as PdfRGBColor[];
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The domain is always [0, 1]. With more than two stops, the step is the value Gcd returns
        /// for the gaps between stops, so every stop falls on a sample. For example, stops {0,
        /// 0.25, 1} have gaps {0.25, 0.75}; if Gcd returns 0.25, sampleCount is (int)(1 / 0.25) + 2
        /// = 6, sampled at 0, 0.25, ... 1.25.
        /// </summary>
        internal PdfFunction BuildFunction(PdfColorSpace colorSpace)
        {
            float[] domain = new float[2];
            domain[1] = 1f;
            int componentCount = GetComponentCount(colorSpace);
            int maxComponentValue = this.GetMaxComponentValue(colorSpace);
            float[] range = CreateRange(componentCount, maxComponentValue);
            int[] size = new int[1];
            float step = 1f;
            int sampleCount;
            if (this.Positions.Length != 2)
            {
                float[] differences = this.GetDifferences(this.Positions);
                float gcd = PdfBlendBase.Gcd(differences);
                step = gcd;
                sampleCount = (int)(1f / gcd) + 2;
            }
            else
            {
                // Two stops need only their two end samples, taken at 0 and 1 with the default
                // step of 1.
                sampleCount = 2;
            }
            size[0] = sampleCount;
            byte[] samples = this.GetSamples(colorSpace, sampleCount, maxComponentValue, step);
            SampledFunctionBuilder function = new SampledFunctionBuilder(domain, range, size, samples);
            return function;
        }

        /// <summary>
        /// C0 and C1 are the component arrays of the two colors, so the function runs from color1
        /// at its input's start to color2 at its end.
        /// </summary>
        internal PdfFunction CreateInterpolationFunction(PdfRGBColor color1, PdfRGBColor color2)
        {
            PdfExponentialInterpolationFunction pdfExponentialInterpolationFunction = new PdfExponentialInterpolationFunction(true);
            pdfExponentialInterpolationFunction.C0 = this.ToFloatArray(color1.ToComponents());
            pdfExponentialInterpolationFunction.C1 = this.ToFloatArray(color2.ToComponents());
            return pdfExponentialInterpolationFunction;
        }

        /// <summary>
        /// Needs at least two positions, or the bounds array gets a negative length, and one more
        /// position than gaps between colors. For positions {0, 0.3, 0.7, 1} the bounds are the
        /// inner stops {0.3, 0.7}.
        /// </summary>
        internal PdfFunction CreateStitchingFunction(PdfRGBColor[] colors, float[] positions)
        {
            StitchingFunction function = new StitchingFunction();
            float[] bounds = new float[positions.Length - 2];
            for (int i = 1; i < positions.Length - 1; i++)
            {
                bounds[i - 1] = positions[i];
            }
            function.SetBounds(bounds);

            int count = colors.Length;
            // Each of the count - 1 sub-functions gets the encode pair 0, 1; four colors give {0,
            // 1, 0, 1, 0, 1}.
            float[] encode = new float[2 * count - 2];
            for (int i = 0; i < encode.Length; i++)
            {
                encode[i] = (i % 2 != 0) ? 1f : 0f;
            }
            function.SetEncode(encode);

            // Sub-functions are added in stop order, so the i-th one covers the span between
            // Positions[i] and Positions[i + 1].
            for (int i = 0; i < count - 1; i++)
            {
                PdfFunction interpolation = this.CreateInterpolationFunction(colors[i], colors[i + 1]);
                function.Functions().Add(new PdfReference(interpolation));
            }
            return function;
        }

        internal float[] ToFloatArray(PdfArray array)
        {
            // Each item must be a NumericPrimitive; otherwise the as cast yields null and the
            // Priority call throws a NullReferenceException.
            float[] result = new float[array.Count()];
            for (int i = 0; i < array.Count(); i++)
            {
                result[i] = (array.GetItem(i) as NumericPrimitive).Priority();
            }
            return result;
        }

        internal PdfColorBlend Clone()
        {
            // MemberwiseClone shares the arrays and the brush, so the two arrays are copied next
            // and the clone does not change when the original's arrays do.
            PdfColorBlend pdfColorBlend = this.MemberwiseClone() as PdfColorBlend;
            if (this.colors != null)
            {
                // Goes through the Colors setter, so the copy also passes through SetArray.
                pdfColorBlend.Colors = this.colors.Clone() as PdfRGBColor[];
            }
            if (this.Positions != null)
            {
                pdfColorBlend.Positions = this.Positions.Clone() as float[];
            }
            return pdfColorBlend;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Every component gets the range [0, 1] whatever maxValue is; CMYK, for instance, yields
        /// eight values.
        /// </summary>
        private static float[] CreateRange(int componentCount, float maxValue)
        {
            float[] array = new float[componentCount * 2];
            for (int i = 0; i < componentCount; i++)
            {
                array[i * 2] = 0f;
                array[i * 2 + 1] = 1f;
            }
            return array;
        }

        private static int GetComponentCount(PdfColorSpace colorSpace)
        {
            switch (colorSpace)
            {
                case PdfColorSpace.RGB:
                    return 3;
                case PdfColorSpace.CMYK:
                    return 4;
                case PdfColorSpace.GrayScale:
                    return 1;
                default:
                    throw new ArgumentException(PdfNamedAction.DecodeString("\x3C6B\x492A\x2EB4\x3205\x6189\x2ECE\x5B1C\x552C\x726F\u67E0\x14E3\x1FB1\x1E49\xD92F\uABE4\uCC86\uC2A2\u9D49\u41DE\uA93E\x427F\x1D61\x571C\u4DC5\u9F29\u04EF\x6FB4\uAF46\u3190\xA4E5\x1BFE\xD82B\x1379\uB40D\u5ED5\u531E\x05F7\x35BA\x0AB0\x4AD2\u7762\uBD99", 11) + colorSpace, PdfNamedAction.DecodeString("\x3C6B\x492A\x2EB4\x3205\x6189\x2ECE\x5B17\x552F\x7247\u67FE\x14E3\x1FB1\x1E49\xD92F\uABE4\uCC86\uC2A2", 11));
            }
        }

        /// <summary>
        /// Each sample holds the components for one color in turn, in the layout the sampled
        /// function reads.
        /// </summary>
        private byte[] GetSamples(PdfColorSpace colorSpace, int sampleCount, int maxValue, float step)
        {
            switch (colorSpace)
            {
                case PdfColorSpace.RGB:
                    return this.GetRgbSamples(sampleCount, maxValue, step);
                case PdfColorSpace.CMYK:
                    return this.GetCmykSamples(sampleCount, maxValue, step);
                case PdfColorSpace.GrayScale:
                    return this.GetGraySamples(sampleCount, maxValue, step);
                default:
                    throw new ArgumentException(PdfNamedAction.DecodeString("\x3C6B\x492A\x2EB4\x3205\x6189\x2ECE\x5B1C\x552C\x724F\u67E0\x14E3\x1FB1\x1E49\xD92F\uABE4\uCC86\uC2A2\u9D49\u41DE\uA93E\x427F\x1D61\x571C\u4DC5\u9F29\u04EF\x6FB4\uAF46\u3190\xA4E5\x1BFE\xD82B\x1379\uB40D\u5ED5\u531E\x05F7\x35BA\x0AB0\x4AD2\u7762\uBD99", 7) + colorSpace, PdfNamedAction.DecodeString("\x3C6B\x492A\x2EB4\x3205\x6189\x2ECE\x5B17\x552F\x7247\u67FE\x14E3\x1FB1\x1E49\xD92F\uABE4\uCC86\uC2A2", 7));
            }
        }

        private byte[] GetGraySamples(int sampleCount, int maxValue, float step)
        {
            // Two bytes per sample, because gray components are scaled to 65535.
            byte[] result = new byte[sampleCount * 2];
            for (int i = 0; i < sampleCount; i++)
            {
                PdfRGBColor pdfRGBColor = this.GetColor(i, step, PdfColorSpace.GrayScale);
                int offset = i * 2;
                // Values above 32767 wrap to a negative short, but the two bytes are the same as
                // for the unsigned value. Their order is the one BitConverter uses on the running
                // machine.
                byte[] bytes = BitConverter.GetBytes((short)(pdfRGBColor.Gray * maxValue));
                result[offset] = bytes[0];
                result[offset + 1] = bytes[1];
            }
            return result;
        }

        private byte[] GetCmykSamples(int sampleCount, int maxValue, float step)
        {
            byte[] result = new byte[sampleCount * 4];
            for (int i = 0; i < sampleCount; i++)
            {
                PdfRGBColor pdfRGBColor = this.GetColor(i, step, PdfColorSpace.CMYK);
                int offset = i * 4;
                // Components are scaled by maxValue (255), so a component of 1 becomes byte 255.
                result[offset] = (byte)(pdfRGBColor.Cyan * maxValue);
                result[offset + 1] = (byte)(pdfRGBColor.Magenta * maxValue);
                result[offset + 2] = (byte)(pdfRGBColor.Yellow * maxValue);
                result[offset + 3] = (byte)(pdfRGBColor.Black * maxValue);
            }
            return result;
        }

        private byte[] GetRgbSamples(int sampleCount, int maxValue, float step)
        {
            byte[] result = new byte[sampleCount * 3];
            for (int i = 0; i < sampleCount; i++)
            {
                PdfRGBColor pdfRGBColor = this.GetColor(i, step, PdfColorSpace.RGB);
                int offset = i * 3;
                // RGB uses the color's own byte components, so maxValue is not needed here.
                result[offset] = pdfRGBColor.RedByte;
                result[offset + 1] = pdfRGBColor.GreenByte;
                result[offset + 2] = pdfRGBColor.BlueByte;
            }
            return result;
        }

        private PdfRGBColor GetColor(int index, float step, PdfColorSpace colorSpace)
        {
            PdfRGBColor result;
            // For example, with step 0.25 and index 3 the position is 0.75.
            float position = step * index;
            int startIndex;
            int endIndex;
            this.GetIndices(position, out startIndex, out endIndex);
            if (startIndex != endIndex)
            {
                float startPosition = this.Positions[startIndex];
                float endPosition = this.Positions[endIndex];
                PdfRGBColor startColor = this.colors[startIndex];
                PdfRGBColor endColor = this.colors[endIndex];
                // This is the fraction of the way from the start stop to the end stop. With stops
                // at 0.5 and 1 and a position of 0.75, the amount is 0.5.
                double amount = (position - startPosition) / (endPosition - startPosition);
                result = PdfBlendBase.BlendColors(amount, startColor, endColor, colorSpace);
            }
            else
            {
                // The position sits exactly on a stop, or before the first stop or past the last
                // one, so the stop's own color is used unblended.
                result = this.colors[startIndex];
            }
            return result;
        }

        /// <summary>
        /// On an exact match both indices point at that stop. Otherwise endIndex is the first stop
        /// past the position and startIndex is the stop before it. A position before the first stop
        /// gives 0 and 0, and one past the last stop leaves both at the last index.
        /// </summary>
        private void GetIndices(float position, out int startIndex, out int endIndex)
        {
            float[] positions = this.Positions;
            startIndex = 0;
            endIndex = 0;
            // The loop is bounded by the color count, so Positions must have at least that many
            // entries.
            for (int i = 0; i < this.colors.Length; i++)
            {
                float current = positions[i];
                if (current == position)
                {
                    startIndex = i;
                    endIndex = i;
                    return;
                }
                if (current > position)
                {
                    endIndex = i;
                    return;
                }
                startIndex = i;
                endIndex = i;
            }
        }

        private int GetMaxComponentValue(PdfColorSpace colorSpace)
        {
            switch (colorSpace)
            {
                case PdfColorSpace.RGB:
                case PdfColorSpace.CMYK:
                    // RGB and CMYK samples are one byte per component.
                    return 255;
                case PdfColorSpace.GrayScale:
                    // Grayscale samples are 16-bit, which gives finer steps for a single channel.
                    return 65535;
                default:
                    throw new ArgumentException(PdfNamedAction.DecodeString("\x3C6B\x492A\x2EB4\x3205\x6189\x2ECE\x5B1C\x552C\x724F\u67E0\x14E3\x1FB1\x1E49\xD92F\uABE4\uCC86\uC2A2\u9D49\u41DE\uA93E\x427F\x1D61\x571C\u4DC5\u9F29\u04EF\x6FB4\uAF46\u3190\xA4E5\x1BFE\xD82B\x1379\uB40D\u5ED5\u531E\x05F7\x35BA\x0AB0\x4AD2\u7762\uBD99", 5) + colorSpace, PdfNamedAction.DecodeString("\x3C6B\x492A\x2EB4\x3205\x6189\x2ECE\x5B17\x552F\x7247\u67FE\x14E3\x1FB1\x1E49\xD92F\uABE4\uCC86\uC2A2", 5));
            }
        }

        /// <summary>
        /// Returns the gaps between neighboring values, one fewer than the input. For {0, 0.25, 1}
        /// that is {0.25, 0.75}. The input needs at least one element, or values[0] throws.
        /// </summary>
        private float[] GetDifferences(float[] values)
        {
            int count = values.Length;
            float[] result = new float[count - 1];
            float previous = values[0];
            for (int i = 1; i < count; i++)
            {
                float current = values[i];
                result[i - 1] = current - previous;
                previous = current;
            }
            return result;
        }
        #endregion
    }
}
