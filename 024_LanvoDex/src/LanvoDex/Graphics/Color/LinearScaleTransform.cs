/*
 * A color filter that scales each of the three channels after the first by the filter's value and
 * carries the first channel over unchanged.
 */
using LanvoDex.Graphics.Color;

namespace LanvoDex.Graphics.Color
{
	internal class LinearScaleTransform : ColorFilterBase
	{
        public LinearScaleTransform()
        {
        }

        public LinearScaleTransform(ClampSettings settings)
        {
            // The settings are handed to the inherited ᜀ member before any color is processed.
            this.ᜀ(settings);
        }

        public override spr⃐ ApplyTo(spr⃐ color)
        {
            int red = this.ScaleChannel(color.ᜃ());
            int green = this.ScaleChannel(color.ᜆ());
            int blue = this.ScaleChannel(color.ᜄ());
            return new spr⃐(color.ᜁ(), red, green, blue);
        }

        private int ScaleChannel(int channel)
        {
            // The channel is converted to a double by sprᬿ.ᜀ and then multiplied. The product goes
            // to sprủ.ᜁ with bounds 0.0 and 1.0, and the result is converted back to an int.
            double num = sprᬿ.ᜀ(channel) * this.ᜂ().ᜀ();
            return sprᬿ.ᜀ(sprủ.ᜁ(num, 0.0, 1.0));
        }

        protected override ColorFilterBase CreateCopy()
        {
            return new LinearScaleTransform();
        }
	}
}
