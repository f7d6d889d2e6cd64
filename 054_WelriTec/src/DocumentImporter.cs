/*
 * Builds a WelriTec.Document from a markup stream and holds the parse state that many separate
 * writer and reader classes share through this object's accessors. The constructor clears the
 * target's sections, and BuildDocument then hands the importer in a fixed order to several passes,
 * adds a default section if a keyed lookup fails, and finishes protection and section settings.
 * The static and instance Read* helpers all follow one contract: compare the key from reader.ᜭ()
 * with known keys, write the parsed value onto a shape, format or target, and return true only
 * when they consumed it, so callers can chain them until one claims the attribute. DispatchElement
 * uses a lazily built key-to-index table to route each child element to a writer, and sends
 * body-level content to the most recent paragraph so it never lands directly in a Body.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal class DocumentImporter
{
    /// <summary>
    /// Built from the constructor's stream and only handed out through Reader(); nothing in this
    /// class reads from it directly.
    /// </summary>
    private readonly RawStreamReader rawReader;

    private readonly WelriTec.Document document;

    /// <summary>
    /// Not set by the constructor, so it stays null until TokenizerSetter runs. Every helper that
    /// calls importer.Tokenizer() needs it set first.
    /// </summary>
    private AttributeReader tokenizer;

    /// <summary>
    /// Paragraphs created during the import. The last entry is where DispatchElement and
    /// AppendShapeContent put body-level content, so its order matters.
    /// </summary>
    private ArrayList paragraphList;

    /// <summary>
    /// BuildDocument calls ᜂ() on it first, CreateDefaultSection registers a style item with it,
    /// and ApplyStyleChanges walks its items by index and looks up parents by name.
    /// </summary>
    private readonly sprṌ elementFactory;

    /// <summary>
    /// Holds Run entries. BuildDocument clears it, and its keyed lookup returning null is what
    /// triggers CreateDefaultSection.
    /// </summary>
    private readonly RunSectionCollection sections;

    private readonly ResourceStore resources;

    private ParserState activeState;

    private readonly Stack stateStack = new Stack();

    private readonly Hashtable bookmarkTable = new Hashtable();

    private readonly Hashtable referenceTable = new Hashtable();

    private string currentText;

    private bool isFloating;

    private bool isLocked;

    private bool isHidden;

    private bool isInsideTable;

    private bool isInline;

    private bool isEmpty;

    /// <summary>
    /// Starts at 1, not 0, so code reading ListLevel() before any setter sees level 1.
    /// </summary>
    private int listLevel;

    /// <summary>
    /// Starts at -1 so that the first increment by a caller gives depth 0.
    /// </summary>
    private int blockDepth;

    /// <summary>
    /// coordWidth and coordHeight stay NaN until ReadCoordSize stores them, and they are never
    /// reset between shapes. ApplyShapeBounds divides one by the other, so a shape read without
    /// them either skips scaling (NaN ratio) or uses a previous shape's values.
    /// </summary>
    private double coordWidth;

    private double coordHeight;

    private string pendingText;

    private bool isNewPage;

    /// <summary>
    /// When true at the end of BuildDocument, the document is switched to form-field-only
    /// protection and the per-section flag is set.
    /// </summary>
    private bool isFieldOpen;

    private string currentStyleName;

    /// <summary>
    /// Holds a value only while ReadBookmarkReference processes its children; it is set back to
    /// null afterwards.
    /// </summary>
    private string bookmarkName;

    private TableContext tableState;

    /// <summary>
    /// DispatchElement sets it to true only for the duration of certain writer calls and to false
    /// after they return, so writers can tell they are running inside that dispatch.
    /// </summary>
    private bool isSuppressed;

    private int paragraphIndex;

    /// <summary>
    /// Defaults to true, unlike the other flags, which start false.
    /// </summary>
    private bool isEnabled = true;

    private int rowSpan;

    private Hashtable propertyTable;

    private ListDefinition renderer;

    internal WelriTec.Fields.Field CurrentField;

    internal Hashtable AttributeMap = new Hashtable();

    /// <summary>
    /// LastBoundsWidth and LastBoundsHeight get the third and fourth raw bounds numbers (right and
    /// bottom coordinates), not the computed width and height. Being static, they are shared by
    /// every importer instance.
    /// </summary>
    internal static int LastBoundsWidth;

    internal static int LastBoundsHeight;

    /// <summary>
    /// ScaleFactor and the two Has*Scale flags are reset at the start of every ApplyShapeBounds
    /// call, so they describe only the most recent shape. Being static, they are shared across
    /// instances.
    /// </summary>
    internal static double ScaleFactor = 1.0;

    internal static bool HasWidthScale;

    internal static bool HasHeightScale;

    /// <summary>
    /// ParseTransform splits the rewritten transform string on these three characters, so keywords
    /// and operands end up as separate array parts.
    /// </summary>
    private static readonly char[] TransformSeparators = new char[] { '(', ')', '|' };

    internal static string SharedKey;

    /// <summary>
    /// The target document's existing sections are discarded here rather than in BuildDocument, so
    /// constructing an importer changes the document even if BuildDocument is never called.
    /// </summary>
    internal DocumentImporter(Stream stream, WelriTec.Document targetDocument)
    {
        paragraphList = new ArrayList();
        elementFactory = new sprṌ();
        sections = new RunSectionCollection();
        resources = new ResourceStore();
        rawReader = new RawStreamReader(stream);
        document = targetDocument;
        document.Sections.Clear();
        paragraphIndex = 0;
        listLevel = 1;
        // These starting values are the rule the accessors rely on: paragraph index 0, list level
        // 1, block depth -1, and unknown coordinate size (NaN).
        blockDepth = -1;
        coordWidth = double.NaN;
        coordHeight = double.NaN;
    }

    /// <summary>
    /// Runs the whole import. The factory and section list are reset first, settings are applied,
    /// and then the importer is passed to each pass in this order, so later passes see the state
    /// earlier ones left. Field resolution runs only after a default section is guaranteed to
    /// exist.
    /// </summary>
    internal void BuildDocument()
    {
        this.ElementFactoryProperty().ᜂ();
        this.SectionListProperty().Clear();
        // Overwrites the document setting before any pass runs, so a pass can still replace it.
        document.Settings.izc = 1134f;
        document.Settings.ᜀ(false);
        DocumentDefaults.ᜁ(this);
        FontMapper.ᜄ(this);
        spr᳴.ᜅ(this);
        TemplateLoader.ᜀ(this);
        // A null result means no entry exists under this key, so a default section is created
        // before FieldResolver needs one.
        if (this.SectionListProperty().ᜀ(WelriTec.BookmarkStart.b("", 19)) == null)
        {
            this.CreateDefaultSection();
        }
        FieldResolver.ᜅ(this);
        if (this.isFieldOpen)
        {
            this.document.EnforceDocProt = true;
            this.document.ProtectionType = WelriTec.ProtectionType.AllowOnlyFormFields;
        }
        // Runs once for every section in the finished document.
        foreach (WelriTec.Section section in this.document.Sections)
        {
            // A section gets the flag only when its SectPr has no value for key 2390, so a value
            // set explicitly during parsing is kept.
            if (this.isFieldOpen && section.SectPr.ᜐ(2390) == null)
            {
                section.SectPr.ᜈ(true);
            }
            // Every section except the last gets an extra empty paragraph appended to its body.
            if (!section.IsLastChild)
            {
                section.Body.Paragraphs.Add(new WelriTec.Documents.Paragraph(this.document));
            }
        }
    }

    /// <summary>
    /// The style item and the Run get the same key, and the Run takes the style's title and a new
    /// Section, so the section entry and its style stay linked by name when added to the section
    /// list.
    /// </summary>
    private void CreateDefaultSection()
    {
        sprḟ defaultStyle = new sprḟ();
        defaultStyle.ᜊ(WelriTec.BookmarkStart.b("", 6));
        elementFactory.ᜀ((TitledItem)defaultStyle, false, true);
        Run run = new Run();
        run.ᜊ(WelriTec.BookmarkStart.b("", 6));
        run.ᜁ(defaultStyle.Title());
        run.ᜀ(new WelriTec.Section(document));
        sections.Add(run);
    }

    /// <summary>
    /// Returns false when there is no key or it matches neither branch. In the first branch, each
    /// reader.ᜪ() comparison is made separately, so the true and false cases for attribute 1060 can
    /// both be applied in one call, and the later one wins. info.ᜁ mirrors whatever was last
    /// written to 1060.
    /// </summary>
    internal static bool ReadParagraphFormat(AttributeReader reader, FieldInfo2 info, WelriTec.Formatting.ParagraphFormat format)
    {
        string text = reader.ᜭ();
        if (text == null)
        {
            return false;
        }
        if (text == WelriTec.BookmarkStart.b("", 5))
        {
            if (reader.ᜪ() == WelriTec.BookmarkStart.b("", 5))
            {
                format.SetAttr(1060, true);
                info.ᜁ(true);
            }
            if (reader.ᜪ() == WelriTec.BookmarkStart.b("", 5))
            {
                format.SetAttr(1060, false);
                info.ᜁ(false);
            }
            info.ᜂ(reader.ᜪ() == WelriTec.BookmarkStart.b("", 5));
            return true;
        }
        if (text == WelriTec.BookmarkStart.b("", 5))
        {
            info.ᜀ(reader.ᜪ() == WelriTec.BookmarkStart.b("", 5));
            info.ᜄ(reader.ᜪ() == WelriTec.BookmarkStart.b("", 5));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each border setter receives BorderMapper.ᜀ of the getter paired with it. The four-value
    /// branch uses the same pairs as the single-side branches, in the order ᜂ, ᜀ, ᜃ, ᜁ, so any
    /// change must keep them in step.
    /// </summary>
    internal static bool ReadTextAttributes(AttributeReader reader, CellBorderSource source)
    {
        string text = reader.ᜭ();
        if (text == null)
        {
            return false;
        }
        if (text == WelriTec.BookmarkStart.b("", 17))
        {
            source.ᜂ(BorderMapper.ᜀ(source.ᜁ(), reader.ᜪ()));
            source.ᜀ(BorderMapper.ᜀ(source.ᜃ(), reader.ᜪ()));
            source.ᜃ(BorderMapper.ᜀ(source.ᜂ(), reader.ᜪ()));
            source.ᜁ(BorderMapper.ᜀ(source.ᜀ(), reader.ᜪ()));
            return true;
        }
        if (text == WelriTec.BookmarkStart.b("", 17))
        {
            source.ᜂ(BorderMapper.ᜀ(source.ᜁ(), reader.ᜪ()));
            return true;
        }
        if (text == WelriTec.BookmarkStart.b("", 17))
        {
            source.ᜀ(BorderMapper.ᜀ(source.ᜃ(), reader.ᜪ()));
            return true;
        }
        if (text == WelriTec.BookmarkStart.b("", 17))
        {
            source.ᜃ(BorderMapper.ᜀ(source.ᜂ(), reader.ᜪ()));
            return true;
        }
        if (text == WelriTec.BookmarkStart.b("", 17))
        {
            source.ᜁ(BorderMapper.ᜀ(source.ᜀ(), reader.ᜪ()));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same layout as ReadTextAttributes but with lengths. The first branch reads four values into
    /// ᜁ, ᜃ, ᜂ and ᜀ in that order, and each single branch sets one of them, each value passing
    /// through ParseLengthToPoints.
    /// </summary>
    internal static bool ReadSpacingValues(AttributeReader reader, BorderSet borders)
    {
        string text = reader.ᜭ();
        if (text == null)
        {
            return false;
        }
        if (text == WelriTec.BookmarkStart.b("", 17))
        {
            borders.ᜁ(DocumentFormatHelper.ParseLengthToPoints(reader.ᜪ()));
            borders.ᜃ(DocumentFormatHelper.ParseLengthToPoints(reader.ᜪ()));
            borders.ᜂ(DocumentFormatHelper.ParseLengthToPoints(reader.ᜪ()));
            borders.ᜀ(DocumentFormatHelper.ParseLengthToPoints(reader.ᜪ()));
            return true;
        }
        if (text == WelriTec.BookmarkStart.b("", 17))
        {
            borders.ᜁ(DocumentFormatHelper.ParseLengthToPoints(reader.ᜪ()));
            return true;
        }
        if (text == WelriTec.BookmarkStart.b("", 17))
        {
            borders.ᜃ(DocumentFormatHelper.ParseLengthToPoints(reader.ᜪ()));
            return true;
        }
        if (text == WelriTec.BookmarkStart.b("", 17))
        {
            borders.ᜂ(DocumentFormatHelper.ParseLengthToPoints(reader.ᜪ()));
            return true;
        }
        if (text == WelriTec.BookmarkStart.b("", 17))
        {
            borders.ᜀ(DocumentFormatHelper.ParseLengthToPoints(reader.ᜪ()));
            return true;
        }
        return false;
    }

    /// <summary>
    /// An instance method only because ReadCoordSize stores into fields. The size keys are tried
    /// first, and the origin keys only when they did not match.
    /// </summary>
    internal bool ReadShapeLayout(AttributeReader reader, sprᷰ shape)
    {
        if (this.ReadCoordSize(reader, shape))
        {
            return true;
        }
        return ReadCoordOrigin(reader, shape);
    }

    /// <summary>
    /// Stores the origin in attributes 4129 and 4130, which ParseTransform later reads as its
    /// starting offsets.
    /// </summary>
    private static bool ReadCoordOrigin(AttributeReader reader, sprᷰ shape)
    {
        string text = reader.ᜭ();
        if (text == null)
        {
            return false;
        }
        if (text == WelriTec.BookmarkStart.b("", 18))
        {
            shape.SetAttr(4129, DocumentFormatHelper.ParseLengthToPoints(reader.ᜪ()));
            return true;
        }
        if (text == WelriTec.BookmarkStart.b("", 18))
        {
            shape.SetAttr(4130, DocumentFormatHelper.ParseLengthToPoints(reader.ᜪ()));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds translation and rotation from a transform string onto the shape's existing origin and
    /// rotation, and returns early when the string has no text. The chained Replace calls rewrite
    /// the text before splitting on TransformSeparators. Missing attributes start at 0, and all
    /// three values are written back even when no keyword matched.
    /// </summary>
    internal static void ParseTransform(sprᷰ shape, string transform)
    {
        if (!Utilities2.HasText(transform))
        {
            return;
        }
        string[] parts = transform.Replace(WelriTec.BookmarkStart.b("", 19), "").Replace(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19)).Replace(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19)).Replace(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19))
            .Replace(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19))
            .Replace(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19))
            .Replace(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19))
            .Split(TransformSeparators);
        double offsetX = shape.ᜐ(4129) == null ? 0.0 : (double)shape.ᜐ(4129);
        double offsetY = shape.ᜐ(4130) == null ? 0.0 : (double)shape.ᜐ(4130);
        // Rotation is held on the shape in fixed-point form, so it is converted to double here and
        // converted back when written at the end.
        double rotation = shape.ᜐ(4) == null ? 0.0 : UnitConverter.FixedPointToDouble((int)shape.ᜐ(4));
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i];
            // Empty parts come from adjacent separators and are skipped.
            if (!Utilities2.HasText(part))
            {
                continue;
            }
            // This keyword must be followed by two operand parts, read as x then y lengths.
            // Pre-incrementing i also moves the loop past them, so they are never tested as
            // keywords.
            if (part == WelriTec.BookmarkStart.b("", 19))
            {
                offsetX += DocumentFormatHelper.ParseLengthToPoints(parts[i = i + 1]);
                offsetY += DocumentFormatHelper.ParseLengthToPoints(parts[i = i + 1]);
            }
            else if (part == WelriTec.BookmarkStart.b("", 19))
            {
                // The operand is multiplied by -180/π, which converts radians to degrees with the
                // sign flipped. For example, an operand that parses to π/2 subtracts 90 from the
                // rotation.
                rotation += -(180.0 * sprẩ.ᜐ(parts[i = i + 1])) / Math.PI;
            }
        }
        shape.SetAttr(4129, offsetX);
        shape.SetAttr(4130, offsetY);
        shape.SetAttr(4, UnitConverter.DoubleToFixedPoint(rotation));
    }

    /// <summary>
    /// Besides setting 4131 and 4132 on the shape, the parsed sizes are kept in coordWidth and
    /// coordHeight. ApplyShapeBounds reads them later, so this must run before it for the same
    /// shape.
    /// </summary>
    private bool ReadCoordSize(AttributeReader reader, sprᷰ shape)
    {
        string text = reader.ᜭ();
        if (text == null)
        {
            return false;
        }
        if (text == WelriTec.BookmarkStart.b("", 0))
        {
            coordWidth = DocumentFormatHelper.ParseLengthToPoints(reader.ᜪ());
            shape.SetAttr(4131, coordWidth);
            return true;
        }
        if (text == WelriTec.BookmarkStart.b("", 0))
        {
            coordHeight = DocumentFormatHelper.ParseLengthToPoints(reader.ᜪ());
            shape.SetAttr(4132, coordHeight);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Never touches the shape. It only reports whether the key is one of the two it recognizes, so
    /// a matching attribute is consumed without effect.
    /// </summary>
    internal static bool ReadHiddenFlag(AttributeReader reader, sprᷰ shape)
    {
        string text = reader.ᜭ();
        if (text == null)
        {
            return false;
        }
        if (text == WelriTec.BookmarkStart.b("", 1))
        {
            return true;
        }
        return text == WelriTec.BookmarkStart.b("", 1);
    }

    /// <summary>
    /// Returns true whenever the key matches, even if neither value comparison does. The inline
    /// wrap setting and the page-relative horizontal and vertical positions are independent, so
    /// both can be applied.
    /// </summary>
    internal static bool ApplyFloatingDefaults(DocumentImporter importer, sprᷰ shape)
    {
        AttributeReader reader = importer.Tokenizer();
        string text = reader.ᜭ();
        if (text == null)
        {
            return false;
        }
        if (text == WelriTec.BookmarkStart.b("", 10))
        {
            if (reader.ᜪ() == WelriTec.BookmarkStart.b("", 10))
            {
                shape.SetAttr(4097, WelriTec.Documents.TextWrappingStyle.Inline);
            }
            if (reader.ᜪ() == WelriTec.BookmarkStart.b("", 10))
            {
                shape.SetAttr(912, WelriTec.RelativeHorizontalPosition.Page);
                shape.SetAttr(914, WelriTec.RelativeVerticalPosition.Page);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// ReadAlignment is tried first. The twelve-entry index table is then built on first use,
    /// cached in the static ElementIndexTable.ᠭ, and shared by all importers.
    /// </summary>
    internal static bool ReadNamedValue(DocumentImporter importer, sprᷰ shape)
    {
        AttributeReader reader = importer.Tokenizer();
        if (importer.ReadAlignment(reader))
        {
            return true;
        }
        string text = reader.ᜭ();
        if (text == null)
        {
            return false;
        }
        if (ElementIndexTable.ᠭ == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(12);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 0);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 1);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 2);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 3);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 4);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 5);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 6);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 7);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 8);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 9);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 10);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 11);
            ElementIndexTable.ᠭ = dictionary;
        }
        int value;
        if (!ElementIndexTable.ᠭ.TryGetValue(text, out value))
        {
            return false;
        }
        // Only indexes 0 and 1 write anything. The other ten known keys fall to default and return
        // false, so callers keep trying other readers for them.
        switch (value)
        {
            case 0:
                shape.SetAttr(4154, (long)reader.ᜩ());
                return true;
            case 1:
                // The parsed degree value is converted to the same fixed-point form ParseTransform
                // reads from attribute 4.
                shape.SetAttr(4, UnitConverter.DoubleToFixedPoint((double)DocumentFormatHelper.ParseRegexDegrees(reader.ᜪ(), shape)));
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// The first key's value goes through ReplaceUnderscoreCodes and then EnumConverter2.ᜄ before
    /// reaching item.ᜊ. The second key's value is stored unchanged with item.ᜉ.
    /// </summary>
    internal static bool ReadLinkTarget(AttributeReader reader, TitledItem item)
    {
        string text = reader.ᜭ();
        if (text == null)
        {
            return false;
        }
        if (text == WelriTec.BookmarkStart.b("", 1))
        {
            item.ᜊ(EnumConverter2.ᜄ(DocumentFormatHelper.ReplaceUnderscoreCodes(reader.ᜪ())));
            return true;
        }
        if (text == WelriTec.BookmarkStart.b("", 1))
        {
            item.ᜉ(reader.ᜪ());
            return true;
        }
        return false;
    }

    /// <summary>
    /// On a match, the value after ReplaceUnderscoreCodes is stored as currentText, which
    /// CurrentTextProperty returns. No shape is involved.
    /// </summary>
    internal bool ReadAlignment(AttributeReader reader)
    {
        if (reader.ᜭ() == WelriTec.BookmarkStart.b("", 13))
        {
            this.CurrentTextSetter(DocumentFormatHelper.ReplaceUnderscoreCodes(reader.ᜪ()));
            return true;
        }
        return false;
    }

    /// <summary>
    /// The two parts of the target are offered to ReadOffsets in turn, with the overload picked by
    /// the type each accessor returns. The last key sets one length on both values of both parts
    /// and raises all four presence flags, so a single attribute covers all sides.
    /// </summary>
    internal static bool ReadFillSettings(AttributeReader reader, FillTarget target)
    {
        if (ReadOffsets(reader, target.ᜁ()))
        {
            return true;
        }
        if (ReadOffsets(reader, target.ᜀ()))
        {
            return true;
        }
        if (reader.ᜭ() == WelriTec.BookmarkStart.b("", 11))
        {
            double value = DocumentFormatHelper.ParseLengthToPoints(reader.ᜪ());
            target.ᜁ().ᜀ(value);
            target.ᜁ().ᜁ(value);
            target.ᜀ().ᜁ(value);
            target.ᜀ().ᜀ(value);
            target.ᜀ().ᜀ(true);
            target.ᜀ().ᜁ(true);
            target.ᜁ().ᜁ(true);
            target.ᜁ().ᜀ(true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns false straight away for any ShapeObject that is not a ShapeGroup, so such shapes
    /// never receive child elements here. For other owners the namespace and name are read before
    /// the target is chosen.
    /// </summary>
    internal static bool DispatchElement(DocumentImporter importer, WelriTec.DocumentObject owner, WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.Style style)
    {
        if (owner is global::ShapeObject && !(owner is WelriTec.Fields.ShapeGroup))
        {
            return false;
        }
        AttributeReader reader = importer.Tokenizer();
        WelriTec.DocumentObject target = owner;
        string ns = reader.ᜣ();
        string name = reader.ᜭ();
        // When the owner is a Body and the element is one of these names, the content must not go
        // into the Body directly. It goes into a paragraph instead.
        if (owner is WelriTec.Body
            && ((ns == WelriTec.BookmarkStart.b("", 7) && name == WelriTec.BookmarkStart.b("", 7))
                || name == WelriTec.BookmarkStart.b("", 7)
                || name == WelriTec.BookmarkStart.b("", 7)
                || name == WelriTec.BookmarkStart.b("", 7)
                || name == WelriTec.BookmarkStart.b("", 7)
                || name == WelriTec.BookmarkStart.b("", 7)
                || name == WelriTec.BookmarkStart.b("", 7)
                || name == WelriTec.BookmarkStart.b("", 7)
                || name == WelriTec.BookmarkStart.b("", 7)
                || name == WelriTec.BookmarkStart.b("", 7)
                || name == WelriTec.BookmarkStart.b("", 7)
                || name == WelriTec.BookmarkStart.b("", 7)
                || name == WelriTec.BookmarkStart.b("", 7)
                || name == WelriTec.BookmarkStart.b("", 7)
                || name == WelriTec.BookmarkStart.b("", 7)
                || name == WelriTec.BookmarkStart.b("", 7)))
        {
            // The most recently recorded paragraph wins, even if it belongs to another container.
            if (importer.ParagraphList().Count != 0)
            {
                target = (WelriTec.Documents.Paragraph)importer.ParagraphList()[importer.ParagraphList().Count - 1];
            }
            else
            {
                WelriTec.Body body = (WelriTec.Body)owner;
                // With no recorded paragraphs and an empty body, a new paragraph is appended to
                // the body and recorded, so the next content of this kind reuses it rather than
                // creating another.
                if (body.LastParagraph == null)
                {
                    ((WelriTec.DocumentObject)body).ᜀ((WelriTec.Interface.IDocumentObject)new WelriTec.Documents.Paragraph(importer.Document()));
                    importer.ParagraphList().Add(body.LastParagraph);
                }
                target = body.LastParagraph;
            }
        }
        // The key is read again separately from the earlier name. A null key returns false before
        // the table is touched.
        string key = reader.ᜭ();
        if (key == null)
        {
            return false;
        }
        // The eighteen-entry routing table is built once and cached in the static
        // ElementIndexTable.ᠮ.
        if (ElementIndexTable.ᠮ == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 0);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 1);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 2);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 3);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 4);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 5);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 6);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 7);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 8);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 9);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 10);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 11);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 12);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 13);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 14);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 15);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 16);
            dictionary.Add(WelriTec.BookmarkStart.b("", 7), 17);
            ElementIndexTable.ᠮ = dictionary;
        }
        int index;
        if (!ElementIndexTable.ᠮ.TryGetValue(key, out index))
        {
            return false;
        }
        // Index 13 has no case, so it falls to default and returns false. Indexes 14 to 17 return
        // true without doing anything, which consumes those elements silently.
        switch (index)
        {
            case 0:
                BodyWriter.ᜀ(importer, target, format);
                return true;
            case 1:
                return ReadBookmarkReference(importer, target);
            case 2:
                BorderWriter.ᜀ(importer, target, format);
                return true;
            case 3:
                StyleApplier.ᜀ(importer, target, format, style);
                return true;
            case 4:
                sprᵲ.AddLine(importer, target, format);
                return true;
            case 5:
                ConnectorShapeBuilder.AddConnector(importer, target, format);
                return true;
            // Cases 6 to 12 set the suppressed flag before the writer and clear it after. There is
            // no try/finally, so an exception from a writer leaves the flag set.
            case 6:
                importer.IsSuppressedSetter(true);
                ListWriter.ᜀ(importer, target, format);
                importer.IsSuppressedSetter(false);
                return true;
            case 7:
            case 8:
                importer.IsSuppressedSetter(true);
                ShapeParagraphWriter.ᜀ(importer, target, format);
                importer.IsSuppressedSetter(false);
                return true;
            case 9:
            case 10:
            case 11:
            {
                importer.IsSuppressedSetter(true);
                TextRunWriter runWriter = new TextRunWriter();
                // The flag passed to TextRunWriter comes from yet another key comparison, made
                // before the writer runs.
                runWriter.ᜀ(reader.ᜭ() == WelriTec.BookmarkStart.b("", 7));
                runWriter.ᜀ(importer, target, format);
                importer.IsSuppressedSetter(false);
                return true;
            }
            case 12:
            {
                importer.IsSuppressedSetter(true);
                ParagraphWriter2 paragraphWriter = new ParagraphWriter2();
                paragraphWriter.ᜀ(importer, target, format);
                importer.IsSuppressedSetter(false);
                return true;
            }
            case 14:
            case 15:
            case 16:
            case 17:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Uses the importer's own tokenizer and stores the value from reader.ᜢ() in attribute 897.
    /// </summary>
    internal bool ReadIndentation(sprᷰ shape)
    {
        AttributeReader reader = Tokenizer();
        if (reader.ᜭ() == WelriTec.BookmarkStart.b("", 15))
        {
            shape.SetAttr(897, reader.ᜢ());
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns false unless the namespace matches. Both names default to empty strings when their
    /// attributes are absent, and they stay on the importer only while the children are written.
    /// </summary>
    private static bool ReadBookmarkReference(DocumentImporter importer, WelriTec.DocumentObject owner)
    {
        AttributeReader reader = importer.Tokenizer();
        if (reader.ᜣ() != WelriTec.BookmarkStart.b("", 11))
        {
            return false;
        }
        string styleName = "";
        string referenceName = "";
        // Walks the attributes with reader.ᜧ(). Attributes other than the two recognized keys are
        // ignored.
        while (reader.ᜧ())
        {
            string name = reader.ᜭ();
            if (name == null)
            {
                continue;
            }
            if (name == WelriTec.BookmarkStart.b("", 11))
            {
                styleName = DocumentFormatHelper.RemoveCarriageReturns(reader.ᜪ());
            }
            else if (name == WelriTec.BookmarkStart.b("", 11))
            {
                referenceName = reader.ᜪ();
            }
        }
        importer.CurrentStyleNameSetter(styleName);
        importer.BookmarkNameSetter(referenceName);
        // Matching children go to BorderWriter with no character format, and every other child is
        // passed to reader.ᜂ(). The loop runs until reader.ᜃ() returns false for the key.
        while (reader.ᜃ(WelriTec.BookmarkStart.b("", 11)))
        {
            if (reader.ᜭ() == WelriTec.BookmarkStart.b("", 11))
            {
                BorderWriter.ᜀ(importer, owner, (WelriTec.Formatting.CharacterFormat)null);
            }
            else
            {
                reader.ᜂ();
            }
        }
        importer.CurrentStyleNameSetter(null);
        importer.BookmarkNameSetter(null);
        return true;
    }

    /// <summary>
    /// Parses up to four space-separated integers (left, top, right, bottom) and stores the left
    /// and top coordinates plus the derived width and height in attributes 4125 to 4128. The static
    /// scale state is reset first, so it is cleared even when the method returns early.
    /// </summary>
    internal static void ApplyShapeBounds(DocumentImporter importer, string bounds, bool scaleWidth, bool scaleHeight, sprᷰ shape)
    {
        HasWidthScale = false;
        HasHeightScale = false;
        ScaleFactor = 1.0;
        if (!Utilities2.HasText(bounds))
        {
            return;
        }
        string[] parts = bounds.Trim().Split(new char[] { ' ' });
        int[] values = new int[4];
        for (int i = 0; i < parts.Length && i < 4; i++)
        {
            int value = sprẩ.ᜊ(parts[i]);
            // int.MinValue marks a part that failed to parse. The whole method then returns
            // without touching the shape, although the static values were already reset.
            if (value == int.MinValue)
            {
                return;
            }
            values[i] = value;
        }
        // Parts not supplied stay 0. For example, "10 20 110" gives width 100 and height -20, and
        // a height of 0 or less skips the ratio step.
        int width = values[2] - values[0];
        int height = values[3] - values[1];
        LastBoundsWidth = values[2];
        LastBoundsHeight = values[3];
        // Only one branch can fire, because the ratio cannot be both below and above coordRatio.
        // Example: bounds "0 0 100 100" give ratio 1; with coordWidth 2000 and coordHeight 1000,
        // coordRatio is 2, so with scaleWidth set the width becomes 200, ScaleFactor becomes 2 and
        // HasWidthScale becomes true.
        if (height > 0)
        {
            double ratio = (double)width / (double)height;
            double coordRatio = importer.CoordWidth() / importer.CoordHeight();
            if (scaleWidth && ratio < coordRatio)
            {
                width = (int)(width * coordRatio);
                ScaleFactor = coordRatio;
                HasWidthScale = true;
            }
            if (scaleHeight && ratio > coordRatio)
            {
                height = (int)(height / coordRatio);
                ScaleFactor = coordRatio;
                HasHeightScale = true;
            }
        }
        // The zoom ratio is set from the unscaled sizes first, and then both sizes go through
        // ApplyScale. This happens only for sizes that IsSizeInRange accepts.
        if (DocumentFormatHelper.IsSizeInRange(width, height))
        {
            DocumentFormatHelper.SetZoomRatio(width, height);
            width = DocumentFormatHelper.ApplyScale(width);
            height = DocumentFormatHelper.ApplyScale(height);
        }
        shape.SetAttr(4125, values[0]);
        shape.SetAttr(4126, values[1]);
        shape.SetAttr(4127, width);
        shape.SetAttr(4128, height);
    }

    /// <summary>
    /// The first key passes a further reader.ᜭ() value and the shape to ParagraphWriter4. The
    /// second hands the shape to sprᶒ.ᜁ with no extra argument.
    /// </summary>
    internal static bool ReadShapeContent(DocumentImporter importer, global::ShapeObject shape)
    {
        AttributeReader reader = importer.Tokenizer();
        string text = reader.ᜭ();
        if (text == null)
        {
            return false;
        }
        if (text == WelriTec.BookmarkStart.b("", 7))
        {
            ParagraphWriter4.ᜀ(importer, reader.ᜭ(), (WelriTec.DocumentObject)shape);
            return true;
        }
        if (text == WelriTec.BookmarkStart.b("", 7))
        {
            sprᶒ.ᜁ(importer, shape, null);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each key sets one length and raises one presence flag, and the two branches use opposite
    /// setter pairs (ᜁ with ᜀ, and ᜀ with ᜁ). ReadFillSettings relies on these pairs.
    /// </summary>
    private static bool ReadOffsets(AttributeReader reader, spr᷵ target)
    {
        string text = reader.ᜭ();
        if (text == null)
        {
            return false;
        }
        if (text == WelriTec.BookmarkStart.b("", 12))
        {
            target.ᜁ(DocumentFormatHelper.ParseLengthToPoints(reader.ᜪ()));
            target.ᜀ(true);
            return true;
        }
        if (text == WelriTec.BookmarkStart.b("", 12))
        {
            target.ᜀ(DocumentFormatHelper.ParseLengthToPoints(reader.ᜪ()));
            target.ᜁ(true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same shape as the overload above but for PositionTarget. Here the first key pairs ᜀ with
    /// flag ᜁ, and the second pairs ᜁ with flag ᜀ.
    /// </summary>
    private static bool ReadOffsets(AttributeReader reader, PositionTarget target)
    {
        string text = reader.ᜭ();
        if (text == null)
        {
            return false;
        }
        if (text == WelriTec.BookmarkStart.b("", 7))
        {
            target.ᜀ(DocumentFormatHelper.ParseLengthToPoints(reader.ᜪ()));
            target.ᜁ(true);
            return true;
        }
        if (text == WelriTec.BookmarkStart.b("", 7))
        {
            target.ᜁ(DocumentFormatHelper.ParseLengthToPoints(reader.ᜪ()));
            target.ᜀ(true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Turns a relative size into an absolute one for each paragraph holder that has a positive
    /// fly() and no value for key 190. The flags choose which collection to scan: (false, either)
    /// uses count ᜀ() with item ᜂ(i), (true, true) uses ᜃ() with ᜀ(i), and (true, false) uses ᜁ()
    /// with ᜁ(i).
    /// </summary>
    internal void ApplyStyleChanges(bool useAlternate, bool useSecondary)
    {
        int count = elementFactory.ᜁ();
        if (useAlternate)
        {
            if (useSecondary)
            {
                count = elementFactory.ᜃ();
            }
        }
        else
        {
            count = elementFactory.ᜀ();
        }
        for (int i = 0; i < count; i++)
        {
            TitledItem item;
            if (useAlternate)
            {
                item = useSecondary ? elementFactory.ᜀ(i) : elementFactory.ᜁ(i);
            }
            else
            {
                item = elementFactory.ᜂ(i);
            }
            ParagraphHolder holder = item as ParagraphHolder;
            if (holder == null || holder.fly() <= 0.0 || holder.flx() == null || holder.flx().HasValue(190))
            {
                continue;
            }
            int fontSize = -1;
            string parentName = holder.clg();
            // Climbs parent names until a parent with key 190 supplies the base size. The walk
            // stops when a parent is missing or untitled, or after the parent with the special
            // name. An untitled parent is still checked for 190 before the walk stops.
            do
            {
                ParagraphHolder parent = (ParagraphHolder)(object)elementFactory.ᜀ(parentName, holder.cle());
                if (parent == null)
                {
                    break;
                }
                if (parent.flx() != null && parent.flx().HasValue(190))
                {
                    fontSize = (int)parent.flx().FontSize;
                    parentName = null;
                }
                else
                {
                    parentName = parentName == WelriTec.BookmarkStart.b("", 4) ? null : parent.clg();
                }
                if (!Utilities2.HasText(parent.Title()))
                {
                    break;
                }
            }
            while (fontSize == -1);
            // With no sized ancestor, the base defaults to 20.
            if (fontSize == -1)
            {
                fontSize = 20;
            }
            // The base is scaled by fly() as a percentage before sprἎ.ᜂ is applied. For example,
            // base 24 with fly() 50 gives 12, and the default 20 with fly() 150 gives 30.
            holder.flx().SetAttr(190, (float)sprἎ.ᜂ(fontSize * holder.fly() / 100.0));
        }
    }

    internal static void ResetParagraphStyle(WelriTec.Fields.ParagraphBase paragraph, WelriTec.Documents.Style style)
    {
    }

    /// <summary>
    /// Scans elements named by the key. The first child whose name matches returns true, and every
    /// other element is passed to reader.ᜂ(). Reaching the end without a match returns false.
    /// </summary>
    internal static bool IsRtfStream(Stream stream)
    {
        AttributeReader reader = new AttributeReader(stream);
        while (reader.ᜃ(WelriTec.BookmarkStart.b("", 9)))
        {
            if (reader.ᜭ() == WelriTec.BookmarkStart.b("", 9))
            {
                return true;
            }
            reader.ᜂ();
        }
        return false;
    }

    /// <summary>
    /// Needs the inner key inside the outer element; an inner match anywhere else is not enough.
    /// Elements other than the outer one are passed to reader.ᜂ().
    /// </summary>
    internal static bool IsWordXmlStream(Stream stream)
    {
        AttributeReader reader = new AttributeReader(stream);
        while (reader.ᜃ(WelriTec.BookmarkStart.b("", 1)))
        {
            if (reader.ᜭ() == WelriTec.BookmarkStart.b("", 1))
            {
                while (reader.ᜃ(WelriTec.BookmarkStart.b("", 1)))
                {
                    if (reader.ᜭ() == WelriTec.BookmarkStart.b("", 1))
                    {
                        return true;
                    }
                    reader.ᜂ();
                }
            }
            else
            {
                reader.ᜂ();
            }
        }
        return false;
    }

    /// <summary>
    /// Only the first line is compared, so the result is Odt or Ott on an exact match and Auto
    /// otherwise, including for an empty stream. The StreamReader buffers ahead, so the stream is
    /// left past the first line, and it is not disposed, so the stream stays open.
    /// </summary>
    internal static WelriTec.FileFormat DetectFileFormat(Stream stream)
    {
        StreamReader streamReader = new StreamReader(stream);
        string firstLine = streamReader.ReadLine();
        if (firstLine == null)
        {
            return WelriTec.FileFormat.Auto;
        }
        if (firstLine == WelriTec.BookmarkStart.b("", 5))
        {
            return WelriTec.FileFormat.Odt;
        }
        if (firstLine == WelriTec.BookmarkStart.b("", 5))
        {
            return WelriTec.FileFormat.Ott;
        }
        return WelriTec.FileFormat.Auto;
    }

    /// <summary>
    /// The last recorded paragraph takes priority. Next comes any non-Body owner. Otherwise a new
    /// paragraph is created and recorded, and it is added to the owner only when the owner is
    /// non-null, so with a null owner it is recorded but has no parent.
    /// </summary>
    internal void AppendShapeContent(WelriTec.DocumentObject owner, global::ShapeObject shape)
    {
        if (paragraphList.Count > 0)
        {
            this.AttachShapeData(shape, (WelriTec.DocumentObject)(WelriTec.Documents.Paragraph)paragraphList[paragraphList.Count - 1]);
            return;
        }
        if (!(owner is WelriTec.Body) && owner != null)
        {
            this.AttachShapeData(shape, owner);
            return;
        }
        WelriTec.Documents.Paragraph paragraph = new WelriTec.Documents.Paragraph(document);
        this.AttachShapeData(shape, (WelriTec.DocumentObject)paragraph);
        paragraphList.Add(paragraph);
        if (owner != null)
        {
            owner.ᜀ((WelriTec.Interface.IDocumentObject)paragraph);
        }
    }

    /// <summary>
    /// Images attach their ImageData and text boxes attach their InternerTextbox instead of the
    /// shape itself. Every other shape type attaches the shape.
    /// </summary>
    internal void AttachShapeData(global::ShapeObject shape, WelriTec.DocumentObject target)
    {
        WelriTec.Documents.ShapeType shapeType = shape.ShapeType;
        if (shapeType == WelriTec.Documents.ShapeType.Image)
        {
            target.ᜀ((WelriTec.Interface.IDocumentObject)shape.ImageData);
        }
        else if (shapeType == WelriTec.Documents.ShapeType.TextBox)
        {
            target.ᜀ((WelriTec.Interface.IDocumentObject)shape.InternerTextbox);
        }
        else
        {
            target.ᜀ((WelriTec.Interface.IDocumentObject)shape);
        }
    }

    internal WelriTec.Document Document()
    {
        return document;
    }

    internal RawStreamReader Reader()
    {
        return rawReader;
    }

    /// <summary>
    /// Returns null until TokenizerSetter has been called.
    /// </summary>
    internal AttributeReader Tokenizer()
    {
        return tokenizer;
    }

    internal void TokenizerSetter(AttributeReader value)
    {
        tokenizer = value;
    }

    internal sprṌ ElementFactoryProperty()
    {
        return elementFactory;
    }

    internal RunSectionCollection SectionListProperty()
    {
        return sections;
    }

    internal ResourceStore Resources()
    {
        return resources;
    }

    internal string CurrentTextProperty()
    {
        return currentText;
    }

    internal void CurrentTextSetter(string value)
    {
        currentText = value;
    }

    internal bool IsLockedProperty()
    {
        return isLocked;
    }

    internal void IsLockedSetter(bool value)
    {
        isLocked = value;
    }

    internal bool IsHiddenProperty()
    {
        return isHidden;
    }

    internal void IsHiddenSetter(bool value)
    {
        isHidden = value;
    }

    internal int ListLevel()
    {
        return listLevel;
    }

    internal void ListLevelSetter(int value)
    {
        listLevel = value;
    }

    internal int BlockDepth()
    {
        return blockDepth;
    }

    internal void BlockDepthSetter(int value)
    {
        blockDepth = value;
    }

    internal string PendingTextProperty()
    {
        return pendingText;
    }

    internal void PendingTextSetter(string value)
    {
        pendingText = value;
    }

    internal Hashtable BookmarkTable()
    {
        return bookmarkTable;
    }

    internal Stack StateStack()
    {
        return stateStack;
    }

    internal bool IsInsideTableProperty()
    {
        return isInsideTable;
    }

    internal void IsInsideTableSetter(bool value)
    {
        isInsideTable = value;
    }

    internal bool IsInlineProperty()
    {
        return isInline;
    }

    internal void IsInlineSetter(bool value)
    {
        isInline = value;
    }

    internal bool IsEmptyProperty()
    {
        return isEmpty;
    }

    internal void IsEmptySetter(bool value)
    {
        isEmpty = value;
    }

    internal ArrayList ParagraphList()
    {
        return paragraphList;
    }

    /// <summary>
    /// Replacing the list changes which paragraph DispatchElement and AppendShapeContent treat as
    /// the current one.
    /// </summary>
    internal void ParagraphListSetter(ArrayList value)
    {
        paragraphList = value;
    }

    internal ParserState ActiveStateProperty()
    {
        return activeState;
    }

    internal void ActiveStateSetter(ParserState value)
    {
        activeState = value;
    }

    internal bool IsFloatingProperty()
    {
        return isFloating;
    }

    internal void IsFloatingSetter(bool value)
    {
        isFloating = value;
    }

    internal bool IsNewPageProperty()
    {
        return isNewPage;
    }

    internal void IsNewPageSetter(bool value)
    {
        isNewPage = value;
    }

    internal bool IsFieldOpenProperty()
    {
        return isFieldOpen;
    }

    internal void IsFieldOpenSetter(bool value)
    {
        isFieldOpen = value;
    }

    /// <summary>
    /// CoordHeight and CoordWidth are private, and ApplyShapeBounds reads them through the importer
    /// argument. They return NaN until ReadCoordSize has run.
    /// </summary>
    private double CoordHeight()
    {
        return coordHeight;
    }

    private double CoordWidth()
    {
        return coordWidth;
    }

    internal string CurrentStyleNameProperty()
    {
        return currentStyleName;
    }

    internal void CurrentStyleNameSetter(string value)
    {
        currentStyleName = value;
    }

    internal string BookmarkNameProperty()
    {
        return bookmarkName;
    }

    internal void BookmarkNameSetter(string value)
    {
        bookmarkName = value;
    }

    internal TableContext TableStateProperty()
    {
        return tableState;
    }

    internal void TableStateSetter(TableContext value)
    {
        tableState = value;
    }

    public Hashtable ReferenceTable()
    {
        return referenceTable;
    }

    public bool IsSuppressedProperty()
    {
        return isSuppressed;
    }

    /// <summary>
    /// DispatchElement calls this in true/false pairs around several writers, so setting it
    /// elsewhere between those calls changes what those writers see.
    /// </summary>
    public void IsSuppressedSetter(bool value)
    {
        isSuppressed = value;
    }

    public int ParagraphIndex()
    {
        return paragraphIndex;
    }

    /// <summary>
    /// Starts at 0 from the constructor; only this setter changes it in this class.
    /// </summary>
    public void ParagraphIndexSetter(int value)
    {
        paragraphIndex = value;
    }

    internal bool IsEnabledProperty()
    {
        return isEnabled;
    }

    internal void IsEnabledSetter(bool value)
    {
        isEnabled = value;
    }

    /// <summary>
    /// Starts at 0 and is changed only through RowSpanSetter in this class.
    /// </summary>
    public int RowSpan()
    {
        return rowSpan;
    }

    public void RowSpanSetter(int value)
    {
        rowSpan = value;
    }

    /// <summary>
    /// Null until PropertyTableSetter is called.
    /// </summary>
    internal Hashtable PropertyTable()
    {
        return propertyTable;
    }

    internal void PropertyTableSetter(Hashtable value)
    {
        propertyTable = value;
    }

    /// <summary>
    /// Null until RendererSetter is called.
    /// </summary>
    internal ListDefinition Renderer()
    {
        return renderer;
    }

    internal void RendererSetter(ListDefinition value)
    {
        renderer = value;
    }
}
