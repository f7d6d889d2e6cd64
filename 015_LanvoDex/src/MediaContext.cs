/*
 * Describes the output device used when matching media conditions: media type, screen and paper
 * sizes, orientation, colour metrics, resolution, scan type and an enabled flag. A new instance
 * has 96 dpi resolution, default DeviceMetrics and IsEnabled false. CreateDefault turns it into a
 * screen context sized from the primary display, and the remaining properties are plain settable
 * values.
 */
using System.Drawing;
using System.Security;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;

internal sealed class MediaContext
{
    private MediaType media;
    private Size screenSize;
    private Size paperSize;
    private Orientation orientation;
    private DeviceMetrics metrics;
    private CssLength resolution;
    private ScanType scan;
    private bool isEnabled;

    public MediaContext()
    {
        this.metrics = new DeviceMetrics();
        this.resolution = new CssLength(96f, CssUnitType.Dpi);
        this.isEnabled = false;
    }

    /// <summary>
    /// Each access builds a new instance, so changes to one result do not affect later calls.
    /// </summary>
    internal static MediaContext CreateDefault
    {
        get
        {
            MediaContext context = new MediaContext();
            context.Media = MediaType.Screen;
            try
            {
                // Reading the primary screen can throw SecurityException under restricted
                // permissions. In that case 1024x768 is used instead.
                context.ScreenSize = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Size;
            }
            catch (SecurityException)
            {
                context.ScreenSize = new Size(1024, 768);
            }
            // Paper size simply mirrors the screen size here.
            context.PaperSize = context.ScreenSize;
            // Only a strictly taller size counts as portrait, so 768x1024 is portrait while
            // 1024x768 and square sizes are landscape.
            if (context.ScreenSize.Width < context.ScreenSize.Height)
            {
                context.Orientation = Orientation.Portrait;
            }
            else
            {
                context.Orientation = Orientation.Landscape;
            }
            return context;
        }
    }

    public MediaType Media
    {
        get { return media; }
        set { media = value; }
    }

    public Size ScreenSize
    {
        get { return screenSize; }
        set { screenSize = value; }
    }

    public Orientation Orientation
    {
        get { return orientation; }
        set { orientation = value; }
    }

    public Size PaperSize
    {
        get { return paperSize; }
        set { paperSize = value; }
    }

    public DeviceMetrics Metrics
    {
        get { return metrics; }
    }

    public CssLength Resolution
    {
        get { return resolution; }
        set { resolution = value; }
    }

    public ScanType Scan
    {
        get { return scan; }
        set { scan = value; }
    }

    public bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    /// <summary>
    /// Defaults to 8 bits per colour with Monochrome and ColorIndex at 0.
    /// </summary>
    internal class DeviceMetrics
    {
        private int bitsPerColor;
        private int colorIndex;
        private int monochrome;

        internal DeviceMetrics()
        {
            this.BitsPerColor = 8;
            this.Monochrome = 0;
            this.ColorIndex = 0;
        }

        public int BitsPerColor
        {
            get { return bitsPerColor; }
            set { bitsPerColor = value; }
        }

        public int Monochrome
        {
            get { return monochrome; }
            set { monochrome = value; }
        }

        public int ColorIndex
        {
            get { return colorIndex; }
            set { colorIndex = value; }
        }
    }
}
