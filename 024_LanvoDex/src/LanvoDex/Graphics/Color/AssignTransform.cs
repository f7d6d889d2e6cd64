/*
 * A color filter that rebuilds the color from its sprែ form, with one component set to the
 * filter's value, and keeps color.ᜁ() unchanged.
 */
using LanvoDex.Graphics.Color;

namespace LanvoDex.Graphics.Color
{
    internal class AssignTransform : ColorFilterBase
    {
        public override spr⃐ ApplyTo(spr⃐ color)
        {
            sprែ hsl = new sprែ(color);
            hsl.ᜀ(this.ᜂ().ᜀ());
            return new spr⃐(color.ᜁ(), hsl.ᜁ());
        }

        protected override ColorFilterBase CreateCopy()
        {
            return new AssignTransform();
        }
    }
}
