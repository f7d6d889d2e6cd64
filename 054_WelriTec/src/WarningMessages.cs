/*
 * Holds the fixed text of warnings about problems found while reading, converting or saving
 * documents, as compile-time string constants. Entries with {n} placeholders are composite format
 * strings. When they are filled by string.Format, as IssueLogger.ReportFormatted does, they need
 * at least n+1 arguments, or FormatException is thrown. Entries without placeholders can be passed
 * as they are. Hex specifiers such as {0:x4} print an integer in lowercase hexadecimal padded with
 * zeros. The private constructor stops code outside the class from creating instances.
 */
using System;
using WelriTec;

internal class WarningMessages
{
	/// <summary>
	/// Needs one argument for {0}. If a lone null literal is passed to a params method such as
	/// IssueLogger.Warn, C# binds it as a null array, and string.Format then throws
	/// ArgumentNullException instead of printing an empty value.
	/// </summary>
	internal const string AbsoluteTabUnsupported = "Absolute position tabs are not supported in {0}, using regular tab character.";

	/// <summary>
	/// Two placeholders filled in argument order: {0} is the built-in style that owns the index and
	/// {1} is the style that uses it. Swapping the arguments reverses the meaning of the message.
	/// </summary>
	internal const string ReservedStyleIndexUsed = "Style index reserved for built-in style '{0}' is used in style '{1}'.";

	/// <summary>
	/// Has no placeholder, so it can go straight to IssueLogger.Report. It can also go through
	/// ReportFormatted with no arguments, because string.Format returns text without placeholders
	/// unchanged.
	/// </summary>
	internal const string CustomXmlParseError = "Error is occurred while parsing Custom XML data.";

	/// <summary>
	/// The property name here is plain text. string.Format ignores surplus arguments, so an
	/// argument passed by mistake is silently dropped.
	/// </summary>
	internal const string InvalidHlinksProperty = "Invalid _PID_HLINKS property, ignored.";

	internal const string DigitalSignatureInvalid = "Digital signature is invalid, document content was tampered.";

	internal const string EmptyAttachedTemplatePath = "Attached template path is empty, styles were not updated.";

	/// <summary>
	/// Unlike the empty-path entry above, this one takes the template location as {0}. A null
	/// element inside args prints as nothing, which leaves the text ending in "at ."
	/// </summary>
	internal const string AttachedTemplateLoadFailed = "Attached template could not be loaded at {0}.";

	internal const string DuplicateListDefinitionRemoved = "Non-unique list definition removed.";

	internal const string FieldNoneUnsupported = "Fields with FieldType.FieldNone are not supported by WelriTec.";

	/// <summary>
	/// Two texts describe an orphaned separator: this one for a separator with neither a start nor
	/// an end, and the next for one that has an end but no start.
	/// </summary>
	internal const string OrphanFieldSeparatorRemoved = "FieldSeparator without corresponding FieldStart and FieldEnd was removed.";

	internal const string FieldSeparatorWithoutStart = "FieldSeparator without corresponding FieldStart was removed.";

	internal const string InvalidFormFieldRemoved = "Invalid form field was removed.";

	internal const string FieldInDifferentStory = "Invalid field is located in different document stories, removed.";

	/// <summary>
	/// This {0} and the {0} in the office math entry below both take the name of the target format.
	/// The VML entry between them names its format in fixed text and takes no argument.
	/// </summary>
	internal const string DrawingMlUnsupportedConverted = "DrawingML is not supported in {0} format and will be converted to shape.";

	internal const string VmlStrictUnsupported = "VML shape is not supported in Strict Open XML Document format and will be converted to DrawingML.";

	internal const string OfficeMathUnsupportedConverted = "Office math is not supported in {0} format and will be converted to shape.";

	internal const string DataBindingFailed = "Data binding failed for StructuredDocumentTag.";

	internal const string UnusedGlossaryPlaceholdersRemoved = "One or more unused StructuredDocumentTag placeholder blocks were removed from Document Glossary.";

	/// <summary>
	/// {0} opens the sentence, so the argument should be a noun phrase for the item being removed.
	/// Its capitalisation carries straight into the message.
	/// </summary>
	internal const string NotInMainTextStory = "{0} is not in the main text story and shall be removed.";

	internal const string InvalidCommandApplyNormal = "Invalid allocated command changed to ApplyStyle Normal.";

	internal const string DrawingMlFallbackShape = "DrawingML shape is replaced with fallback Shape, some formatting might be lost.";

	internal const string PageBorderArtReplaced = "Replaced PageBorderArt value with ISO29500-compliant.";

	internal const string DigitalSignatureExportUnsupported = "Document is digitally signed, export of digital signatures is not supported by WelriTec.";

	/// <summary>
	/// Each start/end pair in this group has a separate text for each missing side, so the caller
	/// must pick the text that matches the marker that is left over.
	/// </summary>
	internal const string CommentEndWithoutStart = "CommentEnd without corresponding CommentStart was removed.";

	internal const string CommentStartWithoutEnd = "CommentStart without corresponding CommentEnd was removed.";

	internal const string EmptyCommentRangeRemoved = "Comment with empty CommentRange was removed.";

	internal const string EditableRangeEndOrphan = "EditableRangeEnd without corresponding EditableRangeStart was removed.";

	internal const string EditableRangeStartOrphan = "EditableRangeStart without corresponding EditableRangeEnd was removed.";

	internal const string CommentRangeWithoutComment = "CommentRange without corresponding Comment was removed.";

	internal const string BookmarkNameTruncated = "Bookmark name exceeded maximum allowed length was truncated.";

	/// <summary>
	/// In the bookmark entries the single quotes around {0} are ordinary characters in a composite
	/// format string and need no escaping. Only literal braces would need to be doubled.
	/// </summary>
	internal const string DuplicateBookmarkRemoved = "Bookmark with duplicated name '{0}' was removed.";

	internal const string BookmarkWithoutStart = "Bookmark '{0}' without corresponding BookmarkStart was removed.";

	internal const string BookmarkWithoutEnd = "Bookmark '{0}' without corresponding BookmarkEnd was removed.";

	internal const string EmptyTableRemoved = "Empty table was removed.";

	internal const string TableWidthResized = "Table width exceed maximum allowed, table was resized.";

	internal const string EmptyTableRowRemoved = "Empty table row was removed.";

	internal const string InvalidCellWidthUpdated = "Invalid cell width, table layout updated.";

	internal const string CellCountExceeded = "Cell count per row must not exceed 63, document can have problem while opened in MS Word.";

	internal const string OfficeMathXmlLoadFailed = "WelriTec failed to load OfficeMath XML for equation.";

	internal const string InvalidShapeFieldParse = "Invalid SHAPE field could not be parsed.";

	internal const string InvalidTextboxLink = "Invalid textbox link for shape {0}, removed.";

	internal const string InvalidConnectorRule = "Invalid connector rule for shape {0}, removed.";

	internal const string TableRowHeightCorrected = "Table row height exceed maximum allowed, corrected.";

	internal const string ListCountExceeded = "List count exceed maximum allowed, document can have problem while opened in MS Word.";

	/// <summary>
	/// The option and enum names inside this text are plain characters, not code references, so
	/// renaming those members does not change the message.
	/// </summary>
	internal const string CompatibilityModeRibbonHint = "The OoxmlSaveOptions.Compliance property should be set to OoxmlCompliance.Iso29500_2008_Transitional or higher to remove the Compatibility Mode ribbon.";

	internal const string SignatureLineIdReplaced = "The value {0} of SignatureLine.Id is not unique and was replaced with {1}.";

	internal const string InvalidFontTableReference = "Invalid font table reference, ignored.";

	/// <summary>
	/// 0x{0:x4} prints the modifier code in lowercase hex with at least four digits. For example,
	/// 26 gives 0x001a, and 0x12345 gives 0x12345 because the padding sets a minimum and never
	/// truncates.
	/// </summary>
	internal const string TableModifierUnsupportedDoc = "Table formatting modifier 0x{0:x4} is not supported for DOC format by WelriTec.";

	internal const string InvalidTableModifier = "Invalid table formatting modifier 0x{0:x4}, ignored.";

	internal const string ParagraphModifierUnsupportedDoc = "Paragraph formatting modifier 0x{0:x4} is not supported for DOC format by WelriTec.";

	internal const string TextModifierUnsupportedDoc = "Text formatting modifier 0x{0:x4} is not supported for DOC format by WelriTec.";

	internal const string SectionModifierUnsupportedDoc = "Section formatting modifier 0x{0:x4} is not supported for DOC format by WelriTec.";

	/// <summary>
	/// Same x4 form. Passing a double or decimal makes string.Format throw FormatException, because
	/// hexadecimal formatting exists only for integer types.
	/// </summary>
	internal const string UnknownModifierDoc = "Unknown formatting modifier 0x{0:x4} occurred while reading DOC file.";

	internal const string UnexpectedShadingOutsideTableStyle = "Unexpected shading information occurred outside table style definition while reading DOC file.";

	/// <summary>
	/// Only the requested code is inserted. The associated string itself does not appear in the
	/// message.
	/// </summary>
	internal const string InvalidAssociatedString = "Invalid associated string requested for 0x{0:x4}, replaced with empty string.";

	internal const string CellPropertiesMissing = "Cell properties is missing.";

	internal const string InvalidCellSpacing = "Invalid cell spacing read, replaced with defaults.";

	internal const string InvalidTablePadding = "Invalid table padding spacing read, replaced with defaults.";

	internal const string InvalidFieldTypeDoc = "Invalid field type specified while reading DOC file.";

	internal const string EndStoryInCellRowDeleted = "EndStory occurred in a cell, row will be deleted.";

	internal const string UnknownOfficeArtProperty = "Unknown OfficeArt property found 0x{0:x4}, ignored.";

	internal const string Ole10MetaStreamMissing = "OLE 1.0 object stream 'META' is missing, possible image size problem.";

	internal const string SectionBreakOnlyInMainDocument = "Section breaks allowed only inside main document.";

	internal const string SectionBreakInTablesUnsupported = "Section breaks are not allowed inside tables by WelriTec.";

	/// <summary>
	/// The FC offset is printed with x4. A negative Int32 such as -1 prints as ffffffff, eight
	/// digits, because hex formatting shows the two's-complement bits.
	/// </summary>
	internal const string FileCorruptedDataLoss = "File is corrupted, data loss at FC: 0x{0:x4}.";

	internal const string InvalidCustomXmlReference = "Invalid Custom XML reference at 0x{0:x4} occurred while reading DOC file.";

	/// <summary>
	/// The object id is shown in hex like the FC and CP entries around it, with the same four-digit
	/// minimum.
	/// </summary>
	internal const string EmbeddedOleDataMissing = "Embedded OLE object data is missed for ObjectID: 0x{0:x4}.";

	internal const string InvalidPicfStructure = "Invalid PICF structure at 0x{0:x4}, shape is ignored.";

	internal const string InvalidPicfStructureIgnored = "Invalid PICF structure, shape is ignored.";

	internal const string FspaStructureMissing = "Couldn't get FSPA structure for shape, shape is ignored.";

	internal const string OfficeArtRecordMissing = "Couldn't get OfficeArt record for shape, shape is ignored.";

	internal const string InvalidAnnotationReference = "Invalid annotation reference at local CP: 0x{0:x4}.";

	internal const string EmptyStylesheet = "Document contains empty stylesheet.";

	internal const string InvalidFixedStylesCount = "Invalid fixed styles count, ignore whole stylesheet.";

	/// <summary>
	/// {0:x2} pads to two hex digits. For example, istd 5 prints as 0x05, and 300 prints as 0x12c
	/// because wider values are never cut.
	/// </summary>
	internal const string CorruptStyleIgnored = "Style definition for Istd 0x{0:x2} is corrupt, ignored.";

	/// <summary>
	/// Uses the same x2 form as the entry above. The two texts differ only in whether just this
	/// style or the rest of the stylesheet is dropped.
	/// </summary>
	internal const string CorruptStyleStylesheetIgnored = "Style definition for Istd 0x{0:x2} is corrupt, rest of stylesheet is ignored.";

	internal const string NormalStyleBasedOnOther = "Normal style is based on other style which is not allowed, corrected.";

	/// <summary>
	/// {0} takes the substitute font name, not the invalid name that was read.
	/// </summary>
	internal const string InvalidFontNameReplaced = "Invalid font name, replaced with '{0}'.";

	/// <summary>
	/// {0} has no format string, so the value is printed with the current culture. A fractional
	/// value may therefore show a comma as the decimal separator.
	/// </summary>
	internal const string InvalidIndentValue = "Invalid indent value {0} read, ignore.";

	/// <summary>
	/// From here through InvalidNumberRevision, no entry has a placeholder, so none of them needs
	/// arguments.
	/// </summary>
	internal const string InvalidUnderlineType = "Invalid underline type read, used defaults.";

	internal const string InvalidTabStopAlignment = "Invalid tab stop alignment type read, used defaults.";

	internal const string ObjectPoolStreamMissing = "Document 'ObjectPool' stream is missed, OLE objects will be lost.";

	internal const string LoadOverrideFlagUnsupported = "LoadOverride flag is not supported in DOC format by WelriTec.";

	internal const string FarEastInstallLanguage = "Installation language is FarEast language.";

	internal const string Word6Or95Document = "Document is a Word 6.0/95 document.";

	internal const string PrinterDriverInfoUnsupported = "Printer driver information is not supported by WelriTec.";

	internal const string LastSelectionUnsupported = "Last selection information is not supported by WelriTec.";

	internal const string SpellCheckerInfoUnsupported = "Spell checker information is not supported by WelriTec.";

	internal const string GrammarCheckerInfoUnsupported = "Grammar checker information is not supported by WelriTec.";

	internal const string RouteSlipDocOnly = "RouteSlip information is DOC format only feature and lost if saved to another format.";

	internal const string Word97SaveHistoryUnsupported = "Word97/2000 save history is not supported by WelriTec.";

	internal const string DocumentVersioningUnsupported = "Document versioning is not supported by WelriTec.";

	internal const string PreWord2003ActiveXInfoUnsupported = "Pre-Word2003 additional information for ActiveX is not supported by WelriTec.";

	internal const string ThreadingInfoUnsupported = "Threading information is not supported by WelriTec.";

	internal const string HybridMultilevelNumberingUnsupported = "Hybrid multilevel lists numbering formats is not supported by WelriTec.";

	internal const string MsoEnvelopeUnsupported = "MSO Envelope information is not supported by WelriTec.";

	internal const string LanguageAutoDetectUnsupported = "Language auto-detect data is not supported by WelriTec.";

	internal const string GrammarOptionsUnsupported = "Grammar checker options is not supported is not supported by WelriTec.";

	internal const string GrammarCookiesUnsupported = "Grammar checker cookies is not supported is not supported by WelriTec.";

	internal const string MsTextFrameworkUnsupported = "Microsoft Text Framework data is not supported by WelriTec.";

	internal const string SmartTagRecognizerUnsupported = "Smart tag recognizer data is not supported by WelriTec.";

	internal const string RepairBookmarksUnsupported = "Repair bookmarks are not supported by WelriTec.";

	internal const string ColorMruIgnored = "ColorMru OfficeArt record is not supported, ignored.";

	internal const string InvalidNumberRevision = "Invalid number revision found, removed.";

	/// <summary>
	/// Same x4 layout as the other code-bearing entries. With an integer code of 4096 the text
	/// reads 0x1000.
	/// </summary>
	internal const string UnknownConditionalFormatting = "Unknown conditional formatting read 0x{0:x4}.";

	/// <summary>
	/// {0} here is a style name in quotes. The style entries in this area take a name, while the
	/// corrupt-style entries above take a numeric index in hex.
	/// </summary>
	internal const string ParagraphStyleIstdIncorrect = "Paragraph style '{0}' has incorrect Istd set.";

	internal const string StyleOutlineLevelIncorrect = "Style '{0}' has incorrect OutlineLevel, removed.";

	internal const string InvalidOfficeArtLength = "Invalid OfficeArt record length, corrected.";

	internal const string UnknownOfficeArtRecord = "Unknown OfficeArt record 0x{0:x4} found, ignored.";

	internal const string SectionPropertiesMissing = "Section properties is missed, used defaults.";

	internal const string DefaultColumnWidthUsed = "Column width is missed, used default value 17.09 cm.";

	internal const string ExtraColumnDefinitions = "Extra column definitions found, removed.";

	/// <summary>
	/// This entry and the next take one name each and differ only in the kind of inline markup they
	/// report.
	/// </summary>
	internal const string InlineCustomXmlEndsAfterParagraph = "Inline custom XML '{0}' ends after paragraph mark.";

	internal const string SmartTagEndsAfterParagraph = "Smart tag '{0}' ends after paragraph mark.";

	internal const string DocumentPropertyWithoutName = "Document property without name found, ignored.";

	internal const string OleObjectWithoutDataConverted = "Embedded OLE object without data found, converted to image.";

	internal const string InvalidBoolExValue = "Invalid BoolEx value occurred, ignored.";

	internal const string FieldSeparatorWithoutFieldStart = "Invalid field separator without field start occurred.";

	internal const string InvalidNumberFormatDefinition = "Invalid number format definition, skipped.";

	/// <summary>
	/// Plain {0:x} adds no padding. Definition 5 prints as 0x5 and 255 as 0xff, unlike the x4
	/// entries, which would give 0x0005.
	/// </summary>
	internal const string CorruptListLevel = "List level in list definition 0x{0:x} is corrupted, stop reading.";

	internal const string AutoNumListsUnsupported = "Lists linked to AutoNum fields are not supported by WelriTec.";

	internal const string OfficeArtWrongByteCount = "Read wrong number of bytes from OfficeArt record, ignored.";

	internal const string StyleReferencesNonexistentStyle = "Style '{0}' refers to non-existent style, removed invalid reference.";

	internal const string TableEndIncorrectNesting = "Table end is at an incorrect nesting level.";

	internal const string UnexpectedTableEnd = "Unexpected end of table, ignored.";

	internal const string UnexpectedRowEnd = "Unexpected end of row, ignored.";

	internal const string FollowingCharsCountTooLong = "Too long following chars count, used defaults.";

	internal const string LeadingCharsCountTooLong = "Too long leading chars count, used defaults.";

	internal const string InvalidRevisionNumber = "Invalid revision number.";

	internal const string InvalidDateTimeProperty = "Invalid DateTime property, ignored.";

	/// <summary>
	/// This entry and the next use the same x4 code layout and differ only in the family of
	/// property named.
	/// </summary>
	internal const string UnsupportedDocumentProperty = "Unsupported document property 0x{0:x4}, ignored.";

	internal const string UnsupportedPowerPointProperty = "Unsupported PowerPoint property 0x{0:x4}, ignored.";

	internal const string NodeRejectsMarkup = "Node is unable to accept markup, markup ignored.";

	/// <summary>
	/// The position is formatted without a specifier, so it appears in decimal using the current
	/// culture's number format.
	/// </summary>
	internal const string InvalidTabStopPosition = "Invalid tab stop position {0}, ignored.";

	internal const string InvalidBorderLineStyleDoc = "Invalid line style value is read for border while reading DOC file.";

	internal const string StructuredDocumentTagsDocUnsupported = "Structured Document Tags feature is not supported in DOC.";

	internal const string GlossaryDocumentDocUnsupported = "Glossary Document feature is not supported in DOC.";

	/// <summary>
	/// The table style index uses x2, so 3 prints as 0x03.
	/// </summary>
	internal const string TableStyleNotPreserved = "Table style 0x{0:x2} can not be preserved and will be converted to direct formatting.";

	internal const string OoxmlControlDocUnsupported = "OOXML control is not supported in DOC and will be converted to image.";

	internal const string Word2003VersioningUnsupported = "Word2003 versioning feature is not supported, AutoVersion option turned off";

	/// <summary>
	/// Both sentences belong to one message, so a single argument for {0} is still enough.
	/// </summary>
	internal const string UnknownProgIdValue = "Unknown ProgId value '{0}'. This might cause inaccessible OLE embedding.";

	internal const string InvalidStyleType = "Invalid style type value 0x{0:x2}, style is ignored.";

	/// <summary>
	/// The CP is printed in decimal here, while the annotation entry above prints a CP in hex. The
	/// same position therefore looks different in the two messages.
	/// </summary>
	internal const string InvalidSectionBreakChar = "Invalid section break character at CP: {0}.";

	internal const string InvalidEmbeddedFontIndex = "Invalid embedded font index {0}.";

	internal const string InvalidNumberRevisionLength = "Invalid number revision length.";

	internal const string TooManyTextboxes = "Too many textboxes, document can have problem while opened in MS Word.";

	/// <summary>
	/// These list and smart tag entries take a plain index for {0}, printed in decimal, not hex.
	/// </summary>
	internal const string ListRefersInvalidDefinition = "List {0} refers to invalid list definition, removed.";

	internal const string InvalidListDefinitionIndex = "Invalid list definition at index {0}, removed.";

	internal const string InvalidStyleExtraData = "Invalid extra data in style '{0}', ignored.";

	internal const string ThumbnailPropertyDocUnsupported = "Thumbnail property is not supported in DOC format by WelriTec.";

	internal const string InvalidSmartTagIndex = "Invalid smart tag at index {0}, removed.";

	internal const string InvalidTabStopData = "Invalid tab stop data, ignored.";

	internal const string MaxBookmarksReached = "Maximum bookmarks count supported by binary DOC file format is reached.";

	/// <summary>
	/// The duplicated Id is shown in decimal, while the unknown and unsupported OfficeArt property
	/// entries show their codes as 0x hex. An Id of 16 therefore appears as 16 here but as 0x0010
	/// there.
	/// </summary>
	internal const string DuplicateOfficeArtPropertyId = "OfficeArt property with duplicated Id {0} was read, ignored.";

	internal const string InvalidPlcfBtePapx = "Invalid PlcfBtePapx structure, paragraph properties are lost.";

	internal const string InvalidPlcfBteChpx = "Invalid PlcfBteChpx structure, character properties are lost.";

	/// <summary>
	/// The reader entries from here on take an element or attribute name for {0}. The name is
	/// inserted verbatim, so any quotes in it are not escaped.
	/// </summary>
	internal const string UnexpectedElement = "Unexpected element '{0}' is occurred while reading document, ignored.";

	internal const string UnexpectedAttribute = "Unexpected attribute '{0}' is occurred while reading document, ignored.";

	/// <summary>
	/// Needs two arguments: the unknown value first for {0}, then the element name for {1}.
	/// </summary>
	internal const string UnknownElementValue = "Unknown value '{0}' for '{1}' element.";

	internal const string UnexpectedTagOrAttribute = "Tag or attribute with name '{0}' is unexpected.";

	internal const string UnsupportedTag = "Tag with name '{0}' is not supported.";

	internal const string UnsupportedAttribute = "Attribute with name '{0}' is not supported.";

	internal const string UnexpectedSectionBreak = "Unexpected section break, ignored.";

	/// <summary>
	/// {0} is the subject at the start of the sentence, naming the item that contains transparency.
	/// </summary>
	internal const string TransparentImageToPng = "{0} contains transparent areas, thus output image type was changed to PNG.";

	internal const string InvalidBlipReference = "Invalid OfficeArt blip reference, ignored.";

	internal const string DeletedPsplUnsupported = "DeletedPspl OfficeArt record is not supported, ignored.";

	internal const string RevisionAuthorSelectionUnsupported = "Saved revision author selection is not supported, ignored.";

	internal const string UnsupportedOfficeArtProperty = "Unsupported OfficeArt property 0x{0:x4}, ignored.";

	internal const string InvalidFileLinkMoved = "Invalid link to file, moved to image description.";

	internal const string InvalidOfficeArtRecord = "Invalid OfficeArt record found, ignored.";

	internal const string CaptionsUnsupported = "Captions/AutoCaptions are not supported, ignored.";

	internal const string AutoSummaryPriorityUnsupported = "Priority of a text ranges for AutoSummary is not supported, ignored.";

	internal const string ConsistencyBookmarksUnsupported = "Consistency checker bookmarks are not supported, ignored.";

	internal const string EndStoryInRowDeleted = "EndStory occurred in row, row will be deleted.";

	internal const string InvalidFieldCharFc = "Field char is invalid at FC: 0x{0:x4}.";

	internal const string CommonParentRangeMissing = "Unable to get common parent range, markup ignored.";

	internal const string ImageZeroDimensions = "Image has zero dimensions, used defaults.";

	internal const string UnrecognizedBinaryData = "Unrecognized binary data.";

	internal const string PatentViolationCustomXmlDropped = "Violation of i4i's patent #5,787,449. Custom xml will no longer be supported.";

	/// <summary>
	/// One placeholder holds the rejected AlgorithmId value. A null element in args leaves empty
	/// quotes.
	/// </summary>
	internal const string UnsupportedAlgorithmId = "Unsupported AlgorithmId value '{0}'.";

	/// <summary>
	/// {0} takes the name of the discarded element. The format name is fixed in the text.
	/// </summary>
	internal const string StrictElementDiscarded = "The element '{0}' is not supported by Strict Open XML Document format, discarded.";

	/// <summary>
	/// Two arguments: the number style for {0}, then the file format for {1}.
	/// </summary>
	internal const string NumberStyleUnsupported = "The number style {0} is not supported by the {1} file format.";

	/// <summary>
	/// Takes only the offending Id, while the entry below takes both the old Id ({0}) and the new
	/// Id ({1}).
	/// </summary>
	internal const string CustomXmlPartNonGuidId = "The Id property of a custom XML part has a non-GUID value: '{0}'. The latest versions of Microsoft Word may fail on opening this document.";

	internal const string CustomXmlPartIdChanged = "The Id property of a custom XML part has been changed from '{0}' to '{1}' to comply with OOXML specification requirements.";

	/// <summary>
	/// The quoted option names are plain text, and the string has no placeholder, so it needs no
	/// arguments.
	/// </summary>
	internal const string FontsNotEmbeddedCollapsed = "Fonts are not embedded, despite either 'EmbedSystemFonts' or 'SaveSubsetFonts' is set to 'true' due to 'EmbedTrueTypeFonts' option is set to 'false'.";

	internal const string FontsNotEmbeddedFormat = "Fonts are not embedded, as it is not supported for {0} file format.";

	/// <summary>
	/// {1:N0} prints the size limit with group separators and no decimals in the current culture.
	/// For example, 10485760 gives 10,485,760 under an English culture.
	/// </summary>
	internal const string FontExceedsMaxSize = "Font '{0}' is not embedded due to exceeding the maximum allowed size of {1:N0} bytes.";

	/// <summary>
	/// Uses the same {1:N0} limit format as the entry above, so both messages show a given limit
	/// identically.
	/// </summary>
	internal const string FontSubsetEmbeddedDueToSize = "Font subset embedded for font '{0}' due to exceeding the maximum allowed size of {1:N0} bytes.";

	internal const string InvalidEmbeddedFontStyleName = "Invalid embedded font style name: {0}.";

	/// <summary>
	/// The reason goes in {0} at the very end, and no closing period follows it.
	/// </summary>
	internal const string ShapeIgnoredDueTo = "Shape is ignored due to: {0}";

	/// <summary>
	/// Each feature entry in this group takes only the file format name as {0}.
	/// </summary>
	internal const string EntityPickerUnsupported = "Entity Picker element of Structured Document Tag is not supported by the {0} file format.";

	internal const string WebExtensionsUnsupported = "Web Extensions are not supported by the {0} file format.";

	internal const string AppearanceElementUnsupported = "Appearance element of Structured Document Tag is not supported by the {0} file format.";

	internal const string CollapsedAsDefaultUnsupported = "'Collapsed as default' property is not supported by the {0} file format.";

	internal const string FootnoteColumnsUnsupported = "Setting footnote columns is not supported by the {0} file format.";

	internal const string CommentAuthorContactUnsupported = "Contact information for authors of comments and revisions is not supported in the {0} file format.";

	/// <summary>
	/// Two arguments in order: the setting name, then the file format. The next entry takes the
	/// same pair.
	/// </summary>
	internal const string DocumentSettingUnsupportedFormat = "The '{0}' document setting is not supported by the {1} file format.";

	internal const string DocumentSettingNotSupportedBySpire = "WelriTec does not support the '{0}' document setting for the {1} file format.";

	internal const string UnexpectedBreakIgnored = "Unexpected break, ignored.";

	internal const string TableCellEditRevisionsLost = "Table cell edit revisions are lost.";

	/// <summary>
	/// The chart and HTML entries from here on have no placeholders.
	/// </summary>
	internal const string Word2016ChartTypesUnsupported = "New chart types of MS Word 2016 are not supported: the chart will be rendered with using its fallback shape.";

	internal const string EmptyDocumentTitleHtml5 = "Document title is empty that doesn't conform to HTML5 standard (element title must not be empty).";

	internal const string ImgUsemapInsideAnchorHtml5 = "The element img with the attribute usemap appears as a descendant of the a element that doesn't conform to HTML5 standard.";

	internal const string FrameNoResizeIgnored = "Frame.NoResize property doesn't have a counterpart in iframe HTML element and has been ignored.";

	internal const string FrameScrollTypeIgnored = "Frame.ScrollType property doesn't have a counterpart in iframe HTML5 element and has been ignored.";

	/// <summary>
	/// Has no placeholder, so the symbol limit is fixed text and is not filled in from code.
	/// </summary>
	internal const string NumberFormatSymbolsTruncated = "Spire.Word model only support 30 symbools or less in NumberFormat. Excessive symbols will be truncated.";

	/// <summary>
	/// The class exposes only constants, and this private constructor stops any code outside the
	/// class from creating an instance.
	/// </summary>
	private WarningMessages()
	{
	}
}
