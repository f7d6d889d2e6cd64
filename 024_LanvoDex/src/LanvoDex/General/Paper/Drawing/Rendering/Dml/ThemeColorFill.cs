/*
 * Stores a theme color and resolves it into a concrete fill only when applied. Apply asks the
 * context for the fill definition that matches the stored color, then applies that definition to
 * the same context with a null second argument. CreateFill copies the color into a new instance.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;
using LanvoDex.General.Paper.Drawing.Rendering.Interfaces;

namespace LanvoDex.General.Paper.Drawing.Rendering.Dml
{
    internal class ThemeColorFill : FillBase
    {
        private ThemeColor themeColor;

        public ThemeColor ThemeColor
        {
            get
            {
                return this.themeColor;
            }
            set
            {
                this.themeColor = value;
            }
        }

        protected override spr⃐ Apply(sprᵬ context)
        {
            // The color is resolved on each Apply call, so the result follows whatever the context
            // maps the color to at that moment.
            FillDefinition fill = context.ᜀ(this.ThemeColor);
            return fill.ᜀ(context, null);
        }

        public override FillDefinition CreateFill()
        {
            ThemeColorFill copy = new ThemeColorFill();
            copy.ThemeColor = this.ThemeColor;
            this.ᜀ(copy);
            return copy;
        }
    }
}
