/*
 * Holds page layout settings: media type, viewport and page size, orientation, margins,
 * resolution, scan mode and an enabled flag. The constructor gives fixed defaults: 96 dpi, a
 * 1024×768 viewport, margins with top 8 and bottom and left 0, and disabled. CreateDefault builds
 * on that. It sets screen media, sizes the viewport to the primary display, falls back to 1024×768
 * on a SecurityException, copies the viewport into the page size and picks the orientation from
 * the aspect ratio.
 */
using System.Drawing;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;

internal sealed class PageSetup
{
    private MediaType media;

    private Size viewportSize;

    private Size pageSize;

    private Orientation orientation;

    private Margins2 margins;

    private CssLength resolution;

    private ScanType scanMode;

    private bool isEnabled;

    public PageSetup()
    {
        // PageMargins has no setter, so this one instance lasts for the object's lifetime and
        // callers change margins through its properties.
        margins = new PageSetup.Margins2();
        resolution = new CssLength(96f, CssUnitType.Dpi);
        isEnabled = false;
        // pageSize is not set here, so it stays at Size's default of 0×0 until assigned.
        viewportSize = new Size(1024, 768);
    }

    /// <summary>
    /// Each read builds and returns a new instance, so changes to one result do not affect later
    /// reads.
    /// </summary>
    internal static PageSetup CreateDefault
    {
        get
        {
            PageSetup setup = new PageSetup();
            setup.Media = MediaType.Screen;
            // Reading the primary screen can throw SecurityException under restricted permissions.
            // Only that exception is caught, and any other one propagates.
            try
            {
                setup.ViewportSize = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size;
            }
            catch (System.Security.SecurityException)
            {
                setup.ViewportSize = new Size(1024, 768);
            }
            setup.PageSize = setup.ViewportSize;
            Orientation o;
            // A square or wider viewport counts as landscape. For example, 1024×768 gives
            // Landscape, 1024×1024 gives Landscape and 768×1024 gives Portrait.
            if (setup.ViewportSize.Width >= setup.ViewportSize.Height)
            {
                o = Orientation.Landscape;
            }
            else
            {
                o = Orientation.Portrait;
            }
            setup.PageOrientation = o;
            return setup;
        }
    }

    public MediaType Media
    {
        get { return media; }
        set { media = value; }
    }

    public Size ViewportSize
    {
        get { return viewportSize; }
        set { viewportSize = value; }
    }

    public Orientation PageOrientation
    {
        get { return orientation; }
        set { orientation = value; }
    }

    public Size PageSize
    {
        get { return pageSize; }
        set { pageSize = value; }
    }

    public Margins2 PageMargins
    {
        get { return margins; }
    }

    public CssLength Resolution
    {
        get { return resolution; }
        set { resolution = value; }
    }

    public ScanType ScanMode
    {
        get { return scanMode; }
        set { scanMode = value; }
    }

    public bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    internal class Margins2
    {
        private int top;

        private int left;

        private int bottom;

        internal Margins2()
        {
            // The units of these values are not set here; the class stores plain integers.
            Top = 8;
            Bottom = 0;
            Left = 0;
        }

        public int Top
        {
            get { return top; }
            set { top = value; }
        }

        public int Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }

        public int Left
        {
            get { return left; }
            set { left = value; }
        }
    }
}
