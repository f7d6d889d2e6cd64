/*
 * Holds the per-frame state that the RTF reader keeps while it parses: character formatting in
 * CharacterFormatSource, section and page settings in ColumnState, and picture or shape placement
 * in ImageLayout. Tri-state flags use ThreeState, so a property that was never set can be told
 * apart from one that was turned off. The two helper methods write parsed font and color values
 * into the current frame.
 */
using System;
using WelriTec;
using WelriTec.Documents;

internal partial class RtfReader : IDisposable
{
    #region CharacterFormatSource
    /// <summary>
    /// Character and paragraph formatting for one frame. Clone gives a nested frame its own value
    /// fields while it leaves its parent's values unchanged.
    /// </summary>
    internal class CharacterFormatSource
    {
        internal CharacterFormatSource()
        {
            // This runs after the field initializers, so a new instance has FontSize 12, not the
            // -1 given where the field is declared.
            FontSize = 12.0f;
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy. The three ColorConverter fields and the strings
        /// are shared by reference between the clone and the original. Only the value-type fields
        /// are copied separately.
        /// </summary>
        public CharacterFormatSource Clone()
        {
            return (CharacterFormatSource)MemberwiseClone();
        }

        internal bool HasCapitalization = false;
        internal bool HasItalic;
        public bool HasBold;
        /// <summary>
        /// The ThreeState fields start at Unknown on purpose. Without an initializer they would
        /// default to 0, which is False, and an unset property could not be told apart from one
        /// that was turned off.
        /// </summary>
        public ThreeState BoldState = ThreeState.Unknown;
        public ThreeState ItalicState = ThreeState.Unknown;
        public ThreeState UnderlineState = ThreeState.Unknown;
        public ThreeState ColorState = ThreeState.Unknown;
        public ThreeState StrikeState = ThreeState.Unknown;
        public bool HasColor;
        public bool HasStrike;
        public ThreeState HiddenState = ThreeState.Unknown;
        public bool HasHidden;
        public ColorConverter ColorValue = new ColorConverter();
        public ColorConverter BorderValue = new ColorConverter();
        public ColorConverter ShadingValue = new ColorConverter();
        public HorizontalAlignment Alignment;
        public string FontName = string.Empty;
        public BuiltinStyle StyleId;
        public float FontSize = -1.0f;
        public float LineSpacing = -1.0f;
        public float SpaceBefore;
        public float SpaceAfter;
        public float LeftIndent;
        public float RightIndent;
        public float Kerning = -1.0f;
        public UnderlineStyle Underline;
        public ThreeState SmallCapsState = ThreeState.Unknown;
        public bool HasSmallCaps;
        public bool HasDoubleStrike;
        public SubSuperScript Script;

        public WelriTec.Converters.CharacterEncodingType Encoding;
        /// <summary>
        /// 1033 is the Windows locale ID for English (United States).
        /// </summary>
        public int LocaleId = 1033;

        /// <summary>
        /// Both width limits start at the largest float value, not at 0.
        /// </summary>
        public float MinWidth = Single.MaxValue; //Float.MaxValue==3.4028235E+38

        public float MaxWidth = Single.MaxValue;

        public short Scale = 100;

        public int Position = Int32.MinValue;

        public int Offset = Int32.MinValue;
    }
    #endregion

    #region ColumnState

    /// <summary>
    /// Section layout values. Each margin is a nullable float that stays null until its setter is
    /// called, so callers can tell whether a margin was given at all. Header, footer and gutter
    /// distances start at 36.
    /// </summary>
    internal class ColumnState
    {
        public float HeaderDistance = Convert.ToSingle(36.0);
        public float FooterDistance = Convert.ToSingle(36.0);
        private float? marginTop = null;

        public float? GetMarginTop()
        {
            return marginTop;
        }

        public void SetMarginTop(float? value)
        {
            marginTop = value;
        }

        private float? marginBottom = null;

        public float? GetMarginBottom()
        {
            return marginBottom;
        }

        public void SetMarginBottom(float? value)
        {
            marginBottom = value;
        }

        public float GutterWidth = Convert.ToSingle(36.0);
        private float? marginLeft = null;
        private float? marginRight = null;

        public float? GetMarginLeft()
        {
            return marginLeft;
        }

        public void SetMarginLeft(float? value)
        {
            marginLeft = value;
        }

        public float? GetMarginRight()
        {
            return marginRight;
        }

        public void SetMarginRight(float? value)
        {
            marginRight = value;
        }

        public bool IsSectionStart;
        public bool IsTitlePage;
        public bool IsBidi;
        public PageAlignment VerticalAlignment;
        public System.Drawing.SizeF PageSize;
        internal PageOrientation Orientation;

        public bool HasDifferentFirstPage = false;
    }

    #endregion

    #region ImageLayout

    /// <summary>
    /// Placement, wrapping, cropping and identity data for one picture or shape. The constructor
    /// makes new images inline by default, and Revision and Step start at 1 rather than 0.
    /// </summary>
    internal class ImageLayout
    {
        public ImageLayout()
        {
            WrappingStyle = TextWrappingStyle.Inline;
        }

        private float left;

        public float GetLeft()
        {
            return left;
        }

        public void SetLeft(float value)
        {
            left = value;
        }

        private float width;

        public float GetWidth()
        {
            return width;
        }

        public void SetWidth(float value)
        {
            width = value;
        }

        private float top;

        public float GetTop()
        {
            return top;
        }

        public void SetTop(float value)
        {
            top = value;
        }

        private float height;

        public float GetHeight()
        {
            return height;
        }

        public void SetHeight(float value)
        {
            height = value;
        }

        public ShapeHorizontalAlignment HorizontalAlignment;
        public float DistanceLeft;
        public float DistanceTop;
        public bool AllowOverlap;
        public TextWrappingStyle WrappingStyle;
        public TextWrappingType WrappingType;
        public ShapeVerticalAlignment ShapeVerticalAlignment;
        public VerticalOrigin RelativeVertical;
        public HorizontalOrigin RelativeHorizontal;
        internal int ShapeId;
        internal int GroupId;
        internal int Revision = 1;
        internal int Step = 1;
        internal int Depth;
        internal bool IsHidden;
        internal bool IsLocked;
        internal bool IsBehindText;
        internal long DataLength;
        internal float CropLeft;
        internal float CropTop;
        internal float CropRight;
        internal float CropBottom;
    }

    #endregion

    /// <summary>
    /// The explicit values set False to 0 and True to 1, and add a third value, Unknown, for a
    /// state that has not been set.
    /// </summary>
    internal enum ThreeState
    {
        False = 0,
        True = 1,
        Unknown = 2
    }

    #region helper methods

    /// <summary>
    /// Stores the name that the RtfFontInfo returns into the current frame. It does not change any
    /// other font field.
    /// </summary>
    private void ApplyFontName(RtfFontInfo fontInfo)
    {
        CurrentFrame.FontName = fontInfo.ᜃ();
    }

    /// <summary>
    /// Stores the caller's ColorConverter reference in the frame without copying it, and sets
    /// HasColor so later code knows a color was given.
    /// </summary>
    private void ApplyColor(ColorConverter color)
    {
        CurrentFrame.ColorValue = color;
        CurrentFrame.HasColor = true;
    }

    #endregion
}
