/*
 * Holds a marker's symbol, its size and an ElementConfig that is created on first use.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class MarkerProperties {
    internal const int DefaultSize = 7;
    private ElementConfig config;
    private MarkerStyle symbol;
    internal MarkerStyle Symbol {
        get { return symbol; }
        set { symbol = value; }
    }
    internal int Size {
        // size stays at -1 until a valid value is set, so until then Size reads as DefaultSize, 7.
        get { return IsDefaultSize ? DefaultSize : size; }
        set {
            // Values outside 2 to 72 are dropped without notice, so setting 100 keeps the previous
            // size.
            if (value < 2)
                return;
            if (value > 72)
                return;
            size = value;
        }
    }
    internal ElementConfig Config { get { return config != null ? config : config = new ElementConfig(); } }
    internal bool IsDefaultSize { get { return size < 0; } }
    private int size = -1;
}
