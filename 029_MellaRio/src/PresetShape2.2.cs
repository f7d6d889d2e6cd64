/// <summary>
/// Draws a preset outline by passing static geometry tables and four adjust values to a
/// ShapeRenderer3 of kind Callout90. The override reads the item's position and size and switches
/// the canvas to antialiasing. When any path tokens exist, it takes the adjust values from tokens
/// with codes 327 to 330. It sets a white tint on fills that have a border before the renderer
/// reads the tint. After rotating and drawing through the renderer, it calls base.RenderItem and
/// restores the saved smoothing mode.
/// </summary>
internal class PresetShape2 : ShapeRenderer2 {
    internal const int Unbounded = -2147483648;

    private static readonly System.Drawing.Point[] vertices;

    private static readonly ushort[] segmentInfo;

    private static readonly System.Drawing.Point[] connectionPoints;

    private static readonly ShapeGuide[] formulas;

    private static readonly TextRect[] textRects;

    /// <summary>
    /// These defaults are used until tokens are found; once replaced, the new values stay on this
    /// instance for later renders.
    /// </summary>
    private int[] adjustValues = new int[]{-1800, 24300, -1800, 4050};

    internal PresetShape2(Canvas context, float offsetX, float offsetY, ShapeNode node) : base(context, offsetX, offsetY, node) {
    }

    internal override void __n5feceb66ffc86f38d952786c() {
        int left;
        int top;
        int width;
        int height;
        System.Drawing.RectangleF bounds;
        System.Collections.ArrayList commands;
        int adjust1;
        int adjust2;
        int adjust3;
        int adjust4;
        ShapeGeometry geometry;
        ShapeRenderer3 renderer;
        left = (int)Item.apvh();
        top = (int)Item.apvj();
        width = (int)Item.apve();
        height = (int)Item.apvg();
        bounds = new System.Drawing.RectangleF((float)left, (float)top, (float)width, (float)height);
        // The previous mode is saved here and restored at the end, so antialiasing does not carry
        // over to later drawing on the canvas.
        System.Drawing.Drawing2D.SmoothingMode smoothingMode = Canvas.SmoothingMode();
        Canvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
        commands = Item.Cursor.Items;
        // The locals restart from the defaults on every call, so a token list without codes 327 to
        // 330 still resets adjustValues to these values. When a code repeats, the last token wins.
        adjust1 = -1800;
        adjust2 = 24300;
        adjust3 = -1800;
        adjust4 = 4050;

        if (Item.Cursor.Items.Count > 0) {
            foreach (PathToken command in commands) {
                if (command.Code == 329) {
                    adjust3 = System.Convert.ToInt32(command.Value);
                } else {
                    if (command.Code == 330) {
                        adjust4 = System.Convert.ToInt32(command.Value);
                    } else {
                        if (command.Code == 328) {
                            adjust2 = System.Convert.ToInt32(command.Value);
                        } else {
                            if (command.Code == 327) {
                                adjust1 = System.Convert.ToInt32(command.Value);
                            }
                        }
                    }
                }
            }

            adjustValues = new int[]{adjust1, adjust2, adjust3, adjust4};
        }

        geometry = new ShapeGeometry(vertices, segmentInfo, formulas, adjustValues, textRects, 21600, 21600, int.MinValue, int.MinValue, connectionPoints);

        // This must happen before GetTint is read to build the renderer.
        if (Item.Fill.HasBorder()) {
            Item.Fill.SetTint(System.Drawing.Color.White);
        }

        renderer = new ShapeRenderer3(ShapeKind.Callout90, left, top, width, height, Item.apvf().afur(), Item.apvf().afuv(), Item.Fill.GetTint(), geometry);
        renderer.afxm((float)Item.Rotation);
        renderer.afxm(Canvas, Item, bounds);
        base.RenderItem();
        Canvas.SetSmoothingMode(smoothingMode);
    }

    /// <summary>
    /// Built once and shared by every instance; each ShapeGeometry gets the same arrays.
    /// </summary>
    static PresetShape2() {
        vertices = new System.Drawing.Point[]{new System.Drawing.Point(0, 0), new System.Drawing.Point(21600, 0), new System.Drawing.Point(21600, 21600), new System.Drawing.Point(0, 21600), new System.Drawing.Point(0, 0), new System.Drawing.Point(int.MinValue, -2147483647), new System.Drawing.Point(-2147483646, -2147483645)};
        segmentInfo = new ushort[]{4, 24576, 32784, 1, 43520, 32768};
        connectionPoints = new System.Drawing.Point[]{new System.Drawing.Point(10800, 0), new System.Drawing.Point(0, 10800), new System.Drawing.Point(10800, 21600), new System.Drawing.Point(21600, 10800), new System.Drawing.Point(int.MinValue, -2147483647)};
        formulas = new ShapeGuide[]{new ShapeGuide(8192, 327, 0, 0), new ShapeGuide(8192, 328, 0, 0), new ShapeGuide(8192, 329, 0, 0), new ShapeGuide(8192, 330, 0, 0), new ShapeGuide(8192, 331, 0, 0), new ShapeGuide(8192, 332, 0, 0), new ShapeGuide(8192, 333, 0, 0), new ShapeGuide(8192, 334, 0, 0)};
        textRects = new TextRect[]{new TextRect(0, 0, 21600, 21600)};
    }
}
