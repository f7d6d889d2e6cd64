/*
 * Provides one shared instance of default text properties, stored as numbered slots 0 through 25
 * on the HandlerHost base. The private constructor fills every slot once. Slots 21 through 25 hold
 * null. GetInstance returns the same object on every call.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class DefaultTextProperties : HandlerHost
{
    private DefaultTextProperties()
    {
        this.SetValue(0, string.Empty);
        this.SetValue(1, false);
        this.SetValue(2, ScaleValue.FromValue(0d));
        this.SetValue(3, string.Empty);
        this.SetValue(4, DmlCapitalization.None);
        this.SetValue(5, false);
        this.SetValue(6, false);
        this.SetValue(7, false);
        this.SetValue(8, new Percentage2());
        this.SetValue(9, false);
        this.SetValue(10, string.Empty);
        this.SetValue(11, false);
        this.SetValue(12, false);
        this.SetValue(13, true);
        this.SetValue(14, int.MinValue);
        this.SetValue(15, new Percentage2());
        this.SetValue(16, DmlTextStrike.No);
        this.SetValue(17, new Percentage2(1800));
        this.SetValue(18, DmlTextUnderlineType.None);
        this.SetValue(19, new DefaultEffect());
        this.SetValue(20, new OutlineStyle());
        this.SetValue(21, null);
        this.SetValue(22, null);
        this.SetValue(23, null);
        this.SetValue(24, null);
        this.SetValue(25, null);
    }

    public static DefaultTextProperties GetInstance()
    {
        return DefaultTextProperties.instance;
    }

    /// <summary>
    /// An explicit static constructor stops the type from being marked beforefieldinit. The
    /// instance below is therefore created when the type is first used, not at an earlier point the
    /// runtime chooses.
    /// </summary>
    static DefaultTextProperties()
    {
    }

    private static readonly DefaultTextProperties instance = new DefaultTextProperties();
}
