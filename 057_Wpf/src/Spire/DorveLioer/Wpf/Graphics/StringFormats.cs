/*
 * Supplies preset WPFStringFormat alignment combinations for drawing text. Each property getter
 * builds a fresh instance on every access, so a caller may change the returned format without
 * affecting later callers or other code holding an earlier result.
 */
#region NameSpaces


#endregion

namespace Spire.DorveLioer.Wpf.Graphics
{
    static class StringFormats
    {
        /// <summary>
        /// Sets only LineAlignment to BaseLine; Alignment keeps whatever value a new
        /// WPFStringFormat starts with.
        /// </summary>
        public static WPFStringFormat BaseLineFormat
        {
            get
            {
                WPFStringFormat NewFormat = new WPFStringFormat();
                NewFormat.LineAlignment = WPFLineAlignment.BaseLine;
                return NewFormat;
            }
        }

        public static WPFStringFormat NearFormat
        {
            get
            {
                WPFStringFormat c = new WPFStringFormat();
                c.Alignment = WPFStringAlignment.Near;
                c.LineAlignment = WPFLineAlignment.Near;
                return c;
            }
        }
        /// <summary>
        /// Center, CenterNear and CenterFar share a centered Alignment and differ only in
        /// LineAlignment, which is Center, Near and Far respectively.
        /// </summary>
        public static WPFStringFormat CenterFormat
        {
            get
            {
                WPFStringFormat NewFormat = new WPFStringFormat();
                NewFormat.Alignment = WPFStringAlignment.Center;
                NewFormat.LineAlignment = WPFLineAlignment.Center;
                return NewFormat;
            }
        }

        public static WPFStringFormat CenterNearFormat
        {
            get
            {
                WPFStringFormat NewFormat = new WPFStringFormat();
                NewFormat.Alignment = WPFStringAlignment.Center;
                NewFormat.LineAlignment = WPFLineAlignment.Near;
                return NewFormat;
            }
        }

        public static WPFStringFormat CenterFarFormat
        {
            get
            {
                WPFStringFormat NewFormat = new WPFStringFormat();
                NewFormat.Alignment = WPFStringAlignment.Center;
                NewFormat.LineAlignment = WPFLineAlignment.Far;
                return NewFormat;
            }
        }
    }
}
