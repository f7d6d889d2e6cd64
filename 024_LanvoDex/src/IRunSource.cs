/*
 * Holds one shared property bag whose integer keys 0 through 25 are preset with defaults: empty
 * strings, false or true flags, enum None and No values, rotations, an empty brush, a line format
 * and five nulls. The static constructor builds it once, and Instance returns that same object to
 * every caller.
 */
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class IRunSource : PropertyBag
{
    private static readonly IRunSource instance;

    /// <summary>
    /// Private, so the static constructor is the only place an instance is made; each SetItem call
    /// stores one default under its key.
    /// </summary>
    private IRunSource()
    {
        this.SetItem(0, string.Empty);
        this.SetItem(1, false);
        this.SetItem(2, FixedDecimal.FromDouble(0d));
        this.SetItem(3, string.Empty);
        this.SetItem(4, DmlCapitalization.None);
        this.SetItem(5, false);
        this.SetItem(6, false);
        this.SetItem(7, false);
        this.SetItem(8, new BodyRotation());
        this.SetItem(9, false);
        this.SetItem(10, string.Empty);
        this.SetItem(11, false);
        this.SetItem(12, false);
        this.SetItem(13, true);
        this.SetItem(14, int.MinValue);
        this.SetItem(15, new BodyRotation());
        this.SetItem(16, DmlTextStrike.No);
        this.SetItem(17, new BodyRotation(1800));
        this.SetItem(18, DmlTextUnderlineType.None);
        this.SetItem(19, new EmptyBrush());
        this.SetItem(20, new LineFormat());
        this.SetItem(21, null);
        this.SetItem(22, null);
        this.SetItem(23, null);
        this.SetItem(24, null);
        this.SetItem(25, null);
    }

    public static IRunSource Instance
    {
        get
        {
            return IRunSource.instance;
        }
    }

    static IRunSource()
    {
        IRunSource.instance = new IRunSource();
    }
}
