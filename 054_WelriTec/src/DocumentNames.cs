/*
 * Holds one flat set of string constants that other code can refer to by name instead of repeating
 * literal text. The class has no fields, methods or state beyond these constants, so nothing needs
 * to be called in any order and no instance is needed to read them. Values come in two spellings:
 * lowercase words joined by hyphens, such as "page-setup", and PascalCase words, such as
 * "PageHeight". Several constants share one value. Because every member is a const, C# copies each
 * value into the code that reads it when that code is compiled, so a changed value only reaches
 * callers that are rebuilt.
 */
using System;

/// <summary>
/// The class is internal, so the constants are visible only inside the assembly that declares it.
/// Being const, they are implicitly static and are read as DocumentNames.Sections without an
/// instance.
/// </summary>
internal class DocumentNames
{
    /// <summary>
    /// Plural values here pair with singular ones further down, as "sections" with the "section" of
    /// Section and "paragraphs" with the "paragraph" of Paragraph. Each pair differs only by the
    /// trailing s, so dropping or adding that letter gives the other name rather than an unknown
    /// one.
    /// </summary>
    public const string Sections = "sections";
    public const string Styles = "styles";
    public const string ListStyles = "liststyles";
    public const string Section = "section";
    public const string PageSetup = "page-setup";
    /// <summary>
    /// DifferentFirstPage and DifferentOddEvenPage have PascalCase values while their neighbours
    /// use hyphenated lowercase, so a constant's value, not its place in this list, decides which
    /// spelling a string has.
    /// </summary>
    public const string DifferentFirstPage = "DifferentFirstPage";
    public const string DifferentOddEvenPage = "DifferentOddEvenPage";
    /// <summary>
    /// Columns and ColumnList both hold "columns", and Column and ColumnItem both hold "column", so
    /// either constant of a pair produces exactly the same string.
    /// </summary>
    public const string Columns = "columns";
    public const string Column = "column";
    public const string Paragraphs = "paragraphs";
    public const string HeadersFooters = "headers-footers";
    public const string Body = "body";
    public const string TocField = "toc-field";
    public const string BreakCode = "BreakCode";
    public const string Style = "style";
    /// <summary>
    /// CharacterFormatBlock holds the same "character-format" value as this constant, as
    /// InternalDataBlock does for InternalData. Code comparing the strings cannot tell which
    /// constant of a pair was used.
    /// </summary>
    public const string CharacterFormat = "character-format";
    public const string ParagraphFormat = "paragraph-format";
    public const string TableFormat = "table-format";
    public const string CellFormat = "cell-format";
    public const string ListFormat = "list-format";
    public const string Base = "base";
    /// <summary>
    /// ShapeNames.ShapeFormat also holds "shape-format", and DocumentNames.Style and
    /// ShapeNames.Style both hold "style", so identical strings can come from either class.
    /// </summary>
    public const string ShapeFormat = "shape-format";
    public const string Level = "level";
    public const string Levels = "levels";
    public const string InternalData = "internal-data";
    public const string PrefPattern = "PrefPattern";
    public const string SufPattern = "SufPattern";
    public const string BulletPattern = "BulletPattern";
    public const string Indent = "Indent";
    public const string PrevPattern = "PrevPattern";
    public const string PatternType = "PatternType";
    public const string StartAt = "StartAt";
    public const string NumberAlign = "NumberAlign";
    public const string FollowCharacter = "FollowCharacter";
    public const string IsLegal = "IsLegal";
    public const string NoRestart = "NoRestart";
    public const string ListType = "ListType";
    public const string LevelNumber = "LevelNumber";
    /// <summary>
    /// StyleName and ListName share the value "Name" with StyleSheetName, PropertyName and
    /// BackgroundName further down. Five constants therefore produce one string, and only the
    /// surrounding context can tell what a "Name" value belongs to.
    /// </summary>
    public const string StyleName = "Name";
    public const string ListName = "Name";
    public const string BaseStyleName = "BaseStyleName";
    /// <summary>
    /// PaintColor, ImageColor and BorderColorValue all hold "Color", while PaintBrush is the only
    /// constant whose value is "Brush".
    /// </summary>
    public const string PaintColor = "Color";
    public const string PaintBrush = "Brush";
    public const string PageHeight = "PageHeight";
    public const string PageWidth = "PageWidth";
    public const string Alignment = "Alignment";
    public const string FooterDistance = "FooterDistance";
    public const string HeaderDistance = "HeaderDistance";
    public const string Orientation = "Orientation";
    public const string BottomMargin = "BottomMargin";
    public const string TopMargin = "TopMargin";
    public const string LeftMargin = "LeftMargin";
    public const string RightMargin = "RightMargin";
    public const string SpacingBeforeColumns = "SpacingBeforeColumns";
    /// <summary>
    /// The six header and footer values join a position with header or footer; for example "even-"
    /// plus "header" gives EvenHeader's "even-header". All six are distinct strings.
    /// </summary>
    public const string EvenHeader = "even-header";
    public const string OddHeader = "odd-header";
    public const string EvenFooter = "even-footer";
    public const string OddFooter = "odd-footer";
    public const string FirstPageHeader = "first-page-header";
    public const string FirstPageFooter = "first-page-footer";
    public const string ColumnItem = "column";
    public const string ColumnList = "columns";
    public const string Cell = "cell";
    public const string Cells = "cells";
    public const string Row = "row";
    public const string Rows = "rows";
    public const string VAlignment = "VAlignment";
    public const string HAlignment = "HAlignment";
    public const string VMerge = "VMerge";
    public const string HMerge = "HMerge";
    /// <summary>
    /// CellWidth and PreferredWidth both hold "Width", as do ShapeElementWidth and TextboxWidth
    /// further down, so four differently named constants give one identical string.
    /// </summary>
    public const string CellWidth = "Width";
    public const string PreferredWidth = "Width";
    public const string WidthType = "WidthType";
    public const string ShadingColor = "ShadingColor";
    public const string RowHeight = "RowHeight";
    public const string IsHeaderRow = "IsHeader";
    public const string HeightType = "HeightType";
    /// <summary>
    /// TableLeftIndent holds "LeftIndent", the same value as ParagraphLeftIndent below. Likewise
    /// IsHeaderRow and IsHeaderText both give "IsHeader".
    /// </summary>
    public const string TableLeftIndent = "LeftIndent";
    public const string Paddings = "Paddings";
    public const string CellSpacing = "CellSpacing";
    public const string LeftOffset = "LeftOffset";
    public const string TextWrap = "TextWrap";
    public const string SamePaddingsAsTable = "SamePaddingsAsTable";
    /// <summary>
    /// BackgroundTexture and FillTexture both give "Texture", and ForegroundColor and FontForeColor
    /// both give "ForeColor".
    /// </summary>
    public const string BackgroundTexture = "Texture";
    public const string ForegroundColor = "ForeColor";
    public const string FitText = "FitText";
    public const string TextDirection = "TextDirection";
    /// <summary>
    /// Paragraph holds "paragraph" while ParagraphElement, three lines down, holds "Paragraph". The
    /// two differ only in the case of the first letter, so the default case-sensitive ordinal
    /// equality of C# strings treats them as different values, whereas a case-insensitive
    /// comparison would treat them as one.
    /// </summary>
    public const string Paragraph = "paragraph";
    public const string ParagraphItems = "items";
    public const string ParagraphItem = "item";
    public const string ParagraphElement = "Paragraph";
    public const string TableElement = "Table";
    /// <summary>
    /// TabStops is "Tabs" and TabEntry is "Tab", another plural and singular pair that differs by a
    /// single trailing letter.
    /// </summary>
    public const string TabStops = "Tabs";
    public const string HrAlignment = "HrAlignment";
    public const string VrAlignment = "VrAlignment";
    public const string ParagraphLeftIndent = "LeftIndent";
    public const string RightIndent = "RightIndent";
    public const string FirstLineIndent = "FirstLineIndent";
    public const string KeepLines = "Keep";
    public const string BeforeSpacing = "BeforeSpacing";
    public const string AfterSpacing = "AfterSpacing";
    public const string KeepFollow = "KeepFollow";
    public const string IsWidowControl = "IsWidowControl";
    public const string PageBreakBefore = "PageBreakBefore";
    public const string PageBreakAfter = "PageBreakAfter";
    public const string IsColumnBreakAfter = "IsColumnBreakAfter";
    public const string BackColor = "BackColor";
    /// <summary>
    /// IsBidiParagraph and IsBidiCharacter both hold "IsBidi", and TabPosition and TextPosition
    /// both hold "Position".
    /// </summary>
    public const string IsBidiParagraph = "IsBidi";
    public const string TabPosition = "Position";
    public const string Justification = "Justification";
    public const string Leader = "Leader";
    public const string TabEntry = "Tab";
    public const string AutoTabWidth = "AutoTabWidth";
    public const string Delete = "Delete";
    public const string ShapeElement = "shape";
    public const string ShapeElementWidth = "Width";
    public const string Spacing = "Spacing";
    public const string Image = "image";
    /// <summary>
    /// IsImageMetafile and IsBackgroundMetafile both give "IsMetafile".
    /// </summary>
    public const string IsImageMetafile = "IsMetafile";
    public const string WidthScale = "WidthScale";
    public const string HeightScale = "HeightScale";
    public const string Brightness = "Brightness";
    public const string Contrast = "Contrast";
    public const string ImageColor = "Color";
    public const string CropLeft = "CropLeft";
    public const string CropRight = "CropRight";
    public const string CropTop = "CropTop";
    public const string CropBottom = "CropBottom";
    /// <summary>
    /// TextContent holds "text" and RangeType holds "type", the same two strings held by
    /// ShapeNames.Text and ShapeNames.Type.
    /// </summary>
    public const string TextRange = "text-range";
    public const string TextContent = "text";
    public const string RangeType = "type";
    /// <summary>
    /// The four border sides and the four padding sides share values pairwise: BottomBorder and
    /// BottomPadding are both "Bottom", and the same holds for Top, Left and Right, so eight
    /// constants yield four strings.
    /// </summary>
    public const string BottomBorder = "Bottom";
    public const string TopBorder = "Top";
    public const string LeftBorder = "Left";
    public const string RightBorder = "Right";
    public const string BottomPadding = "Bottom";
    public const string TopPadding = "Top";
    public const string LeftPadding = "Left";
    public const string RightPadding = "Right";
    /// <summary>
    /// HorizontalBorder and VerticalBorder have no padding counterpart, so "Horizontal" and
    /// "Vertical" each come from one constant only.
    /// </summary>
    public const string HorizontalBorder = "Horizontal";
    public const string VerticalBorder = "Vertical";
    public const string Borders = "borders";
    public const string BorderColorValue = "Color";
    /// <summary>
    /// BorderLineWidth and ShapeLineWidth both hold "LineWidth", and IsBorderShadow and
    /// IsShapeShadow both hold "IsShadow".
    /// </summary>
    public const string BorderLineWidth = "LineWidth";
    public const string BorderType = "BorderType";
    public const string BorderSpace = "Space";
    public const string IsBorderShadow = "IsShadow";
    public const string TextColor = "TextColor";
    public const string FontName = "FontName";
    public const string FontSize = "FontSize";
    public const string Bold = "Bold";
    public const string Italic = "Italic";
    public const string Strike = "Strike";
    public const string DoubleStrike = "DoubleStrike";
    public const string Underline = "Underline";
    public const string SubSuperScript = "SubSuperScript";
    /// <summary>
    /// ParagraphLineSpacing and TextBorderLineSpacing both give "LineSpacing", while
    /// LineSpacingRule is a separate value.
    /// </summary>
    public const string ParagraphLineSpacing = "LineSpacing";
    public const string TextPosition = "Position";
    public const string TextBackgroundColor = "TextBackgroundColor";
    public const string LineBreak = "LineBreak";
    public const string TextboxFormat = "textbox-format";
    public const string TextboxWidth = "Width";
    public const string TextboxHeight = "Height";
    /// <summary>
    /// WrappingStyle and ShapeWrappingStyle hold the same "WrappingStyle" value, and FillColor
    /// shares "FillColor" with BackgroundFillColor.
    /// </summary>
    public const string LineStyle = "LineStyle";
    public const string WrappingStyle = "WrappingStyle";
    public const string FillColor = "FillColor";
    public const string LineColor = "LineColor";
    public const string HeaderFooterTextboxes = "hf-textboxes";
    public const string Textboxes = "textboxes";
    public const string BookmarkName = "BookmarkName";
    public const string Bookmark = "Bookmark";
    public const string IsCellGroupBkmk = "IsCellGroupBkmk";
    public const string AnnotationReference = "annotationRef";
    public const string EndnoteReference = "endnoteRef";
    public const string FootnoteReference = "footnoteRef";
    public const string FilePath = "FilePath";
    public const string Uri = "Uri";
    public const string HyperlinkType = "HyperlinkType";
    public const string Hyperlink = "hyperlink";
    public const string CharacterFormatBlock = "character-format";
    public const string BreakType = "BreakType";
    public const string ProtectionType = "ProtectionType";
    public const string ShadeFormData = "ShadeFormData";
    public const string Macros = "macros";
    public const string EscherContainers = "escher-containers";
    public const string EscherData = "escher-data";
    public const string MacrosCommands = "macros-commands";
    public const string DOPFormatting1 = "DOPFormatting1";
    public const string DOPDxaHotZ = "DOPDxaHotZ";
    public const string DOPConsec = "DOPConsec";
    public const string DopInternal = "dop-internal";
    public const string StandardAscii = "StandardAscii";
    public const string StandardFarEast = "StandardFarEast";
    public const string StandardNonFarEast = "StandardNonFarEast";
    public const string StyleSheetName = "Name";
    public const string ConvertedToText = "ConvertedToText";
    public const string BeforeText = "BeforeText";
    public const string AfterText = "AfterText";
    public const string NumberFormat = "NumberFormat";
    public const string DateFormat = "DateFormat";
    public const string Prefix = "Prefix";
    public const string UpperCase = "UpperCase";
    public const string LowerCase = "LowerCase";
    public const string TitleCase = "TitleCase";
    public const string FirstCapitalCase = "FirstCapitalCase";
    public const string IsLocal = "IsLocal";
    /// <summary>
    /// FieldType, PropertyType and BackgroundType all give "Type", and FieldValue and PropertyValue
    /// both give "Value".
    /// </summary>
    public const string FieldType = "Type";
    public const string FieldName = "FieldName";
    public const string FieldValue = "Value";
    public const string FieldMarkType = "FieldMarkType";
    public const string FieldFormatting = "FieldFormatting";
    public const string StoragePicLocation = "StoragePicLocation";
    public const string Params = "Params";
    public const string MaxLength = "MaxLength";
    public const string CheckBoxSize = "CheckBoxSize";
    public const string CheckBoxSizeType = "CheckBoxSizeType";
    /// <summary>
    /// FormTitle and DocumentTitle both give "Title".
    /// </summary>
    public const string FormTitle = "Title";
    public const string DefaultText = "DefaultText";
    public const string DefaultCheckBoxValue = "DefaultCheckBoxValue";
    public const string DefaultDrowDownValue = "DefaultDrowDownValue";
    public const string TextFormat = "TextFormat";
    public const string StringTextFormat = "StringTextFormat";
    public const string Help = "Help";
    public const string Tooltip = "Tooltip";
    public const string MacroOnStart = "MacroOnStart";
    public const string MacroOnEnd = "MacroOnEnd";
    public const string IsSpecial = "IsSpecial";
    public const string TextType = "TextType";
    public const string DropdownItems = "dropdown-items";
    public const string DropdownItemText = "itemText";
    public const string BuiltinProperties = "builtin-properties";
    public const string CustomProperties = "custom-properties";
    public const string Property = "property";
    public const string CharStyles = "char-styles";
    public const string CharStyleName = "CharStyleName";
    public const string ListOverrides = "list-overrides";
    public const string StyleId = "StyleId";
    /// <summary>
    /// Within the block from Company to LinkBase every value is different, but DocumentTitle's
    /// "Title" also comes from FormTitle outside that block.
    /// </summary>
    public const string Company = "Company";
    public const string Manager = "Manager";
    public const string Category = "Category";
    public const string BytesCount = "BytesCount";
    public const string LinesCount = "LinesCount";
    public const string ParagraphCount = "ParagraphCount";
    public const string SlideCount = "SlideCount";
    public const string NoteCount = "NoteCount";
    public const string HiddenCount = "HiddenCount";
    public const string Author = "Author";
    public const string ApplicationName = "ApplicationName";
    public const string DocumentTitle = "Title";
    public const string Subject = "Subject";
    public const string Keywords = "Keywords";
    public const string Comments = "Comments";
    public const string Template = "Template";
    public const string LastAuthor = "LastAuthor";
    public const string RevisionNumber = "RevisionNumber";
    public const string EditTime = "EditTime";
    public const string LastPrinted = "LastPrinted";
    public const string CreateDate = "CreateDate";
    public const string LastSaveDate = "LastSaveDate";
    public const string PageCount = "PageCount";
    public const string WordCount = "WordCount";
    public const string CharCount = "CharCount";
    public const string Thumbnail = "Thumbnail";
    public const string DocSecurity = "DocSecurity";
    public const string LinkBase = "LinkBase";
    public const string PropertyType = "Type";
    public const string PropertyName = "Name";
    public const string PropertyValue = "Value";
    /// <summary>
    /// ListStyleType repeats the "ListType" value of ListType, and OverrideStartAt repeats the
    /// "StartAt" value of StartAt.
    /// </summary>
    public const string ListStyleType = "ListType";
    public const string UseBaseStyle = "UseBaseStyle";
    public const string LfoStyleName = "LfoStyleName";
    public const string Hybrid = "Hybrid";
    public const string Simple = "Simple";
    public const string Legacy = "Legacy";
    public const string LegacySpace = "LegacySpace";
    public const string LegacyIndent = "LegacyIndent";
    public const string LevelOverride = "level-override";
    public const string OverrideStartAt = "StartAt";
    public const string ChangeFormat = "ChangeFormat";
    public const string ChangeStartAt = "ChangeStartAt";
    public const string Reserved1 = "Reserved1";
    public const string Reserved2 = "Reserved2";
    public const string Reserved3 = "Reserved3";
    public const string OverrideLevels = "override-levels";
    public const string OverrideLevel = "override-level";
    public const string OverrideListStyle = "OverrideListStyle";
    public const string OverrideStyleName = "OverrideStyleName";
    public const string Res1 = "Res1";
    public const string Res2 = "Res2";
    public const string Unused1 = "Unused1";
    public const string Unused2 = "Unused2";
    public const string IsAutoResized = "IsAutoResized";
    public const string IsBreakAcrossPages = "IsBreakAcrossPages";
    public const string BidiTable = "BidiTable";
    public const string InternalDataBlock = "internal-data";
    public const string ShapeContainer = "ShapeContainer";
    public const string ShapeBlip = "ShapeBlip";
    public const string ShapeFbse = "ShapeFbse";
    public const string PictureDescriptor = "PictureDescriptor";
    public const string IsOLE = "IsOLE";
    public const string OLEContainerId = "OLEContainerId";
    public const string IsShapeShadow = "IsShadow";
    public const string Emboss = "Emboss";
    public const string Engrave = "Engrave";
    public const string Hidden = "Hidden";
    public const string HiddenComplex = "HiddenComplex";
    public const string DStrikeComplex = "DStrikeComplex";
    public const string SmallCapsComplex = "SmallCapsComplex";
    public const string StrikeComplex = "StrikeComplex";
    public const string AllCaps = "AllCaps";
    public const string IsSmallCaps = "IsSmallCaps";
    public const string IsBidiCharacter = "IsBidi";
    public const string BoldBidi = "BoldBidi";
    public const string ItalicBidi = "ItalicBidi";
    public const string FontSizeBidi = "FontSizeBidi";
    public const string FontNameBidi = "FontNameBidi";
    public const string FontNameAscii = "FontNameAscii";
    public const string FontNameFarEast = "FontNameFarEast";
    public const string FontNameNonFarEast = "FontNameNonFarEast";
    public const string HighlightColor = "HighlightColor";
    public const string ItalicComplex = "ItalicComplex";
    public const string ShadowComplex = "ShadowComplex";
    public const string BoldComplex = "BoldComplex";
    public const string RgLid0 = "RgLid0";
    public const string RgLid1 = "RgLid1";
    public const string RgLid3 = "RgLid3";
    /// <summary>
    /// RgLid32's value is "RgLid3_2", which has an underscore the member name lacks. A text search
    /// for the member name will not find that string, and a search for the string will not find the
    /// member name.
    /// </summary>
    public const string RgLid32 = "RgLid3_2";
    public const string Lid = "Lid";
    public const string LidBi = "LidBi";
    public const string IsNoProof = "IsNoProof";
    public const string IsWebHidden = "IsWebHidden";
    public const string IdctHint = "IdctHint";
    public const string AllCapsComplex = "AllCapsComplex";
    public const string FillTexture = "Texture";
    public const string FontForeColor = "ForeColor";
    public const string Outline = "Outline";
    public const string EmbossComplex = "EmbossComplex";
    public const string EngraveComplex = "EngraveComplex";
    public const string TextBorder = "text-border";
    public const string TextBorderLineSpacing = "LineSpacing";
    public const string LineSpacingRule = "LineSpacingRule";
    public const string ViewSetup = "view-setup";
    public const string ZoomPercent = "ZoomPercent";
    public const string ZoomType = "ZoomType";
    public const string ViewType = "ViewType";
    /// <summary>
    /// The PageSetupLineNum and PageSetupBorder values carry the PageSetup prefix inside the value
    /// itself, unlike PageHeight or TopMargin, so they stay distinct from any unprefixed name.
    /// </summary>
    public const string PageSetupLineNumStep = "PageSetupLineNumStep";
    public const string PageSetupLineNumDistance = "PageSetupLineNumDistance";
    public const string PageSetupLineNumMode = "PageSetupLineNumMode";
    public const string PageSetupLineNumStartValue = "PageSetupLineNumStartValue";
    public const string PageSetupBorderApply = "PageSetupBorderApply";
    public const string PageSetupBorderOffsetFrom = "PageSetupBorderOffsetFrom";
    public const string PageSetupBorderIsInFront = "PageSetupBorderIsInFront";
    public const string EqualColWidth = "EqualColWidth";
    public const string CharCode = "CharCode";
    public const string CharCodeExt = "CharCodeExt";
    public const string Textbox = "textbox";
    public const string HorizontalOrigin = "HorizontalOrigin";
    public const string VerticalOrigin = "VerticalOrigin";
    public const string HorizontalPosition = "HorizontalPosition";
    public const string VerticalPosition = "VerticalPosition";
    public const string ShapeLineWidth = "LineWidth";
    public const string LineDashing = "LineDashing";
    public const string WrappingType = "WrappingType";
    public const string ShapeWrappingStyle = "WrappingStyle";
    public const string WrappingMode = "WrappingMode";
    public const string IsBelowText = "IsBelowText";
    /// <summary>
    /// NoLine and NoFill here are PascalCase, while ShapeNames holds lowercase "noline" and
    /// "nofill". Under default C# string equality these are different strings.
    /// </summary>
    public const string NoLine = "NoLine";
    public const string NoFill = "NoFill";
    public const string HorizontalAlignment = "HorizontalAlignment";
    public const string VerticalAlignment = "VerticalAlignment";
    public const string FrontOrder = "FrontOrder";
    public const string ShapeID = "ShapeID";
    public const string TxbxCount = "TxbxCount";
    public const string IsHeaderText = "IsHeader";
    public const string Comment = "comment";
    public const string CommentFormat = "comment-format";
    public const string UserInitials = "UserInitials";
    public const string User = "User";
    public const string BookmarkStartPos = "BookmarkStartPos";
    public const string BookmarkEndPos = "BookmarkEndPos";
    public const string TagBkmk = "TagBkmk";
    public const string Footnote = "footnote";
    public const string MarkerCharacterFormat = "marker-character-format";
    public const string AutoNumbered = "AutoNumbered";
    public const string CustomMarker = "CustomMarker";
    public const string IsEndnoteAttr = "IsEndnoteAttr";
    public const string SymbolCode = "SymbolCode";
    public const string SymbolFontName = "SymbolFontName";
    public const string InitialFootnoteNumber = "InitialFootnoteNumber";
    public const string FootnotePosition = "FootnotePosition";
    public const string RestartIndexForFootnotes = "RestartIndexForFootnotes";
    public const string EndNoteNumberFormat = "EndNoteNumberFormat";
    public const string FootnoteNumberFormat = "FootnoteNumberFormat";
    public const string RestartIndexForEndnote = "RestartIndexForEndnote";
    public const string EndNotePosition = "EndNotePosition";
    public const string InitialEndnoteNumber = "InitialEndnoteNumber";
    public const string Watermark = "watermark";
    public const string WatermarkType = "WatermarkType";
    /// <summary>
    /// WatermarkText holds "Text", which differs only in case from TextContent's "text", so the two
    /// are distinct under case-sensitive comparison.
    /// </summary>
    public const string WatermarkText = "Text";
    public const string TextFontName = "TextFontName";
    public const string TextFontSize = "TextFontSize";
    public const string TextFontColor = "TextFontColor";
    public const string TextLayout = "TextLayout";
    public const string Semitransparent = "Semitransparent";
    public const string ShapeHeight = "ShapeHeight";
    public const string ShapeWidth = "ShapeWidth";
    public const string PictureWashout = "PictureWashout";
    public const string PictureScale = "PictureScale";
    public const string PictureIsMetafile = "PictureIsMetafile";
    public const string PicturePib = "PicturePib";
    public const string Background = "background";
    public const string Gradient = "gradient";
    public const string BackgroundType = "Type";
    public const string IsBackgroundMetafile = "IsMetafile";
    public const string BackgroundFillColor = "FillColor";
    public const string FillBackgroundColor = "FillBackgroundColor";
    public const string GradientShadingStyle = "GradientShadingStyle";
    public const string GradientShadingVariant = "GradientShadingVariant";
    public const string BackgroundName = "Name";
    public const string Ole2Object = "Ole2Object";
    public const string ObjectPool = "object-pool";
    public const string GrammarData = "grammar-data";
    public const string SpellingData = "spelling-data";

    /// <summary>
    /// The public parameterless constructor allows instances to be created, but an instance carries
    /// no data, since every member is a compile-time constant reached through the type name.
    /// </summary>
    public DocumentNames() { }
}
