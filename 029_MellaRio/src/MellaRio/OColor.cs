/*
 * Holds a spreadsheet color as a kind (palette index, ARGB value or theme index), an integer value
 * and a tint, and raises AfterChange when a setter changes it and firing is enabled.
 * ToDrawingColor turns the stored value into a System.Drawing.Color through the workbook's palette
 * or theme colors, then applies the tint from a preset table or by computation. ResolveKnownColor
 * maps any color back to a palette index. For 97-2003 workbooks, SetRGB and SetTheme hand the
 * color to NormalizeToBook, which turns it into a palette color and raises the event through
 * SetKnownColor.
 */
using System;
using MellaRio.Core;

namespace MellaRio
{
    public class OColor : IDisposable
    {
        #region Fields
        private ColorType m_type;
        private int m_value;
        private double m_tint;
        /// <summary>
        /// Copied by CopyFrom and exposed through IsAuto; none of the color conversions here
        /// consult it.
        /// </summary>
        private bool m_bAuto = false;

        internal delegate void ColorChangeHandler();

        /// <summary>
        /// Invocation list behind AfterChange; every raise checks it for null first, and Dispose
        /// clears it.
        /// </summary>
        private ColorChangeHandler m_event;
        #endregion

        #region Events
        internal event ColorChangeHandler AfterChange
        {
            add
            {
                ColorChangeHandler backupEvent;
                // Lock-free add: reads the current list, builds a combined one, and retries if
                // another thread replaced m_event in between, so no concurrent subscription is
                // lost.
                do
                {
                    backupEvent = m_event;
                } while (System.Threading.Interlocked.CompareExchange(ref m_event, (ColorChangeHandler)Delegate.Combine(backupEvent, value), backupEvent) != backupEvent);
            }

            remove
            {
                ColorChangeHandler backupEvent;
                // Same compare-and-retry loop as add, using Delegate.Remove.
                do
                {
                    backupEvent = m_event;
                } while (System.Threading.Interlocked.CompareExchange(ref m_event, (ColorChangeHandler)Delegate.Remove(backupEvent, value), backupEvent) != backupEvent);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the color value.
        /// </summary>
        public int Value
        {
            get { return m_value; }
        }

        internal bool IsAuto
        {
            set { m_bAuto = value; }
            get {return m_bAuto;}
        }

        /// <summary>
        /// Gets or sets Tint value.
        /// Adjust the color by specified percentage. Value is between -1 and 1. 
        /// </summary>
        public double Tint
        {
            get { return m_tint; }
            // Assigning the tint directly does not raise AfterChange.
            set { m_tint = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the color's ARGB value as an RGB color with zero tint.
        /// </summary>
        public OColor(System.Drawing.Color color):this(ColorType.RGB, color.ToArgb())
        {	
        }

        public OColor(ExcelColors color)
            : this(ColorType.Known, (int)color)
        {
        }

        public OColor(ColorType colorType, int colorValue) :
            this(colorType, colorValue, 0.0)
        {
        }

        public OColor(ColorType colorType, int colorValue, double tint)
        {
            m_type = colorType;
            m_value = colorValue;
            m_tint = tint;
        }

        #endregion

        #region Public methods

        public ColorType ColorType
        {
            get { return m_type; }
        }

        /// <summary>
        /// Known colors return their stored index. Any other kind is converted to a drawing color,
        /// tint included, and matched to the nearest palette entry by the workbook, so book must be
        /// an XlsWorkbook.
        /// </summary>
        internal ExcelColors ResolveKnownColor(IWorkbook book)
        {
            ExcelColors clrResult;

            switch (m_type)
            {
                case ColorType.Known:
                    clrResult = (ExcelColors)m_value;
                    break;

                default:
                    clrResult = (book as Core.Spreadsheet.XlsWorkbook).GetNearestColor(ToDrawingColor(book), 8);
                    break;
            }

            return clrResult;
        }

        /// <summary>
        /// Resolves against the wrapper's underlying excelWorkbook.
        /// </summary>
        public ExcelColors GetKnownColor(Workbook book)
        {
            return ResolveKnownColor(book.excelWorkbook);
        }

        public void SetKnownColor(ExcelColors value)
        {
            ApplyKnownColor(value, true);
        }

        internal void ApplyKnownColor(ExcelColors value, bool bFireEvent)
        {
            // The early return skips the tint reset below, so an existing tint survives when the
            // same index is set again.
            if (m_type == ColorType.Known && m_value == (int)value)
                return;

            m_type = ColorType.Known;
            m_value = (int)value;
            // Remaps low indexes with events off: 0 becomes 64 and any other value below 8 gains
            // 8, e.g. 3 becomes 11. The nested ApplyKnownColor call returns at once because the
            // remapped index is already stored.
            ApplyThemeOrRgbChange(false);
            m_tint = 0;

            if (bFireEvent && m_event != null)
                m_event();
        }

        internal void ApplyKnownColorToBook(ExcelColors iValue, bool bFireEvent, Core.Spreadsheet.XlsWorkbook book)
        {
            if (m_type == ColorType.Known && m_value == (int)iValue)
                return;

            m_type = ColorType.Known;
            m_value = (int)iValue;
            // When the workbook reports IsEqualColor, the index is stored without remapping.
            if (!book.IsEqualColor)
            {
                // Unlike ApplyThemeOrRgbChange, this only remaps indexes 1-7 while the book is not
                // loaded.
                ApplyBookChange(false, book);
            }
            m_tint = 0;

            if (bFireEvent && m_event != null)
                m_event();
        }

        internal System.Drawing.Color ToDrawingColor(IWorkbook book)
        {
            System.Drawing.Color color;
            switch (m_type)
            {
                case ColorType.Known:
                    color = book.GetPaletteColor((ExcelColors)m_value);
                    break;

                case ColorType.RGB:
                    color = PresetColors.ColorFromArgb(m_value);
                    break;

                case ColorType.Theme:
                    // Theme indexes resolve through the workbook, which must be an XlsWorkbook for
                    // the cast.
                    color = (book as Core.Spreadsheet.XlsWorkbook).GetPaletteColor2(m_value);
                    break;

                default:
                    // Any kind other than Known, RGB or Theme has no conversion.
                    throw new InvalidOperationException();
            }

            // An exactly zero tint returns the base color untouched.
            if (m_tint == 0d)
                return color;

            // DefaultColorSets is indexed as [colorIndex][tintIndex]; its length bounds the row
            // lookup.
            int rowLength = Core.Spreadsheet.XlsWorkbook.DefaultColorSets.Length;
            double[] tintValues = Core.Spreadsheet.XlsWorkbook.DefaultTints;

            int tintIndex = 0;
            // Exact floating-point match. If nothing matches, tintIndex ends at tintValues.Length,
            // which selects the computed path below.
            for (; tintIndex < tintValues.Length; tintIndex++)
            {
                if (tintValues[tintIndex] == m_tint)
                    break;
            }

            System.Drawing.Color[] themePalette = Core.Spreadsheet.XlsWorkbook.ThemePalette;
            int colorIndex = 0;
            // Color.Equals compares more than the ARGB value, so a base color created differently
            // may not be found here.
            for (; colorIndex < themePalette.Length; colorIndex++)
            {
                if (themePalette[colorIndex].Equals(color))
                    break;
            }

            // Both lookups must hit, e.g. a base color at ThemePalette[2] with a tint equal to
            // DefaultTints[1] returns DefaultColorSets[2][1].
            if (colorIndex < rowLength && tintIndex < tintValues.Length)
                return Core.Spreadsheet.XlsWorkbook.DefaultColorSets[colorIndex][tintIndex];

            // No preset entry: the tint is computed from the base color.
            return WorksheetXmlReader.ApplyTint(color, m_tint);
        }


        #region SetColor
        /// <summary>
        /// Sets RGB color without tint.
        /// </summary>
        /// <param name="rgbColor">Color to set.</param>
        /// <param name="book">Workbook that owns the color.</param>
        internal void ApplyDrawingColorToBook(System.Drawing.Color rgbColor, Core.IWorkbook book)
        {
            // Goes through SetRGB, so the 97-2003 conversion applies too.
            SetRGB(rgbColor, book, 0d);
        }

        /// <summary>
        /// Sets RGB color without tint.
        /// </summary>
        /// <param name="rgbColor">Color to set.</param>
        internal void ApplyDrawingColor(System.Drawing.Color rgbColor)
        {
            int clrValue = rgbColor.ToArgb();
            int blackValue = System.Drawing.Color.Black.ToArgb();

            // Setting the same ARGB value again does nothing, except for black, which is always
            // reassigned and raises the event. Tint is not compared, so the same color with a
            // different tint is also skipped.
            if (m_type == ColorType.RGB && m_value == clrValue && m_value != blackValue)
                return;

            m_type = ColorType.RGB;
            m_value = clrValue;
            m_tint = 0d;

            if (m_event != null)
                m_event();
        }

        /// <summary>
        /// Stores ARGB and tint. For a 97-2003 workbook that is not loading, the color is replaced
        /// with the nearest palette index, computed with the tint applied, after which the tint is
        /// cleared.
        /// </summary>
        public void SetRGB(System.Drawing.Color rgb, Core.IWorkbook book, double dTintValue)
        {
            int clrValue = rgb.ToArgb();
            int blackValue = System.Drawing.Color.Black.ToArgb();

            if (m_type == ColorType.RGB && m_value == clrValue && m_value != blackValue)
                return;

            m_type = ColorType.RGB;
            m_value = clrValue;
            m_tint = dTintValue;

            // book must be an XlsWorkbook, because the Loading check dereferences the cast.
            if (!(book as Core.Spreadsheet.XlsWorkbook).Loading &&
                book.Version == ExcelVersion.Version97to2003)
            {
                NormalizeToBook(book);
                return;
            }

            if (m_event != null)
                m_event();
        }
        #endregion

        #endregion Public methods


        #region Implicit convertators
        public static implicit operator OColor(System.Drawing.Color color)
        {
            return new OColor(color);
        }
        #endregion

        #region Operator overloading

        /// <summary>
        /// Value equality on kind, value and tint. The object casts keep the null checks from
        /// recursing into this operator.
        /// </summary>
        public static bool operator == (OColor first, OColor second)
        {
            if ((object)first == null && (object)second == null)
            {
                return true;
            }

            if ((object)first == null || (object)second == null)
            {
                return false;
            }

            if (first.m_type != second.m_type)
            {
                return false;
            }

            if (first.m_value != second.m_value)
            {
                return false;
            }

            return first.m_tint == second.m_tint;
        }

        /// <summary>
        /// Must stay the exact negation of ==, case for case.
        /// </summary>
        public static bool operator !=(OColor first, OColor second)
        {
            if ((object)first == null && (object)second == null)
            {
                return false;
            }

            if ((object)first == null || (object)second == null)
            {
                return true;
            }

            if (first.m_type != second.m_type)
            {
                return true;
            }

            if (first.m_value != second.m_value)
            {
                return true;
            }

            return first.m_tint != second.m_tint;
        }
        #endregion

        internal void CopyFrom(OColor color, bool bFireEvents)
        {
            // Uses the overloaded ==, which returns true for a null reference.
            if (color == null)
            {
                throw new ArgumentNullException("color");
            }

            // Copies all four state fields but not the subscribers.
            m_bAuto = color.m_bAuto;
            m_value = color.m_value;
            m_type = color.m_type;
            m_tint = color.m_tint;

            if (bFireEvents && m_event != null)
                m_event();
        }


        /// <summary>
        /// Known colors are left as they are. Others become the nearest palette index with tint
        /// cleared, and AfterChange fires because the kind changes.
        /// </summary>
        internal void NormalizeToBook(IWorkbook book)
        {
            if (m_type != ColorType.Known)
            {
                SetKnownColor(ResolveKnownColor(book));
                return;
            }
        }


        /// <summary>
        /// Tint is left out of the hash. Colors equal under == still hash equal, because ==
        /// requires equal value and kind.
        /// </summary>
        public override int GetHashCode()
        {
            return m_value.GetHashCode() ^ m_type.GetHashCode();
        }

        /// <summary>
        /// Sets kind and index without remapping, resetting the tint or raising the event.
        /// </summary>
        internal void SetKnownColorValue(ExcelColors value)
        {
            m_type = ColorType.Known;
            m_value = (int)value;
        }

        internal OColor Clone()
        {
            // Shallow copy: the clone starts with the same AfterChange subscribers.
            return (OColor)MemberwiseClone();
        }

        internal void NotifyChanged()
        {
            // Raises AfterChange only when a low Known index is actually remapped; otherwise it
            // does nothing.
            ApplyThemeOrRgbChange(true);
        }

        internal void ApplyThemeOrRgbChange(bool bFireEvents)
        {
            if (m_type != ColorType.Known)
                return;

            int iOldValue = m_value;

            // Example: 0 becomes 64, 5 becomes 13, and 8 or above stays as it is.
            if (m_value == 0)
                m_value += 64;
            else if (m_value < 8)
                m_value += 8;

            if (iOldValue != m_value)
                ApplyKnownColor((ExcelColors)m_value, bFireEvents);
        }

        internal void ApplyBookChange(bool bFireEvents, Core.Spreadsheet.XlsWorkbook book)
        {
            if (m_type != ColorType.Known)
                return;

            int iOldValue = m_value;

            if (m_value == 0)
                m_value += 64;
            else if (m_value < 8 && !book.IsLoaded)
                m_value += 8;

            if (iOldValue != m_value)
                ApplyKnownColor((ExcelColors)m_value, bFireEvents);
        }

        #region Overrride

        public override bool Equals(object obj)
        {
            OColor color = obj as OColor;

            if (obj == null)
                return false;

            // A non-OColor obj gives a null color, and == then returns false because only one side
            // is null.
            return color == this;
        }

        #endregion

        #region SetThemeColor
        public void SetTheme(int themeIndex, Core.IWorkbook book)
        {
           // Same as the three-argument overload with zero tint.
           SetTheme(themeIndex, book, 0d);
        }
        public void SetTheme(int themeIndex, Core.IWorkbook book, double dTintValue)
        {
            // The same theme index returns early, keeping the old tint even if dTintValue differs.
            if (m_type == ColorType.Theme && m_value == themeIndex)
                return;

            m_type = ColorType.Theme;
            m_value = themeIndex;
            m_tint = dTintValue;
            // Unlike SetRGB, there is no Loading check here.
            if (book.Version == ExcelVersion.Version97to2003)
            {
                NormalizeToBook(book);
                return;
            }

            if (m_event != null)
                m_event();
        }
        #endregion

        public void Dispose()
        {
            // Dropping the list detaches every subscriber.
            this.m_event = null;
            GC.SuppressFinalize(this);
        }
    }
}
