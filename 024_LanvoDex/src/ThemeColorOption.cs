/*
 * Stores one theme color, applies it by handing it to the theme context and converting that result
 * into a quantity, and clones by copying the color.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorOption : ThemeOptionBase {
    private ThemeColor color;

    public ThemeColor Color() {
        return color;
    }

    public void SetColor(ThemeColor value) {
        color = value;
    }

    protected override Quantity ApplyTo(ThemeContext context) {
        ThemeOptionResult result = context.__n5feceb66ffc86f38d952786c(Color());
        IInstanceFactory factory = null;
        // The quantity comes from the context-derived result, with a null factory passed in.
        return result.__n6b86b273ff34fce19d6b804e(context, factory);
    }

    public override ThemeOptionResult Clone() {
        ThemeColorOption clone = new ThemeColorOption();
        clone.SetColor(Color());
        // The clone gets its color before this inherited call runs.
        __n3fdba35f04dc8c462986c992(clone);
        return clone;
    }

    public ThemeColorOption() {
    }
}
