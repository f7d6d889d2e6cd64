    /// <summary>
    /// Transformation of the color into greytones
    /// </summary>
    internal class GrayscaleFilter
        : ColorFilter
    {
        public override ArgbPixel Apply(ArgbPixel pixel)
        {

            double oryginal = 0.299
                * pixel.R + 0.587 * pixel.G + 0.114 *
                pixel.B;

            return new ArgbPixel(pixel.A, (int)oryginal, (int)oryginal,
                    (int)oryginal);
        }

        /// <summary>
        /// Returns a copy of this transformation.
        /// </summary>
        /// <returns></returns>
        public override ColorTransform Clone()
        {
            return new GrayscaleFilter();
        }
    }
