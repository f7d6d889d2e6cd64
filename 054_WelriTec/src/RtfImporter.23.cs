/*
 * Translates parsed RTF character properties and shape positioning data into the document model's
 * format and frame objects. ApplyCharacterFormat copies a value onto a CharacterFormat only when
 * it differs from its "not specified" sentinel, so controls absent from the RTF leave earlier
 * formatting in place. ApplyShapeInfo fills a ContextFrame from a shape and maps the shape's
 * anchoring enums through ToVerticalOrigin and ToHorizontalOrigin. ParseLocaleId resolves a locale
 * name through two parallel static tables. The nested classes hold per-run character state,
 * page/section layout values and floating-frame placement.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Converters;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfImporter : IDisposable
{
    /// <summary>
    /// Parallel to LocaleIds: the name at index i maps to the ID at the same index. ParseLocaleId
    /// bounds its loop by this array's length and then indexes LocaleIds, so both arrays must keep
    /// the same length (32 entries each).
    /// </summary>
    private static readonly string[] LocaleNames = new string[]
    {
        "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", "",
        "", "", "", "", "", "", "", ""
    };

    /// <summary>
    /// Values returned by ParseLocaleId; reordering this array without reordering LocaleNames
    /// changes which name yields which ID.
    /// </summary>
    private static readonly short[] LocaleIds = new short[]
    {
        1025, 1026, 1027, 1028, 1029, 1030, 1031, 1032,
        1033, 1034, 1035, 1036, 1037, 1038, 1039, 1040,
        1041, 1042, 1043, 1044, 1045, 1046, 1047, 1048,
        1049, 1050, 1051, 1052, 1053, 1054, 1055, 1056
    };

    /// <summary>
    /// Merges properties into format. Each group writes only when its source is set: a ThreeState
    /// other than Unknown, a color other than Color.Empty, a non-empty font name, a positive size,
    /// or a float other than float.MaxValue.
    /// </summary>
    private void ApplyCharacterFormat(CharacterFormat format, CharacterProperties properties)
    {
        // Zero or negative sizes count as unset. The CharacterProperties constructor sets 12, so a
        // freshly created instance always writes a size of 12.
        if (properties.FontSize > 0f)
        {
            format.FontSize = properties.FontSize;
            // The bidi size mirrors the main size only when the run is explicitly bidirectional.
            if (properties.BidiState == ThreeState.True)
            {
                format.FontSizeBidi = properties.FontSize;
            }
        }

        if (properties.TextColor != Color.Empty)
        {
            format.TextColor = properties.TextColor;
        }

        // One highlight value feeds both the highlight and the text background color.
        if (properties.Highlight != Color.Empty)
        {
            format.HighlightColor = properties.Highlight;
            format.TextBackgroundColor = properties.Highlight;
        }

        if (!string.IsNullOrEmpty(properties.FontName))
        {
            if (properties.FontName.Contains("") && properties.FontName.Contains(""))
            {
                // The name is cut at '(' by turning it into '|' and splitting, with empty pieces
                // dropped. The first piece becomes the font name and the second is treated as a
                // locale name; with fewer than two pieces the original name is kept whole.
                string text = properties.FontName.Replace('(', '|').Replace("", string.Empty);
                string[] parts = text.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length > 1)
                {
                    format.FontName = parts[0].Trim();
                    // The parsed locale goes to the bidi slot for bidirectional runs and to the
                    // ASCII slot otherwise.
                    if (properties.BidiState == ThreeState.True)
                    {
                        format.LocaleIdBi = ParseLocaleId(parts[1].Trim());
                    }
                    else
                    {
                        format.LocaleIdASCII = ParseLocaleId(parts[1].Trim());
                    }
                }
                else
                {
                    format.FontName = properties.FontName;
                }
            }
            else
            {
                format.FontName = properties.FontName;
            }

            if (properties.FontName == "" || properties.FontName == "")
            {
                format.Italic = true;
            }
        }

        if (properties.BoldState != ThreeState.Unknown)
        {
            format.Bold = properties.BoldState == ThreeState.True;
        }

        // This runs after the font-name check above, so an explicit italic state overrides the
        // italic set there.
        if (properties.ItalicState != ThreeState.Unknown)
        {
            format.Italic = properties.ItalicState == ThreeState.True;
        }

        if (properties.NoUnderlineState == ThreeState.True)
        {
            if (properties.Underline != UnderlineStyle.None)
            {
                format.UnderlineStyle = properties.Underline;
            }
            else
            {
                format.UnderlineStyle = UnderlineStyle.Single;
            }
        }
        else
        {
            format.UnderlineStyle = UnderlineStyle.None;
        }

        if (properties.StrikeoutState != ThreeState.Unknown)
        {
            format.IsStrikeout = properties.StrikeoutState == ThreeState.True;
        }

        if (properties.BidiState != ThreeState.Unknown)
        {
            format.Bidi = properties.BidiState == ThreeState.True;
        }

        if (properties.Shadow != format.IsShadow)
        {
            format.IsShadow = properties.Shadow;
        }

        if (properties.Hidden != format.Hidden)
        {
            format.Hidden = true;
        }

        if (properties.SubSuperScript != SubSuperScript.None)
        {
            format.SubSuperScript = properties.SubSuperScript;
        }

        // float.MaxValue is the sentinel for "not given" here, so a spacing or position of 0 is
        // still applied.
        if (properties.CharacterSpacing != float.MaxValue)
        {
            format.CharacterSpacing = properties.CharacterSpacing;
        }

        if (properties.Position != float.MaxValue)
        {
            format.Position = properties.Position;
        }
    }

    /// <summary>
    /// Copies a shape's position, size, anchoring, alignment and wrapping into frame. HeightRatio
    /// and Width2 are always reset to 100.
    /// </summary>
    private void ApplyShapeInfo(ShapeObject2 shape, ContextFrame frame)
    {
        frame.LeftOffset = (float)shape.GetLeft();
        frame.WidthRatio = (float)shape.GetTop();
        frame.HeightRatio = 100f;
        frame.Width2 = 100f;
        frame.VerticalAnchor = ToVerticalOrigin(shape.GetRelativeVerticalPosition());
        frame.HorizontalAnchor = ToHorizontalOrigin(shape.GetRelativeHorizontalPosition());
        // These direct casts rely on the shape's alignment values sharing numeric values with
        // ShapeHorizontalAlignment and ShapeVerticalAlignment.
        frame.HorizontalAlignment = (ShapeHorizontalAlignment)shape.GetHorizontalAlignment();
        frame.VerticalAlignment = (ShapeVerticalAlignment)shape.GetVerticalAlignment();
        // With a UnitConverter present, height and width are divided by 20, and width also gains
        // UnitConverter.GetWidth(). For example, a width of 2880 with a converter width of 5 gives
        // 144 + 5 = 149. Without a converter the raw values pass through unchanged.
        frame.Height = UnitConverter != null ? (float)(shape.GetHeight() / 20d) : (float)shape.GetHeight();
        frame.Width = UnitConverter != null ? (float)(shape.GetWidth() / 20d + UnitConverter.GetWidth()) : (float)shape.GetWidth();
        frame.WrappingStyle = shape.GetWrappingStyle();
        frame.WrappingType = shape.GetWrappingType();
        frame.LayoutFlags = shape.GetLayoutFlags();
    }

    /// <summary>
    /// Maps each shape vertical position one-to-one onto VerticalOrigin. Any unlisted value falls
    /// back to Margin instead of throwing.
    /// </summary>
    private VerticalOrigin ToVerticalOrigin(WelriTec.Fields.Shape.RelativeVerticalPosition position)
    {
        switch (position)
        {
            case WelriTec.Fields.Shape.RelativeVerticalPosition.Margin:
                return VerticalOrigin.Margin;
            case WelriTec.Fields.Shape.RelativeVerticalPosition.Page:
                return VerticalOrigin.Page;
            case WelriTec.Fields.Shape.RelativeVerticalPosition.Paragraph:
                return VerticalOrigin.Paragraph;
            case WelriTec.Fields.Shape.RelativeVerticalPosition.Line:
                return VerticalOrigin.Line;
            case WelriTec.Fields.Shape.RelativeVerticalPosition.TopMargin:
                return VerticalOrigin.TopMarginArea;
            case WelriTec.Fields.Shape.RelativeVerticalPosition.BottomMargin:
                return VerticalOrigin.BottomMarginArea;
            case WelriTec.Fields.Shape.RelativeVerticalPosition.InsideMargin:
                return VerticalOrigin.InnerMarginArea;
            case WelriTec.Fields.Shape.RelativeVerticalPosition.OutsideMargin:
                return VerticalOrigin.OuterMarginArea;
            default:
                return VerticalOrigin.Margin;
        }
    }

    /// <summary>
    /// Same pattern for horizontal positions; unlisted values also become Margin.
    /// </summary>
    private HorizontalOrigin ToHorizontalOrigin(WelriTec.Fields.Shape.RelativeHorizontalPosition position)
    {
        switch (position)
        {
            case WelriTec.Fields.Shape.RelativeHorizontalPosition.Margin:
                return HorizontalOrigin.Margin;
            case WelriTec.Fields.Shape.RelativeHorizontalPosition.Page:
                return HorizontalOrigin.Page;
            case WelriTec.Fields.Shape.RelativeHorizontalPosition.Column:
                return HorizontalOrigin.Column;
            case WelriTec.Fields.Shape.RelativeHorizontalPosition.Character:
                return HorizontalOrigin.Character;
            case WelriTec.Fields.Shape.RelativeHorizontalPosition.LeftMargin:
                return HorizontalOrigin.LeftMarginArea;
            case WelriTec.Fields.Shape.RelativeHorizontalPosition.RightMargin:
                return HorizontalOrigin.RightMarginArea;
            case WelriTec.Fields.Shape.RelativeHorizontalPosition.InsideMargin:
                return HorizontalOrigin.InnerMarginArea;
            case WelriTec.Fields.Shape.RelativeHorizontalPosition.OutsideMargin:
                return HorizontalOrigin.OuterMarginArea;
            default:
                return HorizontalOrigin.Margin;
        }
    }

    /// <summary>
    /// Linear search using ordinal, case-sensitive string equality. A null name or a name with no
    /// match yields the fallback ID 1033.
    /// </summary>
    private short ParseLocaleId(string localeName)
    {
        if (localeName != null)
        {
            for (int i = 0; i < LocaleNames.Length; i++)
            {
                if (LocaleNames[i] == localeName)
                {
                    return LocaleIds[i];
                }
            }
        }
        return 1033;
    }

    /// <summary>
    /// Starts from the constructor defaults (size 12, all tri-states Unknown). The font name comes
    /// from CurrentState when one exists; otherwise it stays empty, so ApplyCharacterFormat leaves
    /// the font untouched.
    /// </summary>
    private CharacterProperties CreateProperties()
    {
        CharacterProperties properties = new CharacterProperties();
        if (CurrentState != null)
        {
            properties.FontName = CurrentState.GetName();
        }
        return properties;
    }

    /// <summary>
    /// Writes straight into CurrentFormat, which must already be assigned; nothing else on the
    /// format changes.
    /// </summary>
    private void CopyText(RtfFont font)
    {
        CurrentFormat.FontName = font.GetName();
    }

    /// <summary>
    /// Only the text color of CurrentFormat changes; the entry's other data is ignored.
    /// </summary>
    private void CopyTextColor(BorderEntry entry)
    {
        CurrentFormat.TextColor = entry.GetColor();
    }

    /// <summary>
    /// Character state accumulated while parsing a run. The initial values are sentinels that
    /// ApplyCharacterFormat checks to tell "specified" from "absent". LocaleId starts at the same
    /// fallback ParseLocaleId uses.
    /// </summary>
    internal class CharacterProperties
    {
        internal bool HasPendingFlagA;
        internal bool HasPendingFlagB;
        public bool IsComplexScript;
        public HorizontalAlignment Alignment;
        public BuiltinStyle Style;
        public float LeftIndent;
        public float RightIndent;
        public float FirstLineIndent;
        public float SpacingAfter;
        public UnderlineStyle Underline;
        public bool Shadow;
        public bool Hidden;
        public SubSuperScript SubSuperScript;
        public CharacterEncodingType Encoding;
        public ThreeState BoldState = ThreeState.Unknown;
        public ThreeState ItalicState = ThreeState.Unknown;
        public ThreeState NoUnderlineState = ThreeState.Unknown;
        public ThreeState StrikeoutState = ThreeState.Unknown;
        public Color TextColor = Color.Empty;
        public Color Highlight = Color.Empty;
        public string FontName = string.Empty;
        /// <summary>
        /// Field initializers run before the constructor body, so this -1 is immediately replaced
        /// by 12.
        /// </summary>
        public float FontSize = -1f;
        public float SpacingValue = -1f;
        public float ScaleValue = -1f;
        public ThreeState BidiState = ThreeState.Unknown;
        public int LocaleId = 1033;
        public float CharacterSpacing = float.MaxValue;
        public float Position = float.MaxValue;

        internal CharacterProperties()
        {
            FontSize = 12f;
        }

        /// <summary>
        /// MemberwiseClone makes a shallow copy: value fields are duplicated, while any
        /// reference-typed field would be shared with the original.
        /// </summary>
        public CharacterProperties Clone2()
        {
            return (CharacterProperties)MemberwiseClone();
        }
    }

    /// <summary>
    /// Page and section layout values. Margins are nullable so that "not specified" stays distinct
    /// from an explicit zero margin. Header and footer distances and gutter width start at 36.
    /// </summary>
    internal class ColumnFormatState
    {
        private float? topMarginValue;
        private float? bottomMarginValue;
        private float? leftMarginValue;
        private float? rightMarginValue;
        public bool IsFirstPage;
        public bool IsCoverPage;
        public bool IsTitlePage;
        public PageAlignment Alignment;
        public SizeF PageSize;
        internal PageOrientation Orientation;
        public bool IsLandscape;
        public float HeaderDistance = 36f;
        public float FooterDistance = 36f;
        public float GutterWidth = 36f;

        public float? TopMargin
        {
            get { return topMarginValue; }
            set { topMarginValue = value; }
        }

        public float? BottomMargin
        {
            get { return bottomMarginValue; }
            set { bottomMarginValue = value; }
        }

        public float? LeftMargin
        {
            get { return leftMarginValue; }
            set { leftMarginValue = value; }
        }

        public float? RightMargin
        {
            get { return rightMarginValue; }
            set { rightMarginValue = value; }
        }
    }

    internal partial class ContextFrame
    {
        /// <summary>
        /// Backing fields for the ratio and offset properties. topOffsetValue has no property here.
        /// </summary>
        private float widthRatioValue;
        private float leftOffsetValue;
        private float heightRatioValue;
        private float topOffsetValue;
        public ShapeHorizontalAlignment HorizontalAlignment;
        public float Width;
        public float Height;
        public bool IsLocked;
        public TextWrappingStyle WrappingStyle;
        public TextWrappingType WrappingType;
        public ShapeVerticalAlignment VerticalAlignment;
        public VerticalOrigin VerticalAnchor;
        public HorizontalOrigin HorizontalAnchor;
        internal int ZOrder;
        internal int ShapeId;
        internal int Index;
        internal bool IsVisible;
        internal bool IsBehindText;
        internal bool IsAnchorLocked;
        internal long LayoutFlags;

        /// <summary>
        /// Plain pass-through accessors with no validation; any float, including negatives, is
        /// stored as given.
        /// </summary>
        public float WidthRatio
        {
            get { return widthRatioValue; }
            set { widthRatioValue = value; }
        }

        public float HeightRatio
        {
            get { return heightRatioValue; }
            set { heightRatioValue = value; }
        }

        public float LeftOffset
        {
            get { return leftOffsetValue; }
            set { leftOffsetValue = value; }
        }
    }
}
