/*
 * A color fill that stores a ThemeColor and resolves it on demand through the parent context's
 * collection for that theme color.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class SchemeColor : ColorFillBase {
    private ThemeColor color;

    public ThemeColor Color { get { return color; } set { color = value; } }

    protected override ColorValue ResolveColor(ParentContext2 A_0) {
        IItemCollection2 a = A_0.__n5feceb66ffc86f38d952786c(Color);
        // The second argument is passed as null.
        return a.AddItem(A_0, null);
    }

    public override IItemCollection2 Duplicate() {
        var a = new SchemeColor();
        a.Color = Color;
        // Copies Color first and then hands the copy to an inherited helper.
        __n3fdba35f04dc8c462986c992(a);
        return a;
    }
}
