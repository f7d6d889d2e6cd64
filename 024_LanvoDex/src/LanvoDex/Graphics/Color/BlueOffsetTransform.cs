/*
 * A color filter that multiplies the filter's value by 255 and adds the result, passed through
 * sprủ.ᜂ, to the fourth channel.
 */
namespace LanvoDex.Graphics.Color
{
    internal class BlueOffsetTransform : ColorFilterBase
    {
        public override spr⃐ ApplyTo(spr⃐ color)
        {
            return new spr⃐(color.ᜁ(), color.ᜃ(), color.ᜆ(), color.ᜄ() + sprủ.ᜂ(255d * ᜂ().ᜀ()));
        }

        protected override ColorFilterBase CreateCopy()
        {
            return new BlueOffsetTransform();
        }
    }
}
