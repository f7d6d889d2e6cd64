/*
 * Integer-backed enumerations for the document model, covering object kinds, formatting choices,
 * layout anchors, field settings and list settings. No code runs here. Each member's explicit
 * number is what gets cast to and from stored integers, so changing a number changes meaning.
 * Several enums give one number two names through a Default or similar alias, skip numbers, list
 * members out of numeric order or use negative values. In some of them 0 is not the member named
 * None or Default. Names shared between enums, such as Margin or Page, do not carry the same
 * number from one enum to the next.
 */
namespace WelriTec.Documents
{
    /// <summary>
    /// The numbers are each kind's integer identity and run from 0 to 64 without gaps. Renumbering
    /// changes what any cast or stored number maps to.
    /// </summary>
    public enum DocumentObjectType
    {
        Document = 0,
        Section = 1,
        Body = 2,
        HeaderFooter = 3,
        Paragraph = 4,
        StructureDocumentTag = 5,
        StructureDocumentTagInline = 6,
        StructureDocumentTagRow = 7,
        StructureDocumentTagCell = 8,
        SDTBlockContent = 9,
        SDTInlineContent = 10,
        SDTRowContent = 11,
        SDTCellContent = 12,
        Table = 13,
        TableRow = 14,
        TableCell = 15,
        TextRange = 16,
        Picture = 17,
        FieldStart = 18,
        Field = 19,
        FieldMark = 20,
        FieldSeparator = 21,
        FieldEnd = 22,
        MergeField = 23,
        SeqField = 24,
        EmbededField = 25,
        ControlField = 26,
        TextFormField = 27,
        DropDownFormField = 28,
        CheckBox = 29,
        BookmarkStart = 30,
        BookmarkEnd = 31,
        MoveFromRangeStart = 32,
        MoveFromRangeEnd = 33,
        MoveToRangeStart = 34,
        MoveToRangeEnd = 35,
        PermissionStart = 36,
        PermissionEnd = 37,
        Shape = 38,
        ShapeGroup = 39,
        ShapeLine = 40,
        ShapePath = 41,
        ShapeRect = 42,
        Comment = 43,
        Footnote = 44,
        TextBox = 45,
        Break = 46,
        Symbol = 47,
        TOC = 48,
        XmlParaItem = 49,
        /// <summary>
        /// Undefined sits at 50 among the real kinds rather than at 0, so
        /// default(DocumentObjectType) and any zeroed field read as Document.
        /// </summary>
        Undefined = 50,
        CommentMark = 51,
        OleObject = 52,
        CustomXml = 53,
        SmartTag = 54,
        OfficeMath = 55,
        System = 56,
        Ruby = 57,
        Any = 58,
        SubDocument = 59,
        SpecialChar = 60,
        GlossaryDocument = 61,
        BuildingBlock = 62,
        FormField = 63,
        CommentEnd = 64
    }

    /// <summary>
    /// Numbered upward from 0 in listed order, so numeric comparisons such as version &gt;=
    /// Word2003 follow that order, with Word2007 the highest at 4.
    /// </summary>
    public enum DocumentVersion
    {
        Word97 = 0,
        Word2000 = 1,
        Word2002 = 2,
        Word2003 = 3,
        Word2007 = 4
    }

    /// <summary>
    /// None is 0, while the six named groups take 65530 to 65535, the top of the unsigned 16-bit
    /// range (Everyone = 65535 = 0xFFFF); the enum is int-backed, so these values need no special
    /// storage here.
    /// </summary>
    public enum EditingGroup
    {
        None = 0,
        Current = 65530,
        Editors = 65531,
        Owners = 65532,
        Contributors = 65533,
        Administrators = 65534,
        Everyone = 65535
    }

    /// <summary>
    /// Default aliases None, both being 0, so Enum.ToString on 0 may return either name and
    /// Enum.GetNames lists six names for five values.
    /// </summary>
    public enum Emphasis
    {
        None = 0,
        Dot = 1,
        CommaAbove = 2,
        CircleAbove = 3,
        DotBelow = 4,
        Default = 0
    }

    /// <summary>
    /// Begin, Seperate and End take 0 to 2, with Unknown (3) and SimpleField (4) after them, so a
    /// test like value &lt;= End selects exactly those three.
    /// </summary>
    public enum FieldCharType
    {
        Begin = 0,
        Seperate = 1,
        End = 2,
        Unknown = 3,
        SimpleField = 4
    }

    /// <summary>
    /// The same names in DocumentObjectType are 21 and 22, so a cast between the two enums does not
    /// keep FieldSeparator or FieldEnd.
    /// </summary>
    public enum FieldMarkType
    {
        FieldSeparator = 0,
        FieldEnd = 1
    }

    public enum FollowCharacterType
    {
        Tab = 0,
        Space = 1,
        Nothing = 2
    }

    public enum FontPitch
    {
        Default = 0,
        Fixed = 1,
        Variable = 2
    }

    public enum FontTypeHint
    {
        Default = 0,
        EastAsia = 1,
        ComplexScript = 2
    }

    public enum FormFieldType
    {
        TextInput = 0,
        CheckBox = 1,
        DropDown = 2,
        Unknown = 3
    }

    /// <summary>
    /// Margin is 1 here but 0 in FrameVertAnchor and HorizontalOrigin, and Page is 2 here but 1 in
    /// both. Casting FrameHorzAnchor.Margin (1) to HorizontalOrigin gives Page, so convert between
    /// these enums by name.
    /// </summary>
    public enum FrameHorzAnchor
    {
        Column = 0,
        Margin = 1,
        Page = 2
    }

    public enum FrameVertAnchor
    {
        Margin = 0,
        Page = 1,
        Text = 2
    }

    public enum GradientShadingStyle
    {
        Horizontal = 0,
        Vertical = 1,
        DiagonalUp = 2,
        DiagonalDown = 3,
        FromCorner = 4,
        FromCenter = 5
    }

    public enum GradientShadingVariant
    {
        ShadingUp = 0,
        ShadingDown = 1,
        ShadingOut = 2,
        ShadingMiddle = 3
    }

    public enum GridPitchType
    {
        NoGrid = 0,
        CharsAndLine = 1,
        LinesOnly = 2,
        SnapToChars = 3
    }

    public enum GroupedShapeOrigin
    {
        UpperLeftCorner = 0,
        Center = 1
    }

    public enum HeaderFooterType
    {
        HeaderEven = 0,
        HeaderOdd = 1,
        FooterEven = 2,
        FooterOdd = 3,
        HeaderFirstPage = 4,
        FooterFirstPage = 5
    }

    public enum HorizontalAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2,
        Justify = 3,
        Distribute = 4,
        ThaiDistribute = 5,
        HightKashida = 6,
        LowKashida = 7,
        MediumKashida = 8
    }

    /// <summary>
    /// Column and Default share 2 while Margin is 0, so default(HorizontalOrigin) gives Margin, not
    /// the member named Default; apart from that alias, each of 0 to 7 appears once, in shuffled
    /// order.
    /// </summary>
    public enum HorizontalOrigin
    {
        Column = 2,
        Margin = 0,
        Page = 1,
        Character = 3,
        LeftMarginArea = 4,
        RightMarginArea = 5,
        InnerMarginArea = 6,
        OuterMarginArea = 7,
        Default = 2
    }

    public enum HyperlinkType
    {
        None = 0,
        FileLink = 1,
        WebLink = 2,
        EMailLink = 3,
        Bookmark = 4
    }

    public enum ImageType
    {
        Bitmap = 0,
        Metafile = 1
    }

    public enum ImportOptions
    {
        KeepSourceFormatting = 0,
        MergeFormatting = 1,
        KeepTextOnly = 2,
        UseDestinationStyles = 3
    }

    /// <summary>
    /// Values add up from Standard 1, Contextual 2, Historical 4 and Discretional 8, with a Default
    /// prefix adding the 1. For example, DefaultContextualDiscretional = 1 + 2 + 8 = 11 and All =
    /// 15. Every number from 0 to 15 has a name, though the enum carries no Flags attribute.
    /// </summary>
    public enum LigatureType
    {
        None = 0,
        Standard = 1,
        Contextual = 2,
        DefaultContextual = 3,
        Historical = 4,
        DefaultHistorical = 5,
        ContextualHistorical = 6,
        DefaultContextualHistorical = 7,
        Discretional = 8,
        DefaultDiscretional = 9,
        ContextualDiscretional = 10,
        DefaultContextualDiscretional = 11,
        HistoricalDiscretional = 12,
        DefaultHistoricalDiscretional = 13,
        ContextualHistoricalDiscretional = 14,
        All = 15
    }

    public enum ListNumberAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

    /// <summary>
    /// Members are listed out of numeric order and the numbers have gaps (8, 24, 25, 40 and 49 to
    /// 56 are absent; None is 255 and CustomType 65280). Enumerate with Enum.GetValues rather than
    /// counting upward, and check stored numbers with Enum.IsDefined before trusting a cast.
    /// </summary>
    public enum ListPatternType
    {
        Arabic = 0,
        UpRoman = 1,
        LowRoman = 2,
        UpLetter = 3,
        LowLetter = 4,
        Ordinal = 5,
        CardinalText = 6,
        OrdinalText = 7,
        Chicago = 9,
        DecimalFullWidth = 14,
        DecimalHalfWidth = 15,
        Hebrew1 = 45,
        ArabicAlpha = 46,
        Hebrew2 = 47,
        ArabicAbjad = 48,
        JapaneseCounting = 11,
        JapaneseLegal = 16,
        JapaneseDigitalTenThousand = 17,
        DecimalEnclosedCircle = 18,
        DecimalFullWidth2 = 19,
        LeadingZero = 22,
        Bullet = 23,
        DecimalEnclosedFullstop = 26,
        DecimalEnclosedParen = 27,
        DecimalEnclosedCircleChinese = 28,
        KoreanDigital = 41,
        KoreanCounting = 42,
        KoreanLegal = 43,
        KoreanDigital2 = 44,
        AiueoFullWidth = 20,
        Aiueo = 12,
        Iroha = 13,
        IdeographDigital = 10,
        IrohaFullWidth = 21,
        IdeographTraditional = 30,
        IdeographZodiac = 31,
        IdeographEnclosedCircle = 29,
        IdeographZodiacTraditional = 32,
        TaiwaneseCounting = 33,
        IdeographLegalTraditional = 34,
        TaiwaneseCountingThousand = 35,
        TaiwaneseDigital = 36,
        ChineseCounting = 37,
        ChineseLegalSimplified = 38,
        ChineseCountingThousand = 39,
        Special = 58,
        NumberInDash = 57,
        None = 255,
        CustomType = 65280
    }

    public enum ListType
    {
        Numbered = 0,
        Bulleted = 1,
        NoList = 2
    }

    public enum LockSettingsType
    {
        UnLocked = 0,
        ContentLocked = 1,
        SDTContentLocked = 2,
        SDTLocked = 3
    }

    public enum NumberFormType
    {
        Default = 0,
        Lining = 1,
        Old = 2
    }

    public enum NumberSpaceType
    {
        Default = 0,
        Proportional = 1,
        Tabular = 2
    }

    public enum OleLinkType
    {
        Embed = 0,
        Link = 1
    }

    public enum PageAlignment
    {
        Top = 0,
        Middle = 1,
        Justified = 2,
        Bottom = 3
    }

    /// <summary>
    /// Values step down by 4 from Left: Center is -4, Right -8, Inside -12 and Outside -16, so the
    /// k-th member listed after Left equals -4 * k.
    /// </summary>
    public enum PageNumberAlignment
    {
        Left = 0,
        Center = -4,
        Right = -8,
        Inside = -12,
        Outside = -16
    }

    /// <summary>
    /// Each value equals the matching ListPatternType number (RomanUpper 1 = UpRoman, RomanLower 2
    /// = LowRoman, LetterUpper 3 = UpLetter, LetterLower 4 = LowLetter, plus NumberInDash 57,
    /// ChineseCountingThousand 39, None 255). A cast from here into ListPatternType therefore lands
    /// on the corresponding entry, but most ListPatternType numbers have no name here.
    /// </summary>
    public enum PageNumberStyle
    {
        Arabic = 0,
        RomanUpper = 1,
        RomanLower = 2,
        LetterUpper = 3,
        LetterLower = 4,
        NumberInDash = 57,
        ChineseCountingThousand = 39,
        None = 255
    }

    /// <summary>
    /// Numbering starts at 1, so default(PageOrientation) is 0, which names no member and prints as
    /// "0" rather than Portrait.
    /// </summary>
    public enum PageOrientation
    {
        Portrait = 1,
        Landscape = 2
    }

    public enum PictureColor
    {
        Automatic = 0,
        Grayscale = 1,
        BlackAndWhite = 2,
        Washout = 3
    }

    public enum RowAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

    public enum RtfTokenType
    {
        GroupStart = 0,
        GroupEnd = 1,
        ControlWord = 2,
        Text = 3,
        TableEntry = 4,
        Unknown = 5
    }

    /// <summary>
    /// Default aliases BoundingBox at 0, so both names compare equal.
    /// </summary>
    public enum SdtAppearance
    {
        BoundingBox = 0,
        Tags = 1,
        Hidden = 2,
        Default = 0
    }

    public enum SdtType
    {
        None = 0,
        RichText = 1,
        Bibliography = 2,
        Citation = 3,
        ComboBox = 4,
        DropDownList = 5,
        Picture = 6,
        Text = 7,
        Equation = 8,
        DatePicker = 9,
        BuildingBlockGallery = 10,
        DocPartObj = 11,
        Group = 12,
        CheckBox = 13,
        RepeatingSection = 14,
        EntityPicker = 15
    }

    public enum SectionBreakType
    {
        NoBreak = 0,
        NewColumn = 1,
        NewPage = 2,
        EvenPage = 3,
        Oddpage = 4
    }

    /// <summary>
    /// Default aliases Single at 0; the numbers 0 to 4 match TextBoxLineStyle member for member.
    /// </summary>
    public enum ShapeLineStyle
    {
        Single = 0,
        Double = 1,
        ThickThin = 2,
        ThinThick = 3,
        Triple = 4,
        Default = 0
    }

    /// <summary>
    /// No member is 0, so default(StyleType) is unnamed. ListStyle and OtherStyle both hold 4, so a
    /// stored 4 compares equal to either name.
    /// </summary>
    public enum StyleType
    {
        ParagraphStyle = 1,
        CharacterStyle = 2,
        TableStyle = 3,
        ListStyle = 4,
        OtherStyle = 4
    }

    public enum StylisticSetType
    {
        Default = 0,
        StylisticSet01 = 1,
        StylisticSet02 = 2,
        StylisticSet03 = 3,
        StylisticSet04 = 4,
        StylisticSet05 = 5,
        StylisticSet06 = 6,
        StylisticSet07 = 7,
        StylisticSet08 = 8,
        StylisticSet09 = 9,
        StylisticSet10 = 10,
        StylisticSet11 = 11,
        StylisticSet12 = 12,
        StylisticSet13 = 13,
        StylisticSet14 = 14,
        StylisticSet15 = 15,
        StylisticSet16 = 16,
        StylisticSet17 = 17,
        StylisticSet18 = 18,
        StylisticSet19 = 19,
        StylisticSet20 = 20
    }

    /// <summary>
    /// BaseLine aliases None at 0.
    /// </summary>
    public enum SubSuperScript
    {
        None = 0,
        SuperScript = 1,
        SubScript = 2,
        BaseLine = 0
    }

    /// <summary>
    /// 5 is skipped (Bar is 4 and List is 6), so casting 5 gives an unnamed value.
    /// </summary>
    public enum TabJustification
    {
        Left = 0,
        Centered = 1,
        Right = 2,
        Decimal = 3,
        Bar = 4,
        List = 6,
        Clear = 7
    }

    public enum TabLeader
    {
        NoLeader = 0,
        Dotted = 1,
        Hyphenated = 2,
        Single = 3,
        Heavy = 4,
        MiddleDot = 5
    }

    public enum TableRowHeightType
    {
        AtLeast = 0,
        Exactly = 1,
        Auto = 2
    }

    public enum TextAlignment
    {
        Top = 0,
        Center = 1,
        Baseline = 2,
        Bottom = 3,
        Auto = 4
    }

    public enum TextBoxLineStyle
    {
        Simple = 0,
        Double = 1,
        ThickThin = 2,
        ThinThick = 3,
        Triple = 4
    }

    /// <summary>
    /// Declared out of numeric order; each of 0 to 5 is used once, and 0 is TopToBottom.
    /// </summary>
    public enum TextDirection
    {
        TopToBottom = 0,
        RightToLeft = 3,
        LeftToRightRotated = 5,
        LeftToRight = 2,
        TopToBottomRotated = 4,
        RightToLeftRotated = 1
    }

    public enum TextFormat
    {
        None = 0,
        Uppercase = 1,
        Lowercase = 2,
        FirstCapital = 3,
        Titlecase = 4
    }

    /// <summary>
    /// None is -1, so default(TextWrappingStyle) is Inline (0), not None, and among named members
    /// only None is less than Inline.
    /// </summary>
    public enum TextWrappingStyle
    {
        Inline = 0,
        TopAndBottom = 1,
        Square = 2,
        InFrontOfText = 3,
        Tight = 4,
        Through = 5,
        Behind = 6,
        None = -1
    }

    public enum TextWrappingType
    {
        Both = 0,
        Left = 1,
        Right = 2,
        Largest = 3
    }

    public enum VerticalAlignment
    {
        Top = 0,
        Middle = 1,
        Bottom = 2
    }

    public enum WatermarkLayout
    {
        Diagonal = 0,
        Horizontal = 1
    }

    public enum WatermarkType
    {
        NoWatermark = 0,
        PictureWatermark = 1,
        TextWatermark = 2
    }

    /// <summary>
    /// Strict is 0 and None is 2, so an unset value means Strict.
    /// </summary>
    public enum XHTMLValidationType
    {
        Strict = 0,
        Transitional = 1,
        None = 2
    }
}
