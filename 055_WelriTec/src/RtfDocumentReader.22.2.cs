/*
 * Copies parsed RTF character and shape settings onto document-model objects, and defines the
 * holder types the reader fills while parsing. ApplyCharacterFormat moves each set field of a
 * CharacterStyle2 onto a CharacterFormat; Unknown tri-states, Color.Empty, non-positive sizes and
 * float.MaxValue mark a field as not set, and such fields leave the target as it was.
 * ApplyShapeSettings copies a shape's position, anchoring, alignment and wrapping into an
 * ExportOptions, converting its relative-position enums through ToVerticalOrigin and
 * ToHorizontalOrigin. GetLocaleId turns a locale name found inside a font name into a numeric id
 * through a dictionary built once and shared.
 */
#pragma warning disable 1591

using System;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Converters;

internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// Merges a parsed style into an existing format, so fields the style leaves unset keep
    /// whatever the format already held. Callers can layer several styles in turn, and the last set
    /// value wins.
    /// </summary>
    private void ApplyCharacterFormat(CharacterFormat format, CharacterStyle2 style)
    {
        // Used only when the font name carries an embedded locale in parentheses.
        string[] parts;
        // A fresh CharacterStyle2 has FontSize 12 from its constructor, so it applies 12 unless
        // the parser stored a value of zero or less. The bidi size is mirrored only when the style
        // is explicitly bidi.
        if (style.FontSize > 0f)
        {
            format.FontSize = style.FontSize;
            if (style.IsBidi == ThreeState.True)
            {
                format.FontSizeBidi = style.FontSize;
            }
        }
        if (style.TextColor != Color.Empty)
        {
            format.TextColor = style.TextColor;
        }
        // The highlight also becomes the text background, so both target properties end up with
        // the same colour.
        if (style.HighlightColor != Color.Empty)
        {
            format.HighlightColor = style.HighlightColor;
            format.TextBackgroundColor = style.HighlightColor;
        }
        if (!string.IsNullOrEmpty(style.FontName))
        {
            // Both markers must appear before the name is split; otherwise the whole name is used
            // as it stands.
            if (style.FontName.Contains(BookmarkStart.b("\\\u0016\u0019\f\bT\u001f\u0014\u0011\u0014 P\u001d\u0015\f\u0018_ \u0001\f\n\b", 4))
                && style.FontName.Contains(BookmarkStart.b("", 4)))
            {
                // Turns '(' into '|', strips the marker text and splits on '|' without empty
                // pieces. For example, "Face(loc" becomes "Face|loc", giving parts "Face" and
                // "loc". Any '|' already in the name also splits it.
                parts = style.FontName.Replace('(', '|').Replace(BookmarkStart.b("\u0001\f\n\b", 4), string.Empty).Split(new char[]
                {
                    '|'
                }, StringSplitOptions.RemoveEmptyEntries);
                // With a single piece no locale is present, so the untouched original name is kept
                // rather than the trimmed piece.
                if (parts.Length > 1)
                {
                    format.FontName = parts[0].Trim();
                    // The locale id goes to the bidi slot or the ASCII slot, depending on the
                    // style's own bidi flag.
                    if (style.IsBidi == ThreeState.True)
                    {
                        format.LocaleIdBi = this.GetLocaleId(parts[1].Trim());
                    }
                    else
                    {
                        format.LocaleIdASCII = this.GetLocaleId(parts[1].Trim());
                    }
                }
                else
                {
                    format.FontName = style.FontName;
                }
            }
            else
            {
                format.FontName = style.FontName;
            }
            if (style.FontName == BookmarkStart.b("", 4) || style.FontName == BookmarkStart.b("", 4))
            {
                format.Italic = true;
            }
        }
        // Tri-state rule: Unknown leaves the target alone, and True or False is written
        // explicitly. Italic, strikeout and bidi below follow the same rule.
        if (style.IsBold != ThreeState.Unknown)
        {
            if (style.IsBold == ThreeState.True)
            {
                format.Bold = true;
            }
            else
            {
                format.Bold = false;
            }
        }
        if (style.IsItalic != ThreeState.Unknown)
        {
            if (style.IsItalic == ThreeState.True)
            {
                format.Italic = true;
            }
            else
            {
                format.Italic = false;
            }
        }
        // Unlike the other tri-states, any value but True clears the underline, Unknown included.
        // An underlined style with no style kind falls back to Single.
        if (style.IsUnderlined == ThreeState.True)
        {
            if (style.UnderlineStyle != UnderlineStyle.None)
            {
                format.UnderlineStyle = style.UnderlineStyle;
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
        if (style.IsStrikeout != ThreeState.Unknown)
        {
            if (style.IsStrikeout == ThreeState.True)
            {
                format.IsStrikeout = true;
            }
            else
            {
                format.IsStrikeout = false;
            }
        }
        if (style.IsBidi != ThreeState.Unknown)
        {
            if (style.IsBidi == ThreeState.True)
            {
                format.Bidi = true;
            }
            else
            {
                format.Bidi = false;
            }
        }
        // Writing only on a difference gives the same end value as a plain assignment.
        if (style.IsShadow != format.IsShadow)
        {
            format.IsShadow = style.IsShadow;
        }
        if (style.IsHidden != format.Hidden)
        {
            format.Hidden = true;
        }
        // None leaves any existing sub/superscript on the format unchanged.
        if (style.ScriptPosition != SubSuperScript.None)
        {
            format.SubSuperScript = style.ScriptPosition;
        }
        // float.MaxValue is the "not given" default of both CharacterSpacing and Position, so only
        // parsed values are copied.
        if (style.CharacterSpacing != 3.40282347E+38f)
        {
            format.CharacterSpacing = style.CharacterSpacing;
        }
        if (style.Position != 3.40282347E+38f)
        {
            format.Position = style.Position;
        }
    }

    /// <summary>
    /// Fills placement options from a shape. Top and left come from the shape, but width and height
    /// are always reset to 100 here.
    /// </summary>
    private void ApplyShapeSettings(ShapeCore shape, ExportOptions options)
    {
        options.SetTop((float)shape.ខ());
        options.SetLeft((float)shape.យ());
        options.SetWidth(100f);
        options.SetHeight(100f);
        options.VerticalRelativeTo = this.ToVerticalOrigin(shape.ឍ());
        options.HorizontalRelativeTo = this.ToHorizontalOrigin(shape.ផ());
        // These enum casts go by underlying number, so both alignment enum pairs must keep
        // matching numbering.
        options.HorizontalAlignment = (ShapeHorizontalAlignment)shape.ᝌ();
        options.VerticalAlignment = (ShapeVerticalAlignment)shape.duj();
        // When gii is set, both distances are divided by 20, and the top also gains gii.dua(). For
        // example, ᝧ() = 360 gives DistanceLeft 18. When gii is null, the raw values are used.
        if (this.gii != null)
        {
            options.DistanceLeft = (float)((double)shape.ᝧ() / 20.0);
            options.DistanceTop = (float)((double)shape.dua() / 20.0 + (double)this.gii.dua());
        }
        else
        {
            options.DistanceLeft = (float)shape.ᝧ();
            options.DistanceTop = (float)shape.dua();
        }
        options.WrappingStyle = shape.ឩ();
        options.WrappingType = shape.ញ();
        options.Flags = shape.dum();
    }

    /// <summary>
    /// Starts a style with the CharacterStyle2 defaults. It takes only the font name of
    /// previousTextBuffer when one exists; otherwise FontName stays empty, and ApplyCharacterFormat
    /// skips it.
    /// </summary>
    private CharacterStyle2 CreateFormatFromSource()
    {
        CharacterStyle2 style = new CharacterStyle2();
        if (this.previousTextBuffer != null)
        {
            style.FontName = this.previousTextBuffer.ᜃ();
        }
        return style;
    }

    /// <summary>
    /// Overwrites only the font name of currentFormat, which must already exist.
    /// </summary>
    private void ApplyTextSource(TextBuffer source)
    {
        this.currentFormat.FontName = source.ᜃ();
    }

    /// <summary>
    /// Overwrites only the text colour of currentFormat, which must already exist.
    /// </summary>
    private void ApplyColorSource(BorderColor source)
    {
        this.currentFormat.TextColor = source.ᜃ();
    }

    /// <summary>
    /// Maps anchors one to one. Any value not listed, including future enum members, falls back to
    /// Margin.
    /// </summary>
    private VerticalOrigin ToVerticalOrigin(RelativeVerticalPosition position)
    {
        switch (position)
        {
            case RelativeVerticalPosition.Margin:
                return VerticalOrigin.Margin;
            case RelativeVerticalPosition.Page:
                return VerticalOrigin.Page;
            case RelativeVerticalPosition.Paragraph:
                return VerticalOrigin.Paragraph;
            case RelativeVerticalPosition.Line:
                return VerticalOrigin.Line;
            case RelativeVerticalPosition.TopMargin:
                return VerticalOrigin.TopMarginArea;
            case RelativeVerticalPosition.BottomMargin:
                return VerticalOrigin.BottomMarginArea;
            case RelativeVerticalPosition.InsideMargin:
                return VerticalOrigin.InnerMarginArea;
            case RelativeVerticalPosition.OutsideMargin:
                return VerticalOrigin.OuterMarginArea;
        }
        return VerticalOrigin.Margin;
    }

    /// <summary>
    /// Same pattern as ToVerticalOrigin: each listed anchor maps directly, and anything else
    /// becomes Margin.
    /// </summary>
    private HorizontalOrigin ToHorizontalOrigin(RelativeHorizontalPosition position)
    {
        switch (position)
        {
            case RelativeHorizontalPosition.Margin:
                return HorizontalOrigin.Margin;
            case RelativeHorizontalPosition.Page:
                return HorizontalOrigin.Page;
            case RelativeHorizontalPosition.Column:
                return HorizontalOrigin.Column;
            case RelativeHorizontalPosition.Character:
                return HorizontalOrigin.Character;
            case RelativeHorizontalPosition.LeftMargin:
                return HorizontalOrigin.LeftMarginArea;
            case RelativeHorizontalPosition.RightMargin:
                return HorizontalOrigin.RightMarginArea;
            case RelativeHorizontalPosition.InsideMargin:
                return HorizontalOrigin.InnerMarginArea;
            case RelativeHorizontalPosition.OutsideMargin:
                return HorizontalOrigin.OuterMarginArea;
        }
        return HorizontalOrigin.Margin;
    }

    /// <summary>
    /// Returns 1033 for null input and for any name the table lacks. Lookup uses the dictionary's
    /// default comparer, so it is case-sensitive and exact.
    /// </summary>
    private short GetLocaleId(string name)
    {
        string key = name;
        if (key == null)
        {
            return 1033;
        }
        // The table is built on the first call and kept in the static StyleTables.jfw, so later
        // calls and other readers reuse it.
        if (StyleTables.jfw == null)
        {
            // Capacity 32 matches the 32 entries added, so the dictionary never has to grow.
            System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(32);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䜹嬺䤽", 4), 0);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䝹䔻圽寿", 4), 1);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䟹夻圽寿", 4), 2);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䞹䌻圽寿", 4), 3);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䑹儻廽寿", 4), 4);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䐹䘻嘽孿", 4), 5);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䓹唻倽宿䍁", 4), 6);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䒹娻儽寿", 4), 7);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䕹早唽宿", 4), 8);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䔹座䌽寿䩁", 4), 9);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䗹施圽寿", 4), 10);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䖹崻儽寿䡁", 4), 11);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䙹周䬽宿䡁", 4), 12);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䘹制唽楿䙁", 4), 13);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䛹倻圽寿", 4), 14);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䚹夻圽寿", 4), 15);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䝹娻圽寿", 4), 16);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䜹崻儽寿", 4), 17);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䟹儽宿䘁", 4), 18);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䞹㐺儽寿", 4), 19);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䑹倻圽寿", 4), 20);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䐹䜹崻儽寿", 4), 21);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䓹儽宿䘁", 4), 22);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䒹儽寿", 4), 23);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䕹唻倽宿䭁", 4), 24);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䔹嘻倽䰿䑁", 4), 25);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䗹儽宿䙁", 4), 26);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䖹倻圽寿", 4), 27);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䙹儽寿", 4), 28);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䘹傻嘽寿", 4), 29);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䛹倻圽寿", 4), 30);
            dictionary.Add(BookmarkStart.b("ⲣ望㘶䚹㐺唽宿䐁", 4), 31);
            StyleTables.jfw = dictionary;
        }
        int index;
        if (StyleTables.jfw.TryGetValue(key, out index))
        {
            // Each index n maps to 1025 + n. For example, index 8 returns 1033 and index 31
            // returns 1056. Adding a table entry needs a matching case here, or that entry falls
            // through to 1033.
            switch (index)
            {
                case 0:
                    return 1025;
                case 1:
                    return 1026;
                case 2:
                    return 1027;
                case 3:
                    return 1028;
                case 4:
                    return 1029;
                case 5:
                    return 1030;
                case 6:
                    return 1031;
                case 7:
                    return 1032;
                case 8:
                    return 1033;
                case 9:
                    return 1034;
                case 10:
                    return 1035;
                case 11:
                    return 1036;
                case 12:
                    return 1037;
                case 13:
                    return 1038;
                case 14:
                    return 1039;
                case 15:
                    return 1040;
                case 16:
                    return 1041;
                case 17:
                    return 1042;
                case 18:
                    return 1043;
                case 19:
                    return 1044;
                case 20:
                    return 1045;
                case 21:
                    return 1046;
                case 22:
                    return 1047;
                case 23:
                    return 1048;
                case 24:
                    return 1049;
                case 25:
                    return 1050;
                case 26:
                    return 1051;
                case 27:
                    return 1052;
                case 28:
                    return 1053;
                case 29:
                    return 1054;
                case 30:
                    return 1055;
                case 31:
                    return 1056;
            }
        }
        return 1033;
    }

    /// <summary>
    /// Character settings gathered while parsing; each default below marks a field as not given, so
    /// ApplyCharacterFormat skips it.
    /// </summary>
    internal class CharacterStyle2
    {
        internal bool IsEmboss;

        internal bool IsDoubleStrike;

        public bool IsSmallCaps;

        public HorizontalAlignment Alignment;

        public BuiltinStyle CharacterStyle;

        public float LineSpacing;

        public float LineHeight;

        public float Indent;

        public float Offset;

        public UnderlineStyle UnderlineStyle;

        public bool IsShadow;

        public bool IsHidden;

        public SubSuperScript ScriptPosition;

        public CharacterEncodingType Encoding;

        /// <summary>
        /// Unknown means the source said nothing, so the target keeps its value.
        /// </summary>
        public ThreeState IsBold = ThreeState.Unknown;

        public ThreeState IsItalic = ThreeState.Unknown;

        public ThreeState IsUnderlined = ThreeState.Unknown;

        public ThreeState IsStrikeout = ThreeState.Unknown;

        public Color TextColor = Color.Empty;

        public Color HighlightColor = Color.Empty;

        public string FontName = string.Empty;

        /// <summary>
        /// Field initializers run before the constructor body, so every new instance actually
        /// starts at 12, not -1.
        /// </summary>
        public float FontSize = -1f;

        public float FontSizeComplex = -1f;

        public float Scale = -1f;

        public ThreeState IsBidi = ThreeState.Unknown;

        /// <summary>
        /// Matches the value GetLocaleId falls back to.
        /// </summary>
        public int LocaleId = 1033;

        /// <summary>
        /// float.MaxValue means no spacing or position was parsed; ApplyCharacterFormat checks for
        /// exactly this value.
        /// </summary>
        public float CharacterSpacing = 3.40282347E+38f;

        public float Position = 3.40282347E+38f;

        internal CharacterStyle2()
        {
            this.FontSize = 12f;
        }

        /// <summary>
        /// MemberwiseClone copies field by field, so value fields and strings in the copy are
        /// independent of the source.
        /// </summary>
        public CharacterStyle2 Clone2()
        {
            return (CharacterStyle2)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Page and section geometry. Margins are nullable, and null means the source gave no value, as
    /// distinct from a zero margin.
    /// </summary>
    internal class ColumnLayout
    {
        private float? marginTop;

        private float? marginBottom;

        private float? marginLeft;

        private float? marginRight;

        public bool IsTitlePage;

        public bool IsMirrored;

        public bool IsFacingPages;

        public PageAlignment Alignment;

        public SizeF PageSize;

        internal PageOrientation Orientation;

        public bool DifferentFirstPage;

        public float? GetMarginTop()
        {
            return this.marginTop;
        }

        public void SetMarginTop(float? value)
        {
            this.marginTop = value;
        }

        public float? GetMarginBottom()
        {
            return this.marginBottom;
        }

        public void SetMarginBottom(float? value)
        {
            this.marginBottom = value;
        }

        public float? GetMarginLeft()
        {
            return this.marginLeft;
        }

        public void SetMarginLeft(float? value)
        {
            this.marginLeft = value;
        }

        public float? GetMarginRight()
        {
            return this.marginRight;
        }

        public void SetMarginRight(float? value)
        {
            this.marginRight = value;
        }

        /// <summary>
        /// Header distance, footer distance and gutter width all start at 36 until the parser
        /// overrides them.
        /// </summary>
        public float HeaderDistance = Convert.ToSingle(36);

        public float FooterDistance = Convert.ToSingle(36);

        public float GutterWidth = Convert.ToSingle(36);
    }

    /// <summary>
    /// Placement and wrapping settings for a shape, filled by ApplyShapeSettings. Scale starts at
    /// 1, and the other numeric fields start at zero.
    /// </summary>
    internal class ExportOptions
    {
        internal int ZOrder;

        internal int ShapeId;

        internal int ScaleX = 1;

        internal int ScaleY = 1;

        internal int GroupId;

        internal bool IsLocked;

        internal bool IsHiddenShape;

        internal bool IsRelativeSize;

        private float left;

        private float top;

        private float width;

        private float height;

        public ShapeHorizontalAlignment HorizontalAlignment;

        public float DistanceTop;

        public float DistanceLeft;

        public bool IsBehindText;

        public TextWrappingStyle WrappingStyle;

        public TextWrappingType WrappingType;

        public ShapeVerticalAlignment VerticalAlignment;

        public VerticalOrigin VerticalRelativeTo;

        public HorizontalOrigin HorizontalRelativeTo;

        internal long Flags;

        public float GetLeft()
        {
            return this.left;
        }

        public void SetLeft(float value)
        {
            this.left = value;
        }

        public float GetWidth()
        {
            return this.width;
        }

        public void SetWidth(float value)
        {
            this.width = value;
        }

        public float GetTop()
        {
            return this.top;
        }

        public void SetTop(float value)
        {
            this.top = value;
        }

        public float GetHeight()
        {
            return this.height;
        }

        public void SetHeight(float value)
        {
            this.height = value;
        }

        /// <summary>
        /// Shapes default to inline wrapping until ApplyShapeSettings copies the shape's own
        /// wrapping style.
        /// </summary>
        public ExportOptions()
        {
            this.WrappingStyle = TextWrappingStyle.Inline;
        }
    }
}
#pragma warning restore 1591
