/// <summary>
/// Multiplies the K component of each pixel's ColorBuilder form by Darkness.Value and keeps the
/// original alpha, so K 0.5 with value 0.4 gives 0.2.
/// </summary>
internal class ScaleOperation
        : PixelOperation
    {
        public override ArgbPixel Apply(ArgbPixel pixel)
        {
            ColorBuilder result = new ColorBuilder(pixel);
            result.K = result.K*Darkness.Value;
            return new ArgbPixel(pixel.A, result.ToArgb());
        }

        protected override PixelOperation CreateClone()
        {
            return new ScaleOperation();
        }
    }
