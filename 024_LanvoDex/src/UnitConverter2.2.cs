/// <summary>
/// Static helpers that turn centimetres into pixels at the display DPI and look up a
/// size-proportional adjustment by name, plus three small nested data holders. GetScaledAdjustment
/// builds a name-to-index map on first use, stores it in the shared
/// ActionLookupTable.AdjustmentMap, and reuses it on later calls. The index picks a fraction of
/// size: negative for indexes 1 to 5, positive for 6 to 10, and zero for index 0, a null name or an
/// unknown name.
/// </summary>
internal class UnitConverter2 {
    /// <summary>
    /// Uses the vertical DPI of a Graphics made from a small bitmap, at 2.54 cm per inch: 2.54 cm
    /// at 96 DPI gives 96 pixels.
    /// </summary>
    private static float CentimetersToPixels(float centimeters) {
        float pixels;

        using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(new System.Drawing.Bitmap(10, 10)))
        {
            pixels = centimeters * graphics.DpiY / 2.54f;
        }
        return pixels;
    }
    internal static float GetScaledAdjustment(string name, float size)
    {
        string key;

        int index;

        // A null name returns 0 before the map is touched.
        if ((key = name) == null)
            return 0;

        // The map is built only once and then shared through the static field by later calls.
        if (ActionLookupTable.AdjustmentMap == null)
        {
            var map = new System.Collections.Generic.Dictionary<string, int>(11);
            map.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("ใ€€", 10), 0);
            map.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("ใ€ก", 10), 1);
            map.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("ใ€ข", 10), 2);
            map.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("ใ€œ", 10), 3);
            map.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("ใ€ค", 10), 4);
            map.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("ใ€ฅ", 10), 5);
            map.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("ใ€–", 10), 6);
            map.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("ใ€€", 10), 7);
            map.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("ใ€ก", 10), 8);
            map.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("ใ€ข", 10), 9);
            map.Add(LanvoDex.Actions.PdfNamedAction.DecodeString("ใ€œ", 10), 10);
            ActionLookupTable.AdjustmentMap = map;
        }

        // Names missing from the map yield no adjustment.
        if (!ActionLookupTable.AdjustmentMap.TryGetValue(key, out index))
            return 0;

        // For example, index 3 with size 12 gives -2.4, and index 9 with size 10 gives 3.
        switch (index)
        {
            case 0:
                return 0;
            case 1:
                return size * 0.05f * -1;
            case 2:
                return size * 0.1f * -1;
            case 3:
                return size * 0.2f * -1;
            case 4:
                return size * 0.3f * -1;
            case 5:
                return size * 0.3f * -1;
            case 6:
                return size * 0.05f;
            case 7:
                return size * 0.1f;
            case 8:
                return size * 0.2f;
            case 9:
                return size * 0.3f;
            case 10:
                return size * 0.4f;
        }

        return 0;
    }
    public UnitConverter2()
    {
    }
    /// <summary>
    /// The constructor sets only the four edges; the flags stay false and Values stays null until
    /// assigned.
    /// </summary>
    internal class Bounds2
    {
        internal float Left;
        internal float Top;
        internal float Right;
        internal float Bottom;
        internal bool IsEnabled;
        internal bool IsSelected;
        internal bool IsHidden;
        internal float[] Values;
        public Bounds2(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
    internal class Offsets
    {
        internal float StartX;
        internal float StartY;
        internal float EndX;
        internal float EndY;
        public Offsets(float startX, float startY, float endX, float endY)
        {
            StartX = startX;
            StartY = startY;
            EndX = endX;
            EndY = endY;
        }
    }
    /// <summary>
    /// RenderContext stays null until a caller assigns it.
    /// </summary>
    internal class Context
    {
        internal RenderContext2 RenderContext;
        public Context()
        {
        }
    }
}
