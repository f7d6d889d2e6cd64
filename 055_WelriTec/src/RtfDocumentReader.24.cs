/*
 * Supplies the state objects and small helpers used while reading an RTF document into document
 * formatting. CharFormatState gathers character and paragraph settings, ColumnState page and
 * section layout, and ShapeLayout shape placement and wrapping; the reader keeps such states in
 * fields such as characterStyle and savedState. Relative positions are mapped onto origin enums,
 * language key strings become numeric language ids through a lazily built shared dictionary, and
 * fresh character formats are built from defaults, the current text's font name and, when present,
 * a saved state merged in.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using WelriTec.Converters;
using System.Text;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// Lets a setting be explicitly on, explicitly off, or not stated yet.
    /// </summary>
    internal enum ThreeState
    {
        False,
        True,
        Unknown
    }

    /// <summary>
    /// Character and paragraph settings gathered while reading; the five ThreeState flags start as
    /// Unknown, and several numeric fields start at -1, int.MinValue or float.MaxValue rather than
    /// zero, so code reading them has to treat those starting values apart from real settings.
    /// </summary>
    internal class CharFormatState
    {
        public ThreeState HasKerning = ThreeState.Unknown;

        public ThreeState HasSpacing = ThreeState.Unknown;

        public ThreeState HasPosition = ThreeState.Unknown;

        public bool Italic;

        public ThreeState HasHighlight = ThreeState.Unknown;

        public RtfColor ForeColor = new RtfColor();

        public bool Strikethrough;

        public RtfColor BackColor = new RtfColor();

        public bool SmallCaps;

        public HorizontalAlignment Alignment;

        public string FontName = string.Empty;

        public BuiltinStyle StyleId;

        /// <summary>
        /// The -1 initializer is always replaced by 12 in the constructor, so every new state
        /// starts with a font size of 12.
        /// </summary>
        public float FontSize = -1f;

        public float Kerning = -1f;

        public float LeftIndent;

        public float RightIndent;

        internal bool Hidden;

        internal bool Bold;

        public int CharacterSpacing = int.MinValue;

        public int ShadingLevel = int.MinValue;

        public float SpacingBefore;

        public float SpacingAfter;

        public float Scaling = -1f;

        public ThreeState HasShading = ThreeState.Unknown;

        public UnderlineStyle Underline;

        public bool Caps;

        public bool Shadow;

        public SubSuperScript Script;

        /// <summary>
        /// 1033 is the same fallback language id that GetLcid returns for null or unknown keys.
        /// </summary>
        public int LanguageId = 1033;

        public float MinWidth = float.MaxValue;

        public float MaxWidth = float.MaxValue;

        public CharacterEncodingType Encoding;

        public short Percentage = 100;

        internal CharFormatState()
        {
            FontSize = 12f;
        }

        /// <summary>
        /// MemberwiseClone copies fields shallowly, so the clone shares the ForeColor and BackColor
        /// RtfColor instances with the original: setting a channel through one changes both, while
        /// assigning a new RtfColor to a field of one does not affect the other.
        /// </summary>
        public CharFormatState Clone2()
        {
            return (CharFormatState)MemberwiseClone();
        }
    }

    /// <summary>
    /// Page and section layout gathered for a section; footer, gutter and header distances start at
    /// 36 and the remaining fields at their type defaults.
    /// </summary>
    internal class ColumnState
    {
        /// <summary>
        /// The four margins are nullable and stay null until their setters run, which keeps an
        /// unset margin apart from an explicit zero margin.
        /// </summary>
        private float? leftMargin;

        private float? rightMargin;

        private float? topMargin;

        private float? bottomMargin;

        public float FooterDistance = Convert.ToSingle(36);

        public float GutterWidth = Convert.ToSingle(36);

        public float HeaderDistance = Convert.ToSingle(36);

        public bool DifferentFirstPage;

        public bool Bidi;

        public bool GutterAtTop;

        public PageAlignment VerticalAlignment;

        public float? GetLeftMargin()
        {
            return leftMargin;
        }

        public void SetLeftMargin(float? A_0)
        {
            leftMargin = A_0;
        }

        public float? GetRightMargin()
        {
            return rightMargin;
        }

        public void SetRightMargin(float? A_0)
        {
            rightMargin = A_0;
        }

        public float? GetTopMargin()
        {
            return topMargin;
        }

        public void SetTopMargin(float? A_0)
        {
            topMargin = A_0;
        }

        public float? GetBottomMargin()
        {
            return bottomMargin;
        }

        public void SetBottomMargin(float? A_0)
        {
            bottomMargin = A_0;
        }

        public SizeF PageSize;

        internal PageOrientation Orientation;

        public bool MirrorMargins;
    }

    /// <summary>
    /// Position, size, wrapping and anchoring of a shape; both scale factors start at 1 and the
    /// constructor sets the wrapping style to Inline.
    /// </summary>
    internal class ShapeLayout
    {
        public ShapeHorizontalAlignment HorizontalAlign;

        internal int ScaleX = 1;

        internal int ScaleY = 1;

        public float DistanceLeft;

        public float DistanceRight;

        public bool IsBehindText;

        public TextWrappingStyle WrappingStyle;

        public TextWrappingType WrappingType;

        public ShapeVerticalAlignment VerticalAlign;

        public VerticalOrigin VerticalAnchor;

        public HorizontalOrigin HorizontalAnchor;

        internal int ZOrder;

        internal int Id;

        internal int RotationAngle;

        internal bool Visible;

        internal bool Locked;

        internal bool IsInline;

        internal long Ticks;

        float left;

        float width;

        float top;

        float height;

        /// <summary>
        /// The bounds accessors store and return values as given, with no clamping or unit
        /// conversion.
        /// </summary>
        public float GetLeft()
        {
            return left;
        }

        public void SetLeft(float A_0)
        {
            left = A_0;
        }

        public float GetTop()
        {
            return top;
        }

        public void SetTop(float A_0)
        {
            top = A_0;
        }

        public float GetWidth()
        {
            return width;
        }

        public void SetWidth(float A_0)
        {
            width = A_0;
        }

        public float GetHeight()
        {
            return height;
        }

        public void SetHeight(float A_0)
        {
            height = A_0;
        }

        public ShapeLayout()
        {
            WrappingStyle = TextWrappingStyle.Inline;
        }
    }

    /// <summary>
    /// Each listed relative vertical position maps to the origin of the same meaning; any other
    /// value falls back to Margin.
    /// </summary>
    private VerticalOrigin ToVerticalOrigin(RelativeVerticalPosition A_0)
    {
        switch (A_0)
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
            default:
                return VerticalOrigin.Margin;
        }
    }

    /// <summary>
    /// Each listed relative horizontal position maps to the origin of the same meaning; any other
    /// value falls back to Margin.
    /// </summary>
    private HorizontalOrigin ToHorizontalOrigin(RelativeHorizontalPosition A_0)
    {
        switch (A_0)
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
            default:
                return HorizontalOrigin.Margin;
        }
    }

    /// <summary>
    /// Turns a language key string into a numeric language id: null or unrecognized keys give 1033,
    /// and recognized keys go through a 32-entry index table and the switch below.
    /// </summary>
    private short GetLcid(string A_0)
    {
        string text = A_0;
        if (text == null)
        {
            return 1033;
        }
        // The key-to-index dictionary is built only while the shared KeywordTable.LanguageCodes is
        // null; once stored there, every later call from any reader instance reuses it instead of
        // rebuilding.
        if (KeywordTable.LanguageCodes == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(32);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 0);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 1);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 2);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 3);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 4);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 5);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 6);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 7);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 8);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 9);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 10);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 11);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 12);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 13);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 14);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 15);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 16);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 17);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 18);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 19);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 20);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 21);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 22);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 23);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 24);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 25);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 26);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 27);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 28);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 29);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 30);
            dictionary.Add(ColumnCollection.Decrypt("", 2), 31);
            KeywordTable.LanguageCodes = dictionary;
        }
        int index;
        // A key not present in the table returns the 1033 fallback without reaching the switch.
        if (!KeywordTable.LanguageCodes.TryGetValue(text, out index))
        {
            return 1033;
        }
        // Index n maps to 1025 + n, so index 0 gives 1025, index 8 gives 1033 and index 31 gives
        // 1056; the default branch returns 1033 for any index outside 0–31 that the shared table
        // might hold.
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
            default:
                return 1033;
        }
    }

    /// <summary>
    /// Starts from CharFormatState defaults and copies only the font name from currentText when one
    /// exists; with no current text the font name stays an empty string and every other field keeps
    /// its default.
    /// </summary>
    private CharFormatState BuildCharacterFormat()
    {
        CharFormatState format = new CharFormatState();
        if (currentText != null)
        {
            format.FontName = currentText.GetFontName();
        }
        return format;
    }

    /// <summary>
    /// Builds the defaults-plus-font-name state first and then passes savedState and that state to
    /// MergeCharFormatState; with no saved state the unmerged result is returned.
    /// </summary>
    private CharFormatState BuildMergedFormat()
    {
        CharFormatState format = BuildCharacterFormat();
        if (savedState != null)
        {
            MergeCharFormatState(savedState, format);
        }
        return format;
    }

    /// <summary>
    /// Only the definition's font name is copied into characterStyle; no other field of
    /// characterStyle is changed.
    /// </summary>
    private void ApplyStyleName(FontDefinition A_0)
    {
        characterStyle.FontName = A_0.GetFontName();
    }

    /// <summary>
    /// The RtfColor is stored by reference, so later channel changes made through A_0 also change
    /// characterStyle's foreground colour.
    /// </summary>
    private void ApplyColor(RtfColor A_0)
    {
        characterStyle.ForeColor = A_0;
        characterStyle.Strikethrough = true;
    }
}
