using System.Windows;
using System.Windows.Media;

namespace LanvoDex.General.Render.SLSystem.Text
{
    /// <summary>
    /// Represents the physical font used to render text.
    /// </summary>
    public class Typeface
    {
        private long _faceName;
        private int[] _rangeBegin;
        private string[] _nameMapping;
        private int[] _rangeEnd;
        private FontFamily _fontFamily;
        private FontStyle _fontStyle;
        private FontWeight _fontWeight;
        private FontStretch _fontStretch;
        private bool _isBoldSimulated;
        private bool _isObliqueSimulated;

        /// <summary>
        /// IsBoldSimulated and IsObliqueSimulated are not set here and stay false until assigned.
        /// </summary>
        public Typeface(FontFamily fontFamily, FontStyle style, FontWeight weight, FontStretch stretch)
        {
            // No argument is checked, so a null family is accepted here and fails only later in
            // TryGetGlyphTypeface.
            this.FontFamily = fontFamily;
            this.FontStyle = style;
            this.FontWeight = weight;
            this.FontStretch = stretch;
        }

        /// <summary>
        /// Only the first four arguments are stored. The simulation flags likewise stay false.
        /// </summary>
        public Typeface(FontFamily fontFamily, FontStyle style, FontWeight weight, FontStretch stretch, FontFamily fallbackFontFamily)
        {
            this.FontFamily = fontFamily;
            this.FontStyle = style;
            this.FontWeight = weight;
            this.FontStretch = stretch;
        }

        /// <summary>
        /// Gets or sets the family name for the typeface.
        /// </summary>
        public FontFamily FontFamily
        {
            get { return _fontFamily; }
            // The setter accepts null and keeps no other state in step, so a later family change
            // affects only later glyph typefaces.
            set { _fontFamily = value; }
        }
        /// <summary>
        /// Gets or sets the style (normal, oblique, or italic) of the
        /// current typeface.
        /// </summary>
        public FontStyle FontStyle
        {
            get { return _fontStyle; }
            set { _fontStyle = value; }
        }
        /// <summary>
        /// Gets or sets the thickness of the current glyphs,
        /// specified as a FontWeight enumeration value.
        /// </summary>
        public FontWeight FontWeight
        {
            get { return _fontWeight; }
            set { _fontWeight = value; }
        }
        /// <summary>
        /// Gets or sets the degree to which a font is condensed or expanded
        /// on the screen.
        /// </summary>
        public FontStretch FontStretch
        {
            get { return _fontStretch; }
            set { _fontStretch = value; }
        }
        /// <summary>
        /// Gets or sets a value that indicates whether the current Typeface
        /// is simulating boldness.
        /// </summary>
        public bool IsBoldSimulated
        {
            get { return _isBoldSimulated; }
            set { _isBoldSimulated = value; }
        }
        /// <summary>
        /// Gets or sets a value that indicates whether the current Typeface
        /// is simulating obliqueness.
        /// </summary>
        public bool IsObliqueSimulated
        {
            get { return _isObliqueSimulated; }
            set { _isObliqueSimulated = value; }
        }

        /// <summary>
        /// Creates a GlyphTypeface whose current font is the source of the font family.
        /// </summary>
        /// <param name="glyplTypeface">The created glyph typeface.</param>
        /// <returns>Always true.</returns>
        internal bool TryGetGlyphTypeface(out GlyphTypeface glyplTypeface)
        {
            // The out value is a new object on every call, so callers never share one
            // GlyphTypeface between typefaces. The return is always true, and a caller's false
            // branch is never taken.
            glyplTypeface = new GlyphTypeface();
            // A null FontFamily throws NullReferenceException here. Only the family's Source is
            // handed over, so style, weight, stretch and the simulation flags do not reach the
            // glyph typeface.
            glyplTypeface.CurrentFont = FontFamily.Source;
            return true;
        }
    }
}
