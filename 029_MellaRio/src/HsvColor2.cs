/*
 * Stores a hue in the range 0–360 and saturation and brightness in the range 0–1. Each constructor
 * and setter clamps its input into those ranges. Conversion to and from System.Drawing.Color goes
 * through ColorAdjuster.ToHsl and ColorAdjuster.FromHsl, so component meanings follow those
 * methods. The shared Empty instance is built by the static constructor with all three components
 * at zero.
 */
using System.Drawing;

internal class HsvColor2
    {
        internal static readonly HsvColor2 Empty;
        double hue, saturation, brightness;

        internal HsvColor2()
            {
            hue = 0.0;
            saturation = 0.0;
            brightness = 0.0;
            }

        internal HsvColor2(double hueValue, double saturationValue, double brightnessValue)
            {
            // Clamping rather than rejecting means that, for example, a hue of 400 becomes 360 and
            // a saturation of -0.2 becomes 0.
            hue = (hueValue > 360.0) ? 360.0 : ((hueValue < 0.0) ? 0.0 : hueValue);
            saturation = (saturationValue > 1.0) ? 1.0 : ((saturationValue < 0.0) ? 0.0 : saturationValue);
            brightness = (brightnessValue > 1.0) ? 1.0 : ((brightnessValue < 0.0) ? 0.0 : brightnessValue);
            }
        /// <summary>
        /// Copies the three components out of the instance that ColorAdjuster.ToHsl returns, so
        /// they hold whatever ranges that method produced, without clamping here.
        /// </summary>
        internal HsvColor2(Color color)
            {
            HsvColor2 hsl = ColorAdjuster.ToHsl(color);
            hue = hsl.Hue();
            saturation = hsl.Saturation();
            brightness = hsl.Brightness();
            }

        internal double Hue()
        {
                return hue;
                }

        internal void Hue(double value)
        {
                hue = (value > 360.0) ? 360.0 : ((value < 0.0) ? 0.0 : value);
                }

        internal double Saturation()
        {
                return saturation;
                }

        internal void Saturation(double value)
        {
                saturation = (value > 1.0) ? 1.0 : ((value < 0.0) ? 0.0 : value);
                }

        internal double Brightness()
        {
                return brightness;
                }

        internal void Brightness(double value)
        {
                brightness = (value > 1.0) ? 1.0 : ((value < 0.0) ? 0.0 : value);
                }

        /// <summary>
        /// Combines the component hashes with XOR, so equal saturation and brightness values cancel
        /// each other out of the result.
        /// </summary>
        public override int GetHashCode()
            {
            return (Hue()).GetHashCode() ^ (Saturation()).GetHashCode() ^ (Brightness()).GetHashCode();
            }

        internal Color Color
            {
            get
                {
                // Builds a fresh instance through the clamping constructor before handing it to
                // FromHsl, so this instance is never passed out.
                HsvColor2 hsl = new HsvColor2(Hue(), Saturation(), Brightness());
                return ColorAdjuster.FromHsl(hsl);
                }
            set
                {
                HsvColor2 hsl = ColorAdjuster.ToHsl(value);
                hue = hsl.Hue();
                saturation = hsl.Saturation();
                brightness = hsl.Brightness();
                }
            }

        /// <summary>
        /// Runs once before Empty is first used, so Empty always holds a zero-initialised instance.
        /// </summary>
        static HsvColor2()
            { 
                Empty = new HsvColor2();
            }
}
