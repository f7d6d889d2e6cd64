/*
 * Builds a WelriTec.Document from a stream. Each reader wraps the stream in a DocumentArchive and
 * clears the target document's sections. LoadDocument then runs a fixed series of pass classes,
 * each handed this reader as its shared working context. The static helpers each test the cursor's
 * current key against fixed strings, copy the value into a format, layout or shape attribute, and
 * return true only when they handled the key, so callers can chain them until one succeeds.
 * Per-load state lives on the instance, but shape bounds and scaling results go into static fields
 * that every reader shares.
 */
using System;
using System.Collections;
using System.IO;

/// <summary>
/// Holds the mutable parse context (current cursor, paragraph list, style and section tables,
/// flags) that LoadDocument's passes and the static helpers read and update between calls.
/// </summary>
internal class RtfDocumentReader
{
    private readonly DocumentArchive archive;

    private readonly WelriTec.Document document;

    /// <summary>
    /// Helpers that take the reader rather than a cursor read their token from here, so a caller
    /// must set CurrentToken before calling them.
    /// </summary>
    private NodeCursor currentToken;

    /// <summary>
    /// The last entry is where AddShapeParagraph and InsertFormattedObject put content when it is
    /// not placed directly in a body; the list can be swapped through the Paragraphs setter.
    /// </summary>
    private ArrayList paragraphs = new ArrayList();

    private readonly sprṎ styleTable = new sprṎ();

    private readonly NamedItemList sectionList = new NamedItemList();

    private readonly RtfPropertyMap propertyMap = new RtfPropertyMap();

    private readonly Stack stateStack = new Stack();

    private readonly Hashtable registry = new Hashtable();

    private readonly Hashtable lookup = new Hashtable();

    private ParagraphBreak listInfo;

    private string lastText;

    private bool isPendingBreak;

    private bool isInTable;

    private bool isFieldResult;

    private bool isHeaderPart;

    private bool hasRowEnd;

    private bool isHidden;

    private int listLevel = 1;

    /// <summary>
    /// Starts at -1 so that no index is set before any paragraph has been recorded.
    /// </summary>
    private int lastParagraphIndex = -1;

    /// <summary>
    /// Stays NaN until ReadCoordSize stores a value; ParseShapeBounds divides width by height, and
    /// a NaN ratio makes both of its scaling comparisons false.
    /// </summary>
    private double coordWidth = double.NaN;

    private double coordHeight = double.NaN;

    private string currentFontName;

    private bool isEnabled = true;

    /// <summary>
    /// Static, so the value is shared by every reader and overwritten by each ParseShapeBounds call
    /// that gets past its parse loop.
    /// </summary>
    internal static int ShapeRight;

    internal static int ShapeBottom;

    /// <summary>
    /// ParseShapeBounds resets this and both IsScaled flags at the start of each call, so they
    /// describe only the most recent bounds parsed.
    /// </summary>
    internal static double ScaleFactor = 1.0;

    internal static bool IsScaledWidth;

    internal static bool IsScaledHeight;

    private int sectionIndex = 0;

    private int rowIndex;

    private bool isProtected;

    private bool isFormProtected;

    private string currentStyleName;

    private string currentStyleId;

    private ImportState fieldInfo;

    private bool isInitialized;

    internal Hashtable Attributes = new Hashtable();

    private Hashtable shapeTable;

    private INamedStyleList context;

    internal WelriTec.Fields.Field CurrentField;

    /// <summary>
    /// ParsePositionValues splits on these characters; adjacent separators yield empty parts, which
    /// it skips.
    /// </summary>
    private static readonly char[] PositionSeparators = new char[3] { '(', ')', '|' };

    internal static string DefaultFontName;

    internal RtfDocumentReader(Stream stream, WelriTec.Document document)
    {
        // Clearing the sections here means any content already in the passed document is dropped
        // before LoadDocument runs.
        archive = new DocumentArchive(stream);
        this.document = document;
        this.document.Sections.Clear();
    }

    /// <summary>
    /// Runs the import in a fixed order: reset tables, set defaults, run the passes, add a default
    /// section if needed, copy sections, then apply form protection and section padding. Later
    /// steps depend on what earlier passes put in styleTable and sectionList.
    /// </summary>
    internal void LoadDocument()
    {
        styleTable.ᜂ();
        sectionList.Clear();
        // Sets the document's iyw setting to 1134 and ᜀ(false) before any pass runs, so the passes
        // see these defaults.
        document.Settings.iyw = 1134f;
        document.Settings.ᜀ(false);
        PageLoader.WriteEntries(this);
        RtfStyleSetup.ᜄ(this);
        BookmarkWalker.Run(this);
        RtfHeaderSetup.ᜀ(this);
        // When the section list has no entry under this key, a default section is added so that
        // ContentCopier has at least one section to work with.
        if (sectionList.ᜀ("documentProtection") == null)
        {
            AddDefaultSection();
        }

        ContentCopier.CopySectionRange(this);
        // isFormProtected is set by the passes; only after they finish is document-wide protection
        // switched on.
        if (isFormProtected)
        {
            document.EnforceDocProt = true;
            document.ProtectionType = WelriTec.ProtectionType.AllowOnlyFormFields;
        }

        foreach (WelriTec.Section section in document.Sections)
        {
            // A section gets ᜈ(true) only when its own SectPr lacks attribute 2390, so an explicit
            // per-section value read from the input is kept.
            if (isFormProtected && section.SectPr.ᜐ(2390) == null)
            {
                section.SectPr.ᜈ(true);
            }

            // Every section except the last gets an extra empty paragraph appended to its body.
            if (!section.IsLastChild)
            {
                section.Body.Paragraphs.Add(new WelriTec.Documents.Paragraph(document));
            }
        }
    }

    /// <summary>
    /// Registers a new style item with a fixed title in the style table, then creates a SectionInfo
    /// named after that title with a fresh Section for the document and adds it to the section
    /// list.
    /// </summary>
    private void AddDefaultSection()
    {
        sprḡ item = new sprḡ();
        item.SetTitle(StringItem.m1820(cbb.cbaf09x1430140140(3138)));
        styleTable.ᜀ((LabeledItem)item, false, true);
        SectionInfo info = new SectionInfo();
        info.SetTitle(StringItem.m1820(cbb.cbaf09x1430140140(3236)));
        info.Name = item.Title;
        info.Section = new WelriTec.Section(document);
        sectionList.Add(info);
    }

    /// <summary>
    /// Handles two keys: for the first, the value picks whether attribute 1060 and breakRecord.ᜁ
    /// are set true or false (neither changes if the value matches neither string), and
    /// breakRecord.ᜂ gets the result of a third comparison. For the second key, two comparisons of
    /// the value set breakRecord.ᜀ and ᜄ. Both keys return true whatever the value was.
    /// </summary>
    internal static bool ReadParagraphFlags(NodeCursor cursor, BreakRecord breakRecord, WelriTec.Formatting.ParagraphFormat format)
    {
        string name = cursor.ᜭ();
        if (name == null)
        {
            return false;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3340)))
        {
            if (cursor.ᜪ() == StringItem.m1820(cbb.cbaf09x1430140140(3404)))
            {
                format.SetAttr(1060, true);
                breakRecord.ᜁ(true);
            }

            if (cursor.ᜪ() == StringItem.m1820(cbb.cbaf09x1430140140(3368)))
            {
                format.SetAttr(1060, false);
                breakRecord.ᜁ(false);
            }

            breakRecord.ᜂ(cursor.ᜪ() == StringItem.m1820(cbb.cbaf09x1430140140(3316)));
            return true;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3292)))
        {
            breakRecord.ᜀ(cursor.ᜪ() == StringItem.m1820(cbb.cbaf09x1430140140(3316)));
            breakRecord.ᜄ(cursor.ᜪ() == StringItem.m1820(cbb.cbaf09x1430140140(3556)));
            return true;
        }

        return false;
    }

    /// <summary>
    /// The first key performs the same four BorderConverter updates that the four single-side keys
    /// below perform one at a time; each update combines a current layout value with cursor.ᜪ().
    /// </summary>
    internal static bool ReadBorderAttributes(NodeCursor cursor, LayoutSettings2 layout)
    {
        string name = cursor.ᜭ();
        if (name == null)
        {
            return false;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3648)))
        {
            layout.ᜂ(BorderConverter.ᜀ(layout.ᜁ(), cursor.ᜪ()));
            layout.ᜀ(BorderConverter.ᜀ(layout.ᜃ(), cursor.ᜪ()));
            layout.ᜃ(BorderConverter.ᜀ(layout.ᜂ(), cursor.ᜪ()));
            layout.ᜁ(BorderConverter.ᜀ(layout.ᜀ(), cursor.ᜪ()));
            return true;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3600)))
        {
            layout.ᜂ(BorderConverter.ᜀ(layout.ᜁ(), cursor.ᜪ()));
            return true;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3612)))
        {
            layout.ᜀ(BorderConverter.ᜀ(layout.ᜃ(), cursor.ᜪ()));
            return true;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3624)))
        {
            layout.ᜃ(BorderConverter.ᜀ(layout.ᜂ(), cursor.ᜪ()));
            return true;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3640)))
        {
            layout.ᜁ(BorderConverter.ᜀ(layout.ᜀ(), cursor.ᜪ()));
            return true;
        }

        return false;
    }

    /// <summary>
    /// Follows the same pattern as ReadBorderAttributes: the first key sets all four settings at
    /// once, and each later key sets just one of them, every value going through
    /// ParseMeasurementToInches.
    /// </summary>
    internal static bool ReadMarginValues(NodeCursor cursor, FormattingSettings settings)
    {
        string name = cursor.ᜭ();
        if (name == null)
        {
            return false;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3588)))
        {
            settings.ᜁ(DocumentFormatHelper.ParseMeasurementToInches(cursor.ᜪ()));
            settings.ᜃ(DocumentFormatHelper.ParseMeasurementToInches(cursor.ᜪ()));
            settings.ᜂ(DocumentFormatHelper.ParseMeasurementToInches(cursor.ᜪ()));
            settings.ᜀ(DocumentFormatHelper.ParseMeasurementToInches(cursor.ᜪ()));
            return true;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3744)))
        {
            settings.ᜁ(DocumentFormatHelper.ParseMeasurementToInches(cursor.ᜪ()));
            return true;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3756)))
        {
            settings.ᜃ(DocumentFormatHelper.ParseMeasurementToInches(cursor.ᜪ()));
            return true;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3760)))
        {
            settings.ᜂ(DocumentFormatHelper.ParseMeasurementToInches(cursor.ᜪ()));
            return true;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3712)))
        {
            settings.ᜀ(DocumentFormatHelper.ParseMeasurementToInches(cursor.ᜪ()));
            return true;
        }

        return false;
    }

    /// <summary>
    /// Tries the coord-size keys first and the origin keys second; returns false only when neither
    /// matches.
    /// </summary>
    internal bool ReadCharacterAttribute(NodeCursor cursor, sprᷳ shape)
    {
        if (ReadCoordSize(cursor, shape))
        {
            return true;
        }

        return ReadCoordOrigin(cursor, shape);
    }

    /// <summary>
    /// Writes attributes 4129 and 4130, which ParsePositionValues later reads as the starting
    /// offsets it adds to.
    /// </summary>
    private static bool ReadCoordOrigin(NodeCursor cursor, sprᷳ shape)
    {
        string name = cursor.ᜭ();
        if (name == null)
        {
            return false;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3904)))
        {
            shape.SetAttr(4129, DocumentFormatHelper.ParseMeasurementToInches(cursor.ᜪ()));
            return true;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3892)))
        {
            shape.SetAttr(4130, DocumentFormatHelper.ParseMeasurementToInches(cursor.ᜪ()));
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reads the shape's current offsets (4129, 4130) and rotation (4) as starting values, adds
    /// what the string contributes, and writes all three back. An empty string leaves the shape
    /// unchanged. A part equal to the marker string takes the next two parts as x and y offsets.
    /// The rotation marker takes the next part in radians and adds its negated value in degrees;
    /// for example 1.5708 adds about -90.
    /// </summary>
    internal static void ParsePositionValues(sprᷳ shape, string value)
    {
        if (!CommonHelper.IsNotNullOrEmpty(value))
        {
            return;
        }

        // The chained replacements rewrite the input into one token form, so the split gives
        // marker parts followed by their value parts.
        string[] parts = value.Replace(StringItem.m1820(cbb.cbaf09x1430140140(3908)), "").Replace(StringItem.m1820(cbb.cbaf09x1430140140(3932)), StringItem.m1820(cbb.cbaf09x1430140140(3892))).Replace(StringItem.m1820(cbb.cbaf09x1430140140(3936)), StringItem.m1820(cbb.cbaf09x1430140140(3912))).Replace(StringItem.m1820(cbb.cbaf09x1430140140(3948)), StringItem.m1820(cbb.cbaf09x1430140140(3928))).Replace(StringItem.m1820(cbb.cbaf09x1430140140(3900)), StringItem.m1820(cbb.cbaf09x1430140140(3888))).Replace(StringItem.m1820(cbb.cbaf09x1430140140(3920)), StringItem.m1820(cbb.cbaf09x1430140140(3896))).Replace(StringItem.m1820(cbb.cbaf09x1430140140(3944)), StringItem.m1820(cbb.cbaf09x1430140140(3888)))
            .Split(PositionSeparators);
        double offsetX = shape.ᜐ(4129) == null ? 0.0 : (double)shape.ᜐ(4129);
        double offsetY = shape.ᜐ(4130) == null ? 0.0 : (double)shape.ᜐ(4130);
        // Attribute 4 holds rotation in fixed-point form, so it is converted to a double before
        // adding and converted back with DoubleToFixed at the end.
        double rotation = shape.ᜐ(4) == null ? 0.0 : UnitConverter.FixedToDouble((int)shape.ᜐ(4));
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i];
            if (!CommonHelper.IsNotNullOrEmpty(part))
            {
                continue;
            }

            if (part == StringItem.m1820(cbb.cbaf09x1430140140(3892)))
            {
                offsetX += DocumentFormatHelper.ParseMeasurementToInches(parts[++i]);
                offsetY += DocumentFormatHelper.ParseMeasurementToInches(parts[++i]);
            }
            else if (part == StringItem.m1820(cbb.cbaf09x1430140140(3912)))
            {
                rotation += -(180.0 * sprẬ.ParseDoubleOrZero(parts[++i])) / Math.PI;
            }
        }

        shape.SetAttr(4129, offsetX);
        shape.SetAttr(4130, offsetY);
        shape.SetAttr(4, UnitConverter.DoubleToFixed(rotation));
    }

    /// <summary>
    /// Besides setting attributes 4131 and 4132, this stores the values in coordWidth and
    /// coordHeight, which ParseShapeBounds uses as its reference ratio. These keys therefore have
    /// to be read before bounds for scaling to happen.
    /// </summary>
    private bool ReadCoordSize(NodeCursor cursor, sprᷳ shape)
    {
        string name = cursor.ᜭ();
        if (name == null)
        {
            return false;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3956)))
        {
            coordWidth = DocumentFormatHelper.ParseMeasurementToInches(cursor.ᜪ());
            shape.SetAttr(4131, coordWidth);
            return true;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3960)))
        {
            coordHeight = DocumentFormatHelper.ParseMeasurementToInches(cursor.ᜪ());
            shape.SetAttr(4132, coordHeight);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true when the key matches; no value is read and the shape is not modified.
    /// </summary>
    internal static bool ReadFlagAttribute(NodeCursor cursor, sprᷳ shape)
    {
        string name = cursor.ᜭ();
        if (name == null)
        {
            return false;
        }

        return name == StringItem.m1820(cbb.cbaf09x1430140140(3792)) || name == StringItem.m1820(cbb.cbaf09x1430140140(3792));
    }

    /// <summary>
    /// For its key, one value sets inline wrapping (4097) and another sets page-relative horizontal
    /// and vertical position (912, 914). It returns true even when the value matches neither.
    /// </summary>
    internal static bool ReadFloatingPosition(RtfDocumentReader reader, sprᷳ shape)
    {
        NodeCursor cursor = reader.CurrentToken;
        string name = cursor.ᜭ();
        if (name == null)
        {
            return false;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3828)))
        {
            if (cursor.ᜪ() == StringItem.m1820(cbb.cbaf09x1430140140(3860)))
            {
                shape.SetAttr(4097, WelriTec.Documents.TextWrappingStyle.Inline);
            }

            if (cursor.ᜪ() == StringItem.m1820(cbb.cbaf09x1430140140(3836)))
            {
                shape.SetAttr(912, WelriTec.RelativeHorizontalPosition.Page);
                shape.SetAttr(914, WelriTec.RelativeVerticalPosition.Page);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// ReadNamedValue is tried first, so its key only updates LastText and never reaches the shape
    /// checks below.
    /// </summary>
    internal static bool ReadDimensionAttribute(RtfDocumentReader reader, sprᷳ shape)
    {
        NodeCursor cursor = reader.CurrentToken;
        if (reader.ReadNamedValue(cursor))
        {
            return true;
        }

        string name = cursor.ᜭ();
        if (name == null)
        {
            return false;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3180)))
        {
            shape.SetAttr(4154, (long)cursor.ᜩ());
            return true;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3304)))
        {
            // Writes the same fixed-point attribute 4 that ParsePositionValues reads and adds its
            // rotation to.
            shape.SetAttr(4, UnitConverter.DoubleToFixed((double)DocumentFormatHelper.ParseMatchedSize(cursor.ᜪ(), shape)));
            return true;
        }

        return false;
    }

    internal static bool ReadTextAttribute(NodeCursor cursor, LabeledItem item)
    {
        string name = cursor.ᜭ();
        if (name == null)
        {
            return false;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3564)))
        {
            // The title is sanitized and then passed through ValueConverter2.ᜄ, while the caption
            // below is stored as read.
            item.SetTitle(ValueConverter2.ᜄ(DocumentFormatHelper.SanitizeIdentifier(cursor.ᜪ())));
            return true;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3568)))
        {
            item.SetCaption(cursor.ᜪ());
            return true;
        }

        return false;
    }

    /// <summary>
    /// Stores the sanitized value in LastText, where later code that reads LastText can pick it up.
    /// </summary>
    internal bool ReadNamedValue(NodeCursor cursor)
    {
        if (cursor.ᜭ() == StringItem.m1820(cbb.cbaf09x1430140140(3140)))
        {
            LastText = DocumentFormatHelper.SanitizeIdentifier(cursor.ᜪ());
            return true;
        }

        return false;
    }

    /// <summary>
    /// Both inset readers are tried first. Only a third key sets one value on all four dimensions
    /// and switches on every related flag.
    /// </summary>
    internal static bool ReadLineStyle(NodeCursor cursor, spr⁀ options)
    {
        if (ReadInsets(cursor, options.ᜁ()))
        {
            return true;
        }

        if (ReadInsets(cursor, options.ᜀ()))
        {
            return true;
        }

        if (cursor.ᜭ() != StringItem.m1820(cbb.cbaf09x1430140140(3172)))
        {
            return false;
        }

        double value = DocumentFormatHelper.ParseMeasurementToInches(cursor.ᜪ());
        options.ᜁ().Width = value;
        options.ᜁ().Height = value;
        options.ᜀ().ᜁ(value);
        options.ᜀ().ᜀ(value);
        options.ᜀ().ᜀ(true);
        options.ᜀ().ᜁ(true);
        options.ᜁ().IsLocked = true;
        options.ᜁ().IsVisible = true;
        return true;
    }

    /// <summary>
    /// Dispatches one construct into target. Plain shapes are refused, but shape groups can take
    /// content. When target is a body and the key belongs to the listed set, content is redirected
    /// into a paragraph. Returns true for handled keys, including a few that are consumed without
    /// any action.
    /// </summary>
    internal static bool InsertFormattedObject(RtfDocumentReader reader, WelriTec.DocumentObject target, WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.Style style)
    {
        if (target is WelriTec.Fields.ShapeObject && !(target is WelriTec.Fields.ShapeGroup))
        {
            return false;
        }

        NodeCursor cursor = reader.CurrentToken;
        WelriTec.DocumentObject container = target;
        string kind = cursor.ᜣ();
        string name = cursor.ᜭ();
        // These keys describe paragraph-level content, which cannot sit directly in a body, so the
        // container is switched to a paragraph.
        if (target is WelriTec.Body
            && ((kind == StringItem.m1820(cbb.cbaf09x1430140140(3648)) && name == StringItem.m1820(cbb.cbaf09x1430140140(3600)))
                || name == StringItem.m1820(cbb.cbaf09x1430140140(3144))
                || name == StringItem.m1820(cbb.cbaf09x1430140140(3720))
                || name == StringItem.m1820(cbb.cbaf09x1430140140(3404))
                || name == StringItem.m1820(cbb.cbaf09x1430140140(3292))
                || name == StringItem.m1820(cbb.cbaf09x1430140140(3340))
                || name == StringItem.m1820(cbb.cbaf09x1430140140(3368))
                || name == StringItem.m1820(cbb.cbaf09x1430140140(3316))
                || name == StringItem.m1820(cbb.cbaf09x1430140140(3556))
                || name == StringItem.m1820(cbb.cbaf09x1430140140(3580))
                || name == StringItem.m1820(cbb.cbaf09x1430140140(3548))
                || name == StringItem.m1820(cbb.cbaf09x1430140140(3528))
                || name == StringItem.m1820(cbb.cbaf09x1430140140(3540))
                || name == StringItem.m1820(cbb.cbaf09x1430140140(3508))
                || name == StringItem.m1820(cbb.cbaf09x1430140140(3588))
                || name == StringItem.m1820(cbb.cbaf09x1430140140(3572))))
        {
            // The most recently tracked paragraph is used first. Otherwise the body's last
            // paragraph is used, and when the body has none a new one is appended and tracked so
            // later calls reuse it.
            if (reader.Paragraphs.Count != 0)
            {
                container = (WelriTec.Documents.Paragraph)reader.Paragraphs[reader.Paragraphs.Count - 1];
            }
            else
            {
                WelriTec.Body body = (WelriTec.Body)target;
                if (body.LastParagraph == null)
                {
                    ((WelriTec.DocumentObject)body).ᜀ((WelriTec.Interface.IDocumentObject)new WelriTec.Documents.Paragraph(reader.TargetDocument));
                    reader.Paragraphs.Add(body.LastParagraph);
                }

                container = body.LastParagraph;
            }
        }

        string element = cursor.ᜭ();
        if (element == null)
        {
            return false;
        }

        if (element == StringItem.m1820(cbb.cbaf09x1430140140(3768)))
        {
            ShapeGroupWriter.WriteShapeGroup(reader, container, format);
            return true;
        }

        if (element == StringItem.m1820(cbb.cbaf09x1430140140(3732)))
        {
            return ReadParagraph(reader, container);
        }

        if (element == StringItem.m1820(cbb.cbaf09x1430140140(3152)))
        {
            RtfParagraphFormatter.ᜀ(reader, container, format);
            return true;
        }

        if (element == StringItem.m1820(cbb.cbaf09x1430140140(3760)))
        {
            RtfSectionFormatter.ᜀ(reader, container, format, style);
            return true;
        }

        if (element == StringItem.m1820(cbb.cbaf09x1430140140(3736)))
        {
            sprᵴ.AddLineShape(reader, container, format);
            return true;
        }

        if (element == StringItem.m1820(cbb.cbaf09x1430140140(3728)))
        {
            ConnectorShapeBuilder.AddConnectorShape(reader, container, format);
            return true;
        }

        // IsInitialized is true only while the builder runs and is set back to false once it
        // returns normally, so code called from the builder can tell it is inside this dispatch.
        if (element == StringItem.m1820(cbb.cbaf09x1430140140(3180)))
        {
            reader.IsInitialized = true;
            RtfShapeFormatter.ᜀ(reader, container, format);
            reader.IsInitialized = false;
            return true;
        }

        if (element == StringItem.m1820(cbb.cbaf09x1430140140(3852))
            || element == StringItem.m1820(cbb.cbaf09x1430140140(3252)))
        {
            reader.IsInitialized = true;
            RtfCharFormatter.ᜀ(reader, container, format);
            reader.IsInitialized = false;
            return true;
        }

        if (element == StringItem.m1820(cbb.cbaf09x1430140140(3132))
            || element == StringItem.m1820(cbb.cbaf09x1430140140(3148))
            || element == StringItem.m1820(cbb.cbaf09x1430140140(3748)))
        {
            reader.IsInitialized = true;
            RtfBookmarkBuilder bookmarkBuilder = new RtfBookmarkBuilder();
            // The builder's flag comes from comparing the cursor's key with one fixed string, so
            // it differs between the three keys that share this branch.
            bookmarkBuilder.ᜀ(cursor.ᜭ() == StringItem.m1820(cbb.cbaf09x1430140140(3144)));
            bookmarkBuilder.ᜀ(reader, container, format);
            reader.IsInitialized = false;
            return true;
        }

        if (element == StringItem.m1820(cbb.cbaf09x1430140140(3756)))
        {
            reader.IsInitialized = true;
            RtfStyleBuilder styleBuilder = new RtfStyleBuilder();
            styleBuilder.ᜀ(reader, container, format);
            reader.IsInitialized = false;
            return true;
        }

        // These keys are accepted and reported as handled, but nothing is built for them.
        if (element == StringItem.m1820(cbb.cbaf09x1430140140(3764))
            || element == StringItem.m1820(cbb.cbaf09x1430140140(3176))
            || element == StringItem.m1820(cbb.cbaf09x1430140140(3860))
            || element == StringItem.m1820(cbb.cbaf09x1430140140(3156)))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Copies cursor.ᜢ() into shape attribute 897 when the key matches.
    /// </summary>
    internal bool ReadFontAttribute(sprᷳ shape)
    {
        NodeCursor cursor = CurrentToken;
        if (cursor.ᜭ() == StringItem.m1820(cbb.cbaf09x1430140140(3144)))
        {
            shape.SetAttr(897, cursor.ᜢ());
            return true;
        }

        return false;
    }

    /// <summary>
    /// First collects a style name (with its leading marker stripped) and an id from the cursor's
    /// pairs, and exposes them through CurrentStyleName and CurrentStyleId. While the nested
    /// elements are formatted, RtfParagraphFormatter can read both values. They are cleared to null
    /// afterwards.
    /// </summary>
    private static bool ReadParagraph(RtfDocumentReader reader, WelriTec.DocumentObject target)
    {
        NodeCursor cursor = reader.CurrentToken;
        if (cursor.ᜣ() != StringItem.m1820(cbb.cbaf09x1430140140(3144)))
        {
            return false;
        }

        string styleName = "";
        string styleId = "";
        while (cursor.ᜧ())
        {
            string name = cursor.ᜭ();
            if (name == StringItem.m1820(cbb.cbaf09x1430140140(3720)))
            {
                styleName = DocumentFormatHelper.StripLeadingMarker(cursor.ᜪ());
            }
            else if (name == StringItem.m1820(cbb.cbaf09x1430140140(3144)))
            {
                styleId = cursor.ᜪ();
            }
        }

        reader.CurrentStyleName = styleName;
        reader.CurrentStyleId = styleId;
        // Matching elements are formatted into target with no character format; any other element
        // is passed to cursor.ᜂ() so the loop can move on.
        while (cursor.ᜃ(StringItem.m1820(cbb.cbaf09x1430140140(3144))))
        {
            if (cursor.ᜭ() == StringItem.m1820(cbb.cbaf09x1430140140(3144)))
            {
                RtfParagraphFormatter.ᜀ(reader, target, (WelriTec.Formatting.CharacterFormat)null);
            }
            else
            {
                cursor.ᜂ();
            }
        }

        reader.CurrentStyleName = null;
        reader.CurrentStyleId = null;
        return true;
    }

    /// <summary>
    /// Parses up to four integers into left, top, right and bottom, derives width and height, and
    /// may stretch one of them to match the coord-size ratio. For example "10 20 110 70" gives
    /// width 100 and height 50, a ratio of 2. With a coord ratio of 3 and scaleWidth set, width
    /// becomes 300 and ScaleFactor becomes 3. Attributes 4125 to 4128 receive left, top, width and
    /// height.
    /// </summary>
    internal static void ParseShapeBounds(RtfDocumentReader reader, string value, bool scaleWidth, bool scaleHeight, sprᷳ shape)
    {
        IsScaledWidth = false;
        IsScaledHeight = false;
        ScaleFactor = 1.0;
        if (!CommonHelper.IsNotNullOrEmpty(value))
        {
            return;
        }

        string[] parts = value.Trim().Split(' ');
        int[] bounds = new int[4];
        // Missing parts leave zeros in bounds. An unparsable part returns after the statics were
        // reset but before the shape is touched.
        for (int i = 0; i < parts.Length && i < 4; i++)
        {
            int number = sprẬ.ParseIntegerInvariant(parts[i]);
            if (number == int.MinValue)
            {
                return;
            }

            bounds[i] = number;
        }

        int width = bounds[2] - bounds[0];
        int height = bounds[3] - bounds[1];
        ShapeRight = bounds[2];
        ShapeBottom = bounds[3];
        // A zero or negative height skips scaling entirely, which also avoids dividing by zero.
        if (height > 0)
        {
            double ratio = (double)width / (double)height;
            double coordRatio = reader.CoordWidth / reader.CoordHeight;
            // Only one direction grows: the width grows when the box is narrower than the coord
            // ratio, and the height grows when it is wider. Each needs its own flag from the
            // caller.
            if (scaleWidth && ratio < coordRatio)
            {
                width = (int)(width * coordRatio);
                ScaleFactor = coordRatio;
                IsScaledWidth = true;
            }

            if (scaleHeight && ratio > coordRatio)
            {
                height = (int)(height / coordRatio);
                ScaleFactor = coordRatio;
                IsScaledHeight = true;
            }
        }

        // When IsWithinSafeLimit accepts the size, both dimensions are rescaled by the factor
        // UpdateScaleFactor computed from them.
        if (DocumentFormatHelper.IsWithinSafeLimit(width, height))
        {
            DocumentFormatHelper.UpdateScaleFactor(width, height);
            width = DocumentFormatHelper.ScaleByFactor(width);
            height = DocumentFormatHelper.ScaleByFactor(height);
        }

        shape.SetAttr(4125, bounds[0]);
        shape.SetAttr(4126, bounds[1]);
        shape.SetAttr(4127, width);
        shape.SetAttr(4128, height);
    }

    /// <summary>
    /// One key writes paragraph content into the shape, passing the current key along; another
    /// imports a list style with no extra context.
    /// </summary>
    internal static bool ReadShapeBody(RtfDocumentReader reader, WelriTec.Fields.ShapeObject shape)
    {
        NodeCursor cursor = reader.CurrentToken;
        string name = cursor.ᜭ();
        if (name == null)
        {
            return false;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3132)))
        {
            ParagraphWriter.ᜀ(reader, cursor.ᜭ(), (WelriTec.DocumentObject)shape);
            return true;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3384)))
        {
            sprᶕ.ImportListStyle(reader, shape, null);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Each key stores one value and sets its own flag; ᜁ(value) is paired with ᜀ(true), and
    /// ᜀ(value) with ᜁ(true).
    /// </summary>
    private static bool ReadInsets(NodeCursor cursor, spr᷸ insets)
    {
        string name = cursor.ᜭ();
        if (name == null)
        {
            return false;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3128)))
        {
            insets.ᜁ(DocumentFormatHelper.ParseMeasurementToInches(cursor.ᜪ()));
            insets.ᜀ(true);
            return true;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3380)))
        {
            insets.ᜀ(DocumentFormatHelper.ParseMeasurementToInches(cursor.ᜪ()));
            insets.ᜁ(true);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same two keys as the overload above, here mapped to Width plus IsLocked and Height plus
    /// IsVisible.
    /// </summary>
    private static bool ReadInsets(NodeCursor cursor, ShapeLayout2 layout)
    {
        string name = cursor.ᜭ();
        if (name == null)
        {
            return false;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3380)))
        {
            layout.Width = DocumentFormatHelper.ParseMeasurementToInches(cursor.ᜪ());
            layout.IsLocked = true;
            return true;
        }

        if (name == StringItem.m1820(cbb.cbaf09x1430140140(3128)))
        {
            layout.Height = DocumentFormatHelper.ParseMeasurementToInches(cursor.ᜪ());
            layout.IsVisible = true;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Picks which of three style collections to walk from the two flags. For each character node
    /// with a positive flq() and no value for attribute 190, it follows the base chain to find a
    /// font size, then stores that size scaled by flq() percent. With a base size of 24 and flq() =
    /// 150 the result is 36; if no base sets 190, the default 20 gives 30.
    /// </summary>
    internal void ApplyParagraphState(bool fromStyles, bool fromPrimary)
    {
        int count = styleTable.ᜁ();
        if (!fromStyles)
        {
            count = styleTable.ᜀ();
        }
        else if (fromPrimary)
        {
            count = styleTable.PrimaryCount;
        }

        for (int index = 0; index < count; index++)
        {
            LabeledItem item;
            if (!fromStyles)
            {
                item = styleTable.ᜂ(index);
            }
            else if (fromPrimary)
            {
                item = styleTable.ᜀ(index);
            }
            else
            {
                item = styleTable.ᜁ(index);
            }

            CharacterNode node = item as CharacterNode;
            // Nodes with no format, a non-positive percentage, or an explicit size already are
            // left untouched.
            if (node == null || node.flq() <= 0d || node.flp() == null || node.flp().HasValue(190))
            {
                continue;
            }

            int fontSize = -1;
            string styleId = node.cla();
            // The loop ends on a missing base, on a base with an empty title, or once a size is
            // found.
            while (true)
            {
                CharacterNode baseNode = (CharacterNode)styleTable.ᜀ(styleId, node.cky());
                if (baseNode == null)
                {
                    break;
                }

                if (baseNode.flp() != null && baseNode.flp().HasValue(190))
                {
                    fontSize = (int)baseNode.flp().FontSize;
                    styleId = null;
                }
                else
                {
                    // When the current id equals this fixed string, the next lookup is made with
                    // null instead of following the base's own id.
                    styleId = styleId == StringItem.m1820(cbb.cbaf09x1430140140(3524)) ? null : baseNode.cla();
                }

                string title = baseNode.Title;
                if (!CommonHelper.IsNotNullOrEmpty(title) || fontSize != -1)
                {
                    break;
                }
            }

            if (fontSize == -1)
            {
                fontSize = 20;
            }

            // The product is divided by 100 and rounded to an integer before being stored as a
            // float.
            node.flp().SetAttr(190, (float)sprἒ.RoundToInt(fontSize * node.flq() / 100d));
        }
    }

    internal static void ResetParagraphStyle(WelriTec.Fields.ParagraphBase paragraph, WelriTec.Documents.Style style)
    {
    }

    /// <summary>
    /// Returns true at the first element the scan finds under this key, skipping others with
    /// cursor.ᜂ(); returns false if the scan ends without one.
    /// </summary>
    internal static bool HasRtfSignature(Stream stream)
    {
        NodeCursor cursor = new NodeCursor(stream);
        while (cursor.ᜃ(StringItem.m1820(cbb.cbaf09x1430140140(3144))))
        {
            if (cursor.ᜭ() == StringItem.m1820(cbb.cbaf09x1430140140(3144)))
            {
                return true;
            }

            cursor.ᜂ();
        }

        return false;
    }

    /// <summary>
    /// Needs a second matching element after the first before it returns true.
    /// </summary>
    internal static bool HasDocumentMarker(Stream stream)
    {
        NodeCursor cursor = new NodeCursor(stream);
        while (cursor.ᜃ(StringItem.m1820(cbb.cbaf09x1430140140(3144))))
        {
            if (cursor.ᜭ() == StringItem.m1820(cbb.cbaf09x1430140140(3144)))
            {
                while (cursor.ᜃ(StringItem.m1820(cbb.cbaf09x1430140140(3144))))
                {
                    if (cursor.ᜭ() == StringItem.m1820(cbb.cbaf09x1430140140(3144)))
                    {
                        return true;
                    }

                    cursor.ᜂ();
                }
            }
            else
            {
                cursor.ᜂ();
            }
        }

        return false;
    }

    /// <summary>
    /// Decides from the first line alone; an empty stream or a line that matches neither check
    /// gives FileFormat.Auto.
    /// </summary>
    internal static WelriTec.FileFormat DetectFileFormat(Stream stream)
    {
        StreamReader streamReader = new StreamReader(stream);
        string line = streamReader.ReadLine();
        if (line == null)
        {
            return WelriTec.FileFormat.Auto;
        }

        if (line == StringItem.m1820(cbb.cbaf09x1430140140(3144)))
        {
            return WelriTec.FileFormat.Odt;
        }

        if (line == StringItem.m1820(cbb.cbaf09x1430140140(3144)))
        {
            return WelriTec.FileFormat.Ott;
        }

        return WelriTec.FileFormat.Auto;
    }

    /// <summary>
    /// Places a shape in the last tracked paragraph, or directly in a non-body parent. Failing
    /// both, it creates a paragraph, tracks it, and appends it to the parent when there is one; a
    /// null parent leaves the new paragraph tracked but unattached.
    /// </summary>
    internal void AddShapeParagraph(WelriTec.DocumentObject parent, WelriTec.Fields.ShapeObject shape)
    {
        if (paragraphs.Count > 0)
        {
            AddShapeContent(shape, (WelriTec.Documents.Paragraph)paragraphs[paragraphs.Count - 1]);
            return;
        }

        if (!(parent is WelriTec.Body) && parent != null)
        {
            AddShapeContent(shape, parent);
            return;
        }

        WelriTec.Documents.Paragraph paragraph = new WelriTec.Documents.Paragraph(document);
        AddShapeContent(shape, paragraph);
        paragraphs.Add(paragraph);
        if (parent != null)
        {
            parent.ᜀ((WelriTec.Interface.IDocumentObject)(WelriTec.Documents.Paragraph)paragraphs[paragraphs.Count - 1]);
        }
    }

    /// <summary>
    /// Images add their ImageData and text boxes their InternerTextbox instead of the shape object;
    /// every other shape type is added as the shape itself.
    /// </summary>
    internal void AddShapeContent(WelriTec.Fields.ShapeObject shape, WelriTec.DocumentObject container)
    {
        WelriTec.Documents.ShapeType shapeType = shape.ShapeType;
        if (shapeType == WelriTec.Documents.ShapeType.Image)
        {
            container.ᜀ((WelriTec.Interface.IDocumentObject)shape.ImageData);
        }
        else if (shapeType == WelriTec.Documents.ShapeType.TextBox)
        {
            container.ᜀ((WelriTec.Interface.IDocumentObject)shape.InternerTextbox);
        }
        else
        {
            container.ᜀ((WelriTec.Interface.IDocumentObject)shape);
        }
    }

    internal WelriTec.Document TargetDocument
    {
        get { return document; }
    }

    internal DocumentArchive InputBuffer
    {
        get { return archive; }
    }

    /// <summary>
    /// Has to be set before any helper that reads reader.CurrentToken is called.
    /// </summary>
    internal NodeCursor CurrentToken
    {
        get { return currentToken; }
        set { currentToken = value; }
    }

    internal sprṎ StyleTable
    {
        get { return styleTable; }
    }

    internal NamedItemList SectionList
    {
        get { return sectionList; }
    }

    internal RtfPropertyMap PropertyMap
    {
        get { return propertyMap; }
    }

    internal string LastText
    {
        get { return lastText; }
        set { lastText = value; }
    }

    internal bool IsInTable
    {
        get { return isInTable; }
        set { isInTable = value; }
    }

    internal bool IsFieldResult
    {
        get { return isFieldResult; }
        set { isFieldResult = value; }
    }

    internal int ListLevel
    {
        get { return listLevel; }
        set { listLevel = value; }
    }

    internal int LastParagraphIndex
    {
        get { return lastParagraphIndex; }
        set { lastParagraphIndex = value; }
    }

    internal string CurrentFontName
    {
        get { return currentFontName; }
        set { currentFontName = value; }
    }

    internal Hashtable Registry
    {
        get { return registry; }
    }

    internal Stack StateStack
    {
        get { return stateStack; }
    }

    internal bool IsHeaderPart
    {
        get { return isHeaderPart; }
        set { isHeaderPart = value; }
    }

    internal bool HasRowEnd
    {
        get { return hasRowEnd; }
        set { hasRowEnd = value; }
    }

    internal bool IsHidden
    {
        get { return isHidden; }
        set { isHidden = value; }
    }

    /// <summary>
    /// Replacing the list changes which paragraph later shape and body content is redirected into.
    /// </summary>
    internal ArrayList Paragraphs
    {
        get { return paragraphs; }
        set { paragraphs = value; }
    }

    internal ParagraphBreak ListInfo
    {
        get { return listInfo; }
        set { listInfo = value; }
    }

    internal bool IsPendingBreak
    {
        get { return isPendingBreak; }
        set { isPendingBreak = value; }
    }

    internal bool IsProtected
    {
        get { return isProtected; }
        set { isProtected = value; }
    }

    internal bool IsFormProtected
    {
        get { return isFormProtected; }
        set { isFormProtected = value; }
    }

    private double CoordHeight
    {
        get { return coordHeight; }
    }

    /// <summary>
    /// NaN until ReadCoordSize runs; ParseShapeBounds is its only reader.
    /// </summary>
    private double CoordWidth
    {
        get { return coordWidth; }
    }

    internal string CurrentStyleName
    {
        get { return currentStyleName; }
        set { currentStyleName = value; }
    }

    internal string CurrentStyleId
    {
        get { return currentStyleId; }
        set { currentStyleId = value; }
    }

    internal ImportState FieldInfo
    {
        get { return fieldInfo; }
        set { fieldInfo = value; }
    }

    public Hashtable Lookup
    {
        get { return lookup; }
    }

    /// <summary>
    /// True only while InsertFormattedObject is running one of its builders.
    /// </summary>
    public bool IsInitialized
    {
        get { return isInitialized; }
        set { isInitialized = value; }
    }

    public int SectionIndex
    {
        get { return sectionIndex; }
        set { sectionIndex = value; }
    }

    internal bool IsEnabled
    {
        get { return isEnabled; }
        set { isEnabled = value; }
    }

    public int RowIndex
    {
        get { return rowIndex; }
        set { rowIndex = value; }
    }

    internal Hashtable ShapeTable
    {
        get { return shapeTable; }
        set { shapeTable = value; }
    }

    internal INamedStyleList Context
    {
        get { return context; }
        set { context = value; }
    }
}
