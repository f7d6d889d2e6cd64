/*
 * Describes how a string is placed when drawn, using a horizontal alignment, a line alignment and
 * format flags, each kept in a field behind a plain get/set property. Static presets such as
 * TopLeft, Center, TopCenter and BottomCenter build a new instance on every access, so a caller
 * may change the returned object without affecting any later caller of the same preset.
 */
using System.Windows;

namespace Spire.PdfViewer.SL.Graphics
{
    public class WPFStringFormat
    {
        private long reservedValue1;
        private WPFStringAlignment alignment;
        private long reservedValue2;
        private float reservedOffset;
        private long[] reservedValues;
        private WPFLineAlignment lineAlignment;
        private WPFStringFormatFlags formatFlags;

        /// <summary>
        /// Leaves every field at its default, so Alignment, LineAlignment and FormatFlags start at
        /// the zero value of their enum types.
        /// </summary>
        public WPFStringFormat()
        {
        }

        public WPFStringAlignment Alignment
        {
            get
            {
                return this.alignment;
            }

            set
            {
                this.alignment = value;
            }
        }

        public WPFLineAlignment LineAlignment
        {
            get
            {
                return this.lineAlignment;
            }

            set
            {
                this.lineAlignment = value;
            }
        }

        /// <summary>
        /// Only LineAlignment is set, to BaseLine; Alignment keeps whichever WPFStringAlignment
        /// member has the value zero.
        /// </summary>
        public static WPFStringFormat Default
        {
            get
            {
                WPFStringFormat format = new WPFStringFormat();
                format.LineAlignment = WPFLineAlignment.BaseLine;
                return format;
            }
        }

        public static WPFStringFormat TopLeft
        {
            get
            {
                WPFStringFormat format = new WPFStringFormat();
                format.Alignment = WPFStringAlignment.Near;
                format.LineAlignment = WPFLineAlignment.Near;
                return format;
            }
        }

        public static WPFStringFormat Center
        {
            get
            {
                WPFStringFormat format = new WPFStringFormat();
                format.Alignment = WPFStringAlignment.Center;
                format.LineAlignment = WPFLineAlignment.Center;
                return format;
            }
        }

        public static WPFStringFormat TopCenter
        {
            get
            {
                WPFStringFormat format = new WPFStringFormat();
                format.Alignment = WPFStringAlignment.Center;
                format.LineAlignment = WPFLineAlignment.Near;
                return format;
            }
        }

        /// <summary>
        /// Centers the text with Far line alignment and, like the other presets, hands back a fresh
        /// instance each time.
        /// </summary>
        public static WPFStringFormat BottomCenter
        {
            get
            {
                WPFStringFormat format = new WPFStringFormat();
                format.Alignment = WPFStringAlignment.Center;
                format.LineAlignment = WPFLineAlignment.Far;
                return format;
            }
        }

        /// <summary>
        /// The value is stored exactly as given; no flag combination is checked or rejected here.
        /// </summary>
        public WPFStringFormatFlags FormatFlags
        {
            get
            {
                return this.formatFlags;
            }

            set
            {
                this.formatFlags = value;
            }
        }
    }
}
