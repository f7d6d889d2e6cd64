/*
 * Rotates each color's hue halfway around the hue circle through HSL, which gives its
 * complementary hue.
 */
using LanvoDex.General.Paper.Word.ToFlowDoucment;
internal class RoundingTransform : ImageFilter
    {
        public override ArgbColor Transform(ArgbColor color)
        {
            HslColor args = new HslColor(color);
            double hue = args.GetHue() + 0.5;
            // Hue runs on a 0 to 1 scale here, so 0.7 becomes 1.2 and wraps to 0.2.
            if (hue > 1)
            {
                hue--;
            }
            args.SetHue(hue);
            return args.ToArgb();
        }
        public override FilterBase Clone()
        {
            return new RoundingTransform();
        }
    }
