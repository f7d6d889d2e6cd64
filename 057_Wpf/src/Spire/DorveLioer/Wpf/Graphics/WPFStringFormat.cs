using System;

namespace Spire.DorveLioer.Wpf.Graphics
{
    public sealed class WPFGraphicsState
    {
#if DORVELIOER_WPF_GRAPHICSSTATE_UNUSED // the surface's state (GraphicsState) is held by no folder and nothing reads this field
        /// <summary>
        /// Stores graphics state
        /// </summary>
        internal GraphicsState NativeState;
#endif

        /// <summary>
        /// Creates a new instance of GraphicsState
        /// </summary>
        internal WPFGraphicsState()
        {
        }
    }
    public class WPFStringFormat
    {
        /// <summary>
        /// Stores alignement
        /// </summary>
        private WPFStringAlignment alignment;

        /// <summary>
        /// Stores lineAlignment
        /// </summary>
        private WPFLineAlignment lineAlignment;

        /// <summary>
        /// Stores StringFormatFlags
        /// </summary>
        private WPFStringFormatFlags formatFlags;

        /// <summary>
        /// Creates a new instance of StringFormat
        /// </summary>
        public WPFStringFormat()
        {
        }

        /// <summary>
        /// Gets or sets alignment
        /// </summary>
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

        /// <summary>
        /// Gets or sets line alignment
        /// </summary>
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
        /// Gets default StringFormat
        /// </summary>
        public static WPFStringFormat Default
        {
            get
            {
                // Each preset builds a new instance on every call, so a caller may change the
                // returned format without affecting later callers.
                WPFStringFormat format = new WPFStringFormat();
                // Only the line alignment is set, so Alignment keeps its enum default value.
                format.LineAlignment = WPFLineAlignment.BaseLine;
                return format;
            }
        }

        /// <summary>
        /// Gets StringFormat with TopLeft default format alignment
        /// </summary>
        public static WPFStringFormat TopLeft
        {
            get
            {
                WPFStringFormat format = new WPFStringFormat();
                // Near on both axes places text at the top-left corner of the layout area.
                format.Alignment = WPFStringAlignment.Near;
                format.LineAlignment = WPFLineAlignment.Near;
                return format;
            }
        }

        /// <summary>
        /// Gets StringFormat with Center default format alignment
        /// </summary>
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

        /// <summary>
        /// Gets StringFormat with TopCenter default format alignment
        /// </summary>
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
        /// Gets StringFormat with BottomCenter default format alignment
        /// </summary>
        public static WPFStringFormat BottomCenter
        {
            get
            {
                WPFStringFormat format = new WPFStringFormat();
                format.Alignment = WPFStringAlignment.Center;
                // Far line alignment puts the text at the bottom, while Center alignment centres
                // it horizontally.
                format.LineAlignment = WPFLineAlignment.Far;
                return format;
            }
        }

        /// <summary>
        /// Gets or sets StringFormat flags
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
    public sealed partial class WpfFontFamily
    {
        /// <summary>
        /// Gets font name
        /// </summary>
        private readonly string familyName;
        /// <summary>
        /// Stores wrapped reflected font family
        /// </summary>
        internal System.Windows.Media.FontFamily NativeFamily;

        /// <summary>
        /// Creates a new instance of FontFamily
        /// </summary>
        internal WpfFontFamily()
        {
        }

        /// <summary>
        /// Wraps .Net font family
        /// </summary>
        /// <param name="fontFamily">Reflected .Net font family</param>
        internal WpfFontFamily(System.Windows.Media.FontFamily fontFamily)
        {
            // Source may carry a location prefix separated by '#', for example "./fonts/#Arial";
            // only the part after the last '#' is kept as the name, here "Arial".
            familyName = fontFamily.Source;
            int index = familyName.LastIndexOf('#');
            // A '#' in the first position, or no '#' at all, leaves the full source as the name.
            if (index > 0)
                familyName = familyName.Substring(index + 1);
            NativeFamily = fontFamily;
        }

        /// <summary>
        /// Creates new font family instance with the specified font family name.
        /// </summary>
        /// <param name="name">Font family name</param>
        public WpfFontFamily(string name)
        {
            // The given name is kept as the family name alongside the wrapped family.
            familyName = name;
            NativeFamily = new System.Windows.Media.FontFamily(name);
        }
        /// <summary>
        /// Gets font family name
        /// </summary>
        public string Name
        {
            get { return familyName; }
        }

        /// <summary>
        /// Gets array of available fomnt families
        /// </summary>
        public static WpfFontFamily[] Families
        {
            get
            {
                return null;
            }
        }

        #region Internal methods

        /// <summary>
        /// Each character is XORed with two successive key bytes, low byte first, and its two bytes
        /// are then swapped. The key starts from A_1, so the same input with a different A_1 gives
        /// a different result. An empty input yields an empty string.
        /// </summary>
        internal static string TransformAndIntern(string A_0, int A_1)
        {
            char[] chars = A_0.ToCharArray();
            int key = 51605077 + A_1;
            for (int i = 0; i < chars.Length; i++)
            {
                short value = (short)chars[i];
                // The key advances twice per character, so every output character depends on its
                // position as well as its value.
                byte charLow = (byte)((value & 0xFF) ^ (char)key++);
                byte charLeft = (byte)((value >> 8) ^ (char)key++);
                byte temp = charLeft;
                charLeft = charLow;
                charLow = temp;
                chars[i] = (char)((charLeft << 8) | charLow);
            }
            // Interning means equal results share one string instance.
            return string.Intern(new string(chars));
        }

        #endregion
    }
}
