/*
 * Provides one shared HandlerHost whose keys 0 to 14 hold default text-body values, built once in
 * the static constructor and returned by Instance.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class TextDefaults : HandlerHost
{
    // Fields
    private static TextDefaults instance;

    // Methods
    static TextDefaults()
    {
        instance = new TextDefaults();
    }

    public static TextDefaults Instance()
    {
        return instance;
    }

    private TextDefaults()
    {
        // Each key gets a default: enum values for top anchoring, left-to-right columns, overflow
        // in both directions, horizontal text and square wrapping. The rest are false flags, a
        // default Angle, 1 at key 3 and 0 at key 9.
        base.SetValue(0, DmlTextAnchoringType.Top);
        base.SetValue(1, false);
        base.SetValue(2, false);
        base.SetValue(3, 1);
        base.SetValue(4, DmlTextColumnOrder.LeftToRight);
        base.SetValue(5, false);
        base.SetValue(6, false);
        base.SetValue(7, false);
        base.SetValue(8, new Angle());
        base.SetValue(9, 0);
        base.SetValue(10, DmlTextHorizontalOverflowType.Overflow);
        base.SetValue(11, DmlTextVerticalOverflowType.Overflow);
        base.SetValue(12, DmlTextVerticalType.Horizontal);
        base.SetValue(13, DmlTextWrappingType.Square);
        base.SetValue(14, false);
    }
}
