    /// <summary>
    /// Hue transformation
    /// </summary>
    internal partial class HueAdjustment
        : ColorFilter
    {
        public AngleValue Angle
        {
            get { return angle; }
            set { angle = value; }
        }
        /// <summary>
        /// Sets the hue of a pixel to the configured angle
        /// </summary>
        /// <param name="pixel">pixel to be transformed</param>
        /// <returns>transformed pixel value</returns>
        public override ArgbPixel Apply(ArgbPixel pixel)
        {
            ColorBuilder hsl = new ColorBuilder(pixel);
            hsl.H = Angle.GetDegrees() / 360d;
            return new ArgbPixel(pixel.A, hsl.ToArgb());
        }

        /// <summary>
        /// Returns a copy of this transformation.
        /// </summary>
        /// <returns></returns>
        public override ColorTransform Clone()
        {
            HueAdjustment result = new HueAdjustment();
            result.Angle = Angle;
            return result;
        }
    }
