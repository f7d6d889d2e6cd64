/*
 * Builds nine-value material arrays from separate channels, a Color or a packed integer: red,
 * green and blue scaled to 0–1, then ambient, diffuse, specular, shininess, transparency and
 * emission. Each overload funnels into the channel-based one.
 */
namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    using Melnotro.Designer.Mechatronic.Core.Utils;
    using System.Drawing;

    internal class SwMaterialUtil
    {
        /// <summary>
        /// Each channel is divided by 255, so 255 becomes 1.0 and 128 about 0.502. The other values
        /// pass through unchanged, in parameter order.
        /// </summary>
        public static double[] MaterialPropertyValuesToArray(int r, int g, int b, double ambient = 1.0, double diffuse = 1.0, double specular = 0.01, double shininess = 0.01, double transparency = 0.0, double emission = 0.0) => 
            new double[] { ((double) r) / 255.0, ((double) g) / 255.0, ((double) b) / 255.0, ambient, diffuse, specular, shininess, transparency, emission };

        /// <summary>
        /// Alpha is inverted into the transparency value, so an opaque colour (A = 255) gives 0.
        /// </summary>
        public static double[] MaterialPropertyValuesToArray(Color materialColor, double ambient = 1.0, double diffuse = 1.0, double specular = 0.01, double shininess = 0.01, double emission = 0.0) => 
            MaterialPropertyValuesToArray(materialColor.R, materialColor.G, materialColor.B, ambient, diffuse, specular, shininess, 1.0 - ((double) materialColor.A) / 255.0, emission);

        public static double[] MaterialPropertyValuesToArray(uint color, double ambient = 1.0, double diffuse = 1.0, double specular = 0.01, double shininess = 0.01, double transparency = 0.0, double emission = 0.0)
        {
            // Alpha from the converted colour is not used; transparency comes only from the
            // parameter.
            Color materialColor = ColorUtils.GetColorFromRgb(color, 0xff);
            return MaterialPropertyValuesToArray(materialColor.R, materialColor.G, materialColor.B, ambient, diffuse, specular, shininess, transparency, emission);
        }

        /// <summary>
        /// The positional arguments set specular, shininess and transparency all to 0.3, with no
        /// emission.
        /// </summary>
        public static double[] GetSheetMetalMaterial(uint color = 0x2a6f9) => 
            MaterialPropertyValuesToArray(color, 1.0, 1.0, 0.3, 0.3, 0.3, 0.0);
    }
}
