using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;

namespace LanvoDex.General.Render.Graphics
{
    public class WPFStringFormat
    {
        float reservedValue;
        WPFStringAlignment alignment;
        WPFLineAlignment lineAlignment;
        WPFStringFormatFlags formatFlags;

        public WPFStringFormat()
        {

        }
       public WPFStringAlignment Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }
       public WPFLineAlignment LineAlignment
        {
            get { return lineAlignment; }
            set { lineAlignment = value; }
        }
        /// <summary>
        /// Preset used when no other layout is asked for.
        /// </summary>
        public static WPFStringFormat Default
        {
            get
            {
                // Each call builds a new instance, so callers can change the returned format
                // without affecting later uses of this preset.
                WPFStringFormat result = new WPFStringFormat();
                // Only the vertical alignment is set; Alignment and FormatFlags keep their enum
                // defaults, so text sits on its baseline.
                result.LineAlignment=WPFLineAlignment.BaseLine;

                return result;
            }
        }
        public static WPFStringFormat TopLeft
        {
            get
            {
                WPFStringFormat result = new WPFStringFormat();
                // Near on both axes places text at the top-left corner of its layout area.
                result.Alignment= WPFStringAlignment.Near;
                result.LineAlignment = WPFLineAlignment.Near;
                return result;
            }
        }
        public static WPFStringFormat Center
        {
            get
            {
                WPFStringFormat result = new WPFStringFormat();
                result.Alignment = WPFStringAlignment.Center;
                result.LineAlignment = WPFLineAlignment.Center;
                return result;
            }
        }

        public static WPFStringFormat TopCenter
        {
            get
            {
                WPFStringFormat result = new WPFStringFormat();
                result.Alignment = WPFStringAlignment.Center;
                result.LineAlignment = WPFLineAlignment.Near;
                return result;
            }
        }

        public static WPFStringFormat BottomCenter
        {
            get
            {
                WPFStringFormat result = new WPFStringFormat();
                result.Alignment = WPFStringAlignment.Center;
                // Far on the vertical axis puts text at the bottom of its area, while Center on
                // the horizontal axis centres it.
                result.LineAlignment = WPFLineAlignment.Far;
                return result;
            }
        }

        public WPFStringFormatFlags FormatFlags
        {
            get { return formatFlags; }
            set { formatFlags = value; }
        }
    }

    /// <summary>
    /// Saved drawing state; it is only created inside this assembly, so callers can hold one and
    /// hand it back to be restored but cannot build one themselves.
    /// </summary>
    public sealed class WPFGraphicsState
    {
        bool flag;
        string[] names;
        float[] firstValues;
        float[] secondValues;
        int[] indices;
#if LANVODEX_015_WPF_CANVAS // the state stack of the WPF canvas 015 PdfGraphicsCanvas.cs, which is not built; GraphicsStateTracker is out with it
        internal GraphicsStateTracker nativeState;
#endif
        internal WPFGraphicsState()
        {
        }
    }
}
