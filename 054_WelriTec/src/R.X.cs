/*
 * Builds a Document from a stream. The constructor wraps the stream in a reader and clears the
 * document's sections. ImportSections then runs a fixed series of static passes, each handed this
 * importer, which read and change its shared state through the accessor methods at the end of the
 * class. The static Read* helpers share one pattern: they take the current cursor, compare the
 * value of cursor.ᜭ() against keyword strings, store the parsed values on the given target, and
 * return true only when they claimed the token, so callers can chain them with || until one
 * matches. ApplyObjectFormat sends object groups to handler classes, and ParseShapeBounds resets
 * or overwrites static fields that are shared by every instance.
 */
using System;
using System.Collections;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class RtfImporter
{
    #region Fields

    /// <summary>
    /// Created from the input stream in the constructor and never reassigned.
    /// </summary>
    private readonly spr᭕ reader;
    private readonly Document document;
    /// <summary>
    /// Stays null until SetCurrentToken is called; the static helpers read it through
    /// CurrentToken(), so it must be set before they run.
    /// </summary>
    private ContentCursor currentToken;
    /// <summary>
    /// Holds Paragraph objects. ApplyObjectFormat and AddShapeParagraph use the last entry as the
    /// place to attach new content.
    /// </summary>
    private ArrayList paragraphs;
    private readonly sprṉ runList;
    private readonly sprᨄ bookmarkList;
    private readonly hh styleHelper;
    private aaq listState;
    private string text;
    private bool isFirstRun = false;
    private bool isNested = false;
    private bool isInField;
    private bool isInHeader = false;
    private bool isSuppressed = false;
    private bool isHidden = false;
    /// <summary>
    /// Starts at 1 in both the field initializer and the constructor.
    /// </summary>
    private int scale;
    private int currentIndex = -1;
    /// <summary>
    /// Stays NaN until ReadOriginalSize stores a value. ParseShapeBounds divides width by height,
    /// so a NaN here gives a NaN ratio, every fit comparison fails, and no scaling is applied.
    /// </summary>
    private Double originalWidth = Double.NaN;
    private Double originalHeight = Double.NaN;
    private string lastStyleName;
    private bool isBreakPending = false;
    private bool hasNextSection = false;
    private string currentName;
    private string pendingValue;
    private adk elementKind;
    private bool isReady = false;
    /// <summary>
    /// These static fields are shared by all importers and hold only the results of the most recent
    /// ParseShapeBounds call.
    /// </summary>
    internal static int shapeWidth = 0;
    internal static int shapeHeight = 0;
    internal static double scaleFactor = 1.0;
    internal static bool isWidthScaled;
    internal static bool isHeightScaled;
    /// <summary>
    /// ParseShapeTransform splits the normalized transform string on these characters.
    /// </summary>
    private static readonly char[] separators = new char[] { '(', ')', '|' };
    internal static string pendingText = null;
    private int nestingLevel;
    private int elementCount;
    private Hashtable fieldTable;
    private ListStyleHolder styleSheet = null;
    internal WelriTec.Fields.Field currentField;
    /// <summary>
    /// Exposed through StateStack(); this class only creates it and never pushes or pops.
    /// </summary>
    private readonly Stack stateStack = new Stack();
    private readonly Hashtable bookmarkTable = new Hashtable();
    private readonly Hashtable propertyTable = new Hashtable();
    /// <summary>
    /// True by default, so the importer counts as active until SetActive(false) is called.
    /// </summary>
    private bool isActive = true;
    internal Hashtable attributeTable = new Hashtable();
    #endregion

    /// <summary>
    /// The caller's document loses all of its existing sections here, because the importer builds
    /// the section list from scratch.
    /// </summary>
    internal RtfImporter(Stream stream, Document document)
    {
        this.paragraphs = new ArrayList();
        this.runList = new sprṉ();
        this.bookmarkList = new sprᨄ();
        this.styleHelper = new hh();
        this.reader = new spr᭕(stream);
        this.document = document;
        this.document.Sections.Clear();
        this.nestingLevel = 0;
        this.scale = 1;
        this.currentIndex = -1;
        this.originalWidth = Double.NaN;
        this.originalHeight = Double.NaN;
    }

    /// <summary>
    /// Clears the run and bookmark state before the passes run, so leftovers from an earlier call
    /// on the same instance are not reused. The passes run in a fixed order and each receives this
    /// importer.
    /// </summary>
    internal void ImportSections()
    {
        this.Runs().ᜂ();
        this.BookmarkList().Clear();
        this.document.Settings.izk = 1134;
        this.document.Settings.ᜀ(false);
        sprᮋ.ᜁ(this);
        ip.ᜄ(this);
        sprᳰ.ᜅ(this);
        sx.ᜀ(this);
        // When the lookup in the bookmark list returns null, a default entry is added before the
        // next pass runs.
        if (this.BookmarkList().ᜀ(BookmarkStart.b("⩴", 19)) == null)
        {
            this.AddDefaultBookmark();
        }
        sprᤄ.ᜅ(this);
        // The flag is set during the passes above. When it is true, the document is limited to
        // editing form fields.
        if (this.hasNextSection)
        {
            this.document.EnforceDocProt = true;
            this.document.ProtectionType = ProtectionType.AllowOnlyFormFields;
        }
        foreach (Section section in this.document.Sections)
        {
            // Only sections whose SectPr has no value for 2390 receive ᜈ(true); any value already
            // present is left alone.
            if (this.hasNextSection && section.SectPr.ᜐ(2390) == null)
            {
                section.SectPr.ᜈ(true);
            }
            // Every section except the last gets one extra empty paragraph appended to its body.
            if (!section.IsLastChild)
            {
                section.Body.Paragraphs.Add(new Paragraph(this.document));
            }
        }
    }

    /// <summary>
    /// Creates a bookmark start, registers it in the run list, and adds a matching sprᤙ entry that
    /// points to it through bqv() and to a new Section.
    /// </summary>
    private void AddDefaultBookmark()
    {
        sprḜ bookmarkStart = new sprḜ();
        bookmarkStart.ᜊ(BookmarkStart.b("⩴", 16));
        this.runList.ᜀ(bookmarkStart, false, true);
        sprᤙ item = new sprᤙ();
        item.ᜊ(BookmarkStart.b("⩴", 16));
        item.ᜁ(bookmarkStart.bqv());
        item.ᜀ(new Section(this.document));
        this.bookmarkList.Add(item);
    }

    /// <summary>
    /// Returns false when cursor.ᜭ() is null or matches neither keyword. Otherwise it sets values
    /// on frame, and on attribute 1060 of format, from successive cursor.ᜪ() results.
    /// </summary>
    internal static bool ReadParagraphKeepFlags(ContentCursor cursor, ll frame, ParagraphFormat format)
    {
        string name = cursor.ᜭ();
        if (name == null)
            return false;

        if (name == BookmarkStart.b("⩴", 17))
        {
            if (cursor.ᜪ() == BookmarkStart.b("⩴", 17))
            {
                format.SetAttr(1060, true);
                frame.ᜁ(true);
            }
            // This test runs after the first one, so when both pass, attribute 1060 and frame.ᜁ
            // end up false.
            if (cursor.ᜪ() == BookmarkStart.b("⩴", 17))
            {
                format.SetAttr(1060, false);
                frame.ᜁ(false);
            }
            frame.ᜂ(cursor.ᜪ() == BookmarkStart.b("⩴", 17));
            return true;
        }
        else if (name == BookmarkStart.b("⩴", 17))
        {
            frame.ᜀ(cursor.ᜪ() == BookmarkStart.b("⩴", 17));
            frame.ᜄ(cursor.ᜪ() == BookmarkStart.b("⩴", 17));
            return true;
        }

        return false;
    }

    /// <summary>
    /// In the first branch, four successive cursor values are each passed to BorderStyleMapper.ᜀ
    /// together with a current getter value, and the setters are paired with getters as ᜂ with ᜁ(),
    /// ᜀ with ᜃ(), ᜃ with ᜂ(), and ᜁ with ᜀ(). The single-side branches below use the same
    /// pairings.
    /// </summary>
    internal static bool ReadCellMargins(ContentCursor cursor, CellBorderSource borders)
    {
        string name = cursor.ᜭ();
        if (name == null)
            return false;

        if (name == BookmarkStart.b("⩴", 19))
        {
            borders.ᜂ(BorderStyleMapper.ᜀ(borders.ᜁ(), cursor.ᜪ()));
            borders.ᜀ(BorderStyleMapper.ᜀ(borders.ᜃ(), cursor.ᜪ()));
            borders.ᜃ(BorderStyleMapper.ᜀ(borders.ᜂ(), cursor.ᜪ()));
            borders.ᜁ(BorderStyleMapper.ᜀ(borders.ᜀ(), cursor.ᜪ()));
            return true;
        }
        else if (name == BookmarkStart.b("⩴", 19))
        {
            borders.ᜂ(BorderStyleMapper.ᜀ(borders.ᜁ(), cursor.ᜪ()));
            return true;
        }
        else if (name == BookmarkStart.b("⩴", 19))
        {
            borders.ᜀ(BorderStyleMapper.ᜀ(borders.ᜃ(), cursor.ᜪ()));
            return true;
        }
        else if (name == BookmarkStart.b("⩴", 19))
        {
            borders.ᜃ(BorderStyleMapper.ᜀ(borders.ᜂ(), cursor.ᜪ()));
            return true;
        }
        else if (name == BookmarkStart.b("⩴", 19))
        {
            borders.ᜁ(BorderStyleMapper.ᜀ(borders.ᜀ(), cursor.ᜪ()));
            return true;
        }

        return false;
    }

    /// <summary>
    /// The first branch reads four successive cursor values, converts each with ValueConverter.ᜎ,
    /// and stores them in the order ᜁ, ᜃ, ᜂ, ᜀ. Each later branch sets just one of these.
    /// </summary>
    internal static bool ReadBorders(ContentCursor cursor, CellPaddingSource padding)
    {
        string name = cursor.ᜭ();
        if (name == null)
            return false;

        if (name == BookmarkStart.b("⩴", 6))
        {
            padding.ᜁ(ValueConverter.ᜎ(cursor.ᜪ()));
            padding.ᜃ(ValueConverter.ᜎ(cursor.ᜪ()));
            padding.ᜂ(ValueConverter.ᜎ(cursor.ᜪ()));
            padding.ᜀ(ValueConverter.ᜎ(cursor.ᜪ()));
            return true;
        }
        else if (name == BookmarkStart.b("⩴", 6))
        {
            padding.ᜁ(ValueConverter.ᜎ(cursor.ᜪ()));
            return true;
        }
        else if (name == BookmarkStart.b("⩴", 6))
        {
            padding.ᜃ(ValueConverter.ᜎ(cursor.ᜪ()));
            return true;
        }
        else if (name == BookmarkStart.b("⩴", 6))
        {
            padding.ᜂ(ValueConverter.ᜎ(cursor.ᜪ()));
            return true;
        }
        else if (name == BookmarkStart.b("⩴", 6))
        {
            padding.ᜀ(ValueConverter.ᜎ(cursor.ᜪ()));
            return true;
        }

        return false;
    }

    internal bool ReadShapeAttribute(ContentCursor cursor, sprᷭ shape)
    {
        // Uses short-circuit evaluation, so ReadGroupOffset sees the token only when
        // ReadOriginalSize did not claim it.
        return (this.ReadOriginalSize(cursor, shape) || ReadGroupOffset(cursor, shape));
    }

    /// <summary>
    /// Stores values in attributes 4129 and 4130, which ParseShapeTransform then uses as its
    /// starting offsets.
    /// </summary>
    private static bool ReadGroupOffset(ContentCursor cursor, sprᷭ shape)
    {
        string name = cursor.ᜭ();
        if (name == null)
            return false;

        if (name == BookmarkStart.b("⩴", 10))
        {
            shape.SetAttr(4129, ValueConverter.ᜎ(cursor.ᜪ()));
            return true;
        }
        else if (name == BookmarkStart.b("⩴", 10))
        {
            shape.SetAttr(4130, ValueConverter.ᜎ(cursor.ᜪ()));
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns at once when StringHelper.ᜋ rejects the value. Otherwise it normalizes the string
    /// with a chain of replacements and splits it on the separators.
    /// </summary>
    internal static void ParseShapeTransform(sprᷭ shape, string value)
    {
        if (!StringHelper.ᜋ(value))
            return;

        string[] argParmList = value.Replace(BookmarkStart.b("⩴", 13), "").Replace(BookmarkStart.b("⩴", 13), BookmarkStart.b("⩴", 13)).Replace(BookmarkStart.b("⩴", 13), BookmarkStart.b("⩴", 13)).Replace(BookmarkStart.b("⩴", 13), BookmarkStart.b("⩴", 13)).Replace(BookmarkStart.b("⩴", 13), BookmarkStart.b("⩴", 13)).Replace(BookmarkStart.b("⩴", 13), BookmarkStart.b("⩴", 13)).Replace(BookmarkStart.b("⩴", 13), BookmarkStart.b("⩴", 13)).Split(RtfImporter.separators);

        // Starts from the values already stored on the shape, so each call adds to earlier offsets
        // and rotation instead of replacing them.
        double offsetX = shape.ᜐ(4129) == null ? 0d : (double)shape.ᜐ(4129);
        double offsetY = shape.ᜐ(4130) == null ? 0d : (double)shape.ᜐ(4130);
        double rotation = shape.ᜐ(4) == null ? 0d : UnitConverter.ᜁ((int)shape.ᜐ(4));

        for (int i = 0; i < argParmList.Length; i++)
        {
            string part = argParmList[i];
            if (!StringHelper.ᜋ(part))
                continue;

            if (part == BookmarkStart.b("⩴", 13))
            {
                // A matching token must be followed by two more parts. The pre-increments consume
                // them, so the loop does not read them again as tokens.
                offsetX += ValueConverter.ᜎ(argParmList[++i]);
                offsetY += ValueConverter.ᜎ(argParmList[++i]);
            }
            else if (part == BookmarkStart.b("⩴", 13))
            {
                // Converts radians to degrees and flips the sign. A parsed value of π/2 subtracts
                // 90 from rotation.
                rotation += -(180d * sprầ.ᜐ(argParmList[++i])) / Math.PI;
            }
        }

        shape.SetAttr(4129, offsetX);
        shape.SetAttr(4130, offsetY);
        // Rotation is converted back with UnitConverter.ᜄ, the same conversion ReadNamedValue uses
        // for attribute 4.
        shape.SetAttr(4, UnitConverter.ᜄ(rotation));
    }

    /// <summary>
    /// Stores the size both on the shape and in the instance fields, because ParseShapeBounds later
    /// reads the fields to get the original aspect ratio.
    /// </summary>
    private bool ReadOriginalSize(ContentCursor cursor, sprᷭ shape)
    {
        string name = cursor.ᜭ();
        if (name == null)
            return false;

        if (name == BookmarkStart.b("⩴", 16))
        {
            this.originalWidth = ValueConverter.ᜎ(cursor.ᜪ());
            shape.SetAttr(4131, this.originalWidth);
            return true;
        }
        else if (name == BookmarkStart.b("⩴", 16))
        {
            this.originalHeight = ValueConverter.ᜎ(cursor.ᜪ());
            shape.SetAttr(4132, this.originalHeight);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Both keywords are claimed without changing the shape, so matching tokens are consumed and
    /// nothing is stored.
    /// </summary>
    internal static bool ReadInlineFlag(ContentCursor cursor, sprᷭ shape)
    {
        string name = cursor.ᜭ();
        if (name == null)
            return false;

        if (name == BookmarkStart.b("⩴", 7))
        {
            return true;
        }
        else if (name == BookmarkStart.b("⩴", 7))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Once the name matches, it returns true even when neither value test passes. The second test
    /// sets the horizontal and vertical relative positions to Page together.
    /// </summary>
    internal static bool ReadFloatingPosition(RtfImporter importer, sprᷭ shape)
    {
        ContentCursor cursor = importer.CurrentToken();
        string name = cursor.ᜭ();
        if (name == null)
            return false;

        if (name == BookmarkStart.b("⩴", 1))
        {
            if (cursor.ᜪ() == BookmarkStart.b("⩴", 1))
            {
                shape.SetAttr(4097, TextWrappingStyle.Inline);
            }
            if (cursor.ᜪ() == BookmarkStart.b("⩴", 1))
            {
                shape.SetAttr(912, RelativeHorizontalPosition.Page);
                shape.SetAttr(914, RelativeVerticalPosition.Page);
            }
            return true;
        }

        return false;
    }

    internal static bool ReadNamedValue(RtfImporter importer, sprᷭ shape)
    {
        ContentCursor cursor = importer.CurrentToken();
        // ReadLineValue gets the token first. Only when it declines are the shape keywords
        // checked.
        if (importer.ReadLineValue(cursor))
        {
            return true;
        }

        string key = cursor.ᜭ();
        if (key == null)
            return false;

        if (key == BookmarkStart.b("⩴", 17))
        {
            // The value comes from cursor.ᜩ() rather than from ᜪ() and is stored as a long.
            shape.SetAttr(4154, (long)cursor.ᜩ());
            return true;
        }
        else if (key == BookmarkStart.b("⩴", 17))
        {
            shape.SetAttr(4, UnitConverter.ᜄ((double)ValueConverter.ᜀ(cursor.ᜪ(), shape)));
            return true;
        }
        return false;
    }

    /// <summary>
    /// The first branch turns the text into an integer with ValueConverter.ᜄ and passes it through
    /// PatternConverter.ᜄ. The second branch passes the raw string to ᜉ.
    /// </summary>
    internal static bool ReadTextContent(ContentCursor cursor, FormattingTarget target)
    {
        string name = cursor.ᜭ();
        if (name == null)
            return false;

        if (name == BookmarkStart.b("⩴", 0))
        {
            target.ᜊ(PatternConverter.ᜄ(ValueConverter.ᜄ(cursor.ᜪ())));
            return true;
        }
        else if (name == BookmarkStart.b("⩴", 0))
        {
            target.ᜉ(cursor.ᜪ());
            return true;
        }
        return false;
    }

    internal bool ReadLineValue(ContentCursor cursor)
    {
        // No null check is needed, because comparing a null name with == just yields false.
        if (cursor.ᜭ() == BookmarkStart.b("⩴", 18))
        {
            this.SetElementCount(ValueConverter.ᜄ(cursor.ᜪ()));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Each part of properties is first offered to the ReadMargins overload chosen by its type. If
    /// neither claims the token, the shared keyword writes one value into all four slots and sets
    /// all four flags to true.
    /// </summary>
    internal static bool ReadNestedProperties(ContentCursor cursor, lm properties)
    {
        if (ReadMargins(cursor, properties.ᜁ()))
            return true;
        if (ReadMargins(cursor, properties.ᜀ()))
            return true;

        if (cursor.ᜭ() == BookmarkStart.b("⩴", 14))
        {
            double value = ValueConverter.ᜎ(cursor.ᜪ());
            properties.ᜁ().ᜀ(value);
            properties.ᜁ().ᜁ(value);
            properties.ᜀ().ᜁ(value);
            properties.ᜀ().ᜀ(value);
            properties.ᜀ().ᜀ(true);
            properties.ᜀ().ᜁ(true);
            properties.ᜁ().ᜁ(true);
            properties.ᜁ().ᜀ(true);
            return true;
        }
        return false;
    }

    internal static bool ApplyObjectFormat(RtfImporter importer, DocumentObject owner, CharacterFormat characterFormat, Style style)
    {
        // Any ShapeObject other than a ShapeGroup is rejected before the cursor is examined.
        if (owner is ShapeObject && !(owner is ShapeGroup))
        {
            return false;
        }

        ContentCursor cursor = importer.CurrentToken();
        DocumentObject target = owner;
        string bookMarkID = cursor.ᜣ();
        string text = cursor.ᜭ();

        // For a Body owner and one of the listed keywords, content is sent to a paragraph instead
        // of the body: the last paragraph tracked by the importer if there is one, otherwise the
        // body's last paragraph.
        if (owner is Body)
        {
            if ((bookMarkID == BookmarkStart.b("⩴", 8) && text == BookmarkStart.b("⩴", 8))
                || text == BookmarkStart.b("⩴", 8)
                || text == BookmarkStart.b("⩴", 8)
                || text == BookmarkStart.b("⩴", 8)
                || text == BookmarkStart.b("⩴", 8)
                || text == BookmarkStart.b("⩴", 8)
                || text == BookmarkStart.b("⩴", 8)
                || text == BookmarkStart.b("⩴", 8)
                || text == BookmarkStart.b("⩴", 8)
                || text == BookmarkStart.b("⩴", 8)
                || text == BookmarkStart.b("⩴", 8)
                || text == BookmarkStart.b("⩴", 8)
                || text == BookmarkStart.b("⩴", 8)
                || text == BookmarkStart.b("⩴", 8)
                || text == BookmarkStart.b("⩴", 8)
                || text == BookmarkStart.b("⩴", 8))
            {
                if (importer.Paragraphs().Count != 0)
                {
                    target = (Paragraph)importer.Paragraphs()[importer.Paragraphs().Count - 1];
                }
                else
                {
                    Body body = (Body)owner;
                    // When the body has no paragraph, a new one is appended and also added to the
                    // importer's list, so later calls take the first branch and reuse it.
                    if (body.LastParagraph == null)
                    {
                        body.ᜀ(new Paragraph(importer.Document()));
                        importer.Paragraphs().Add(body.LastParagraph);
                    }
                    target = body.LastParagraph;
                }
            }
        }

        // cursor.ᜭ() is read again here, so the dispatch does not depend on the earlier keyword
        // test.
        string key = cursor.ᜭ();
        if (key == null)
            return false;

        if (key == BookmarkStart.b("⩴", 8))
        {
            re.ᜀ(importer, target, characterFormat);
            return true;
        }
        else if (key == BookmarkStart.b("⩴", 8))
        {
            return ReadObjectProperties(importer, target);
        }
        else if (key == BookmarkStart.b("⩴", 8))
        {
            rf.ᜀ(importer, target, characterFormat);
            return true;
        }
        else if (key == BookmarkStart.b("⩴", 8))
        {
            adp.ᜀ(importer, target, characterFormat, style);
            return true;
        }
        else if (key == BookmarkStart.b("⩴", 8))
        {
            sprᵮ.ᜀ(importer, target, characterFormat);
            return true;
        }
        else if (key == BookmarkStart.b("⩴", 8))
        {
            sprᢴ.ᜀ(importer, target, characterFormat);
            return true;
        }
        else if (key == BookmarkStart.b("⩴", 8))
        {
            // The ready flag is true only while the handler runs, which lets the handler and the
            // code it calls see that state through IsReady().
            importer.SetReady(true);
            aap.ᜀ(importer, target, characterFormat);
            importer.SetReady(false);
            return true;
        }
        else if (key == BookmarkStart.b("⩴", 8) || key == BookmarkStart.b("⩴", 8))
        {
            importer.SetReady(true);
            io.ᜀ(importer, target, characterFormat);
            importer.SetReady(false);
            return true;
        }
        else if (key == BookmarkStart.b("⩴", 8) || key == BookmarkStart.b("⩴", 8) || key == BookmarkStart.b("⩴", 8))
        {
            importer.SetReady(true);
            acb shape = new acb();
            // One shape class handles all three keywords, and the flag passed to ᜀ records whether
            // the name matched one particular keyword.
            shape.ᜀ(cursor.ᜭ() == BookmarkStart.b("⩴", 8));
            shape.ᜀ(importer, target, characterFormat);
            importer.SetReady(false);
            return true;
        }
        else if (key == BookmarkStart.b("⩴", 8))
        {
            importer.SetReady(true);
            ado shape = new ado();
            shape.ᜀ(importer, target, characterFormat);
            importer.SetReady(false);
            return true;
        }
        else if (key == BookmarkStart.b("⩴", 8))
        {
            // This keyword returns false on purpose, so the caller treats the token as not
            // handled.
            return false;
        }
        else if (key == BookmarkStart.b("⩴", 8) || key == BookmarkStart.b("⩴", 8) || key == BookmarkStart.b("⩴", 8) || key == BookmarkStart.b("⩴", 8))
        {
            // These four keywords are claimed and skipped without any processing.
            return true;
        }
        return false;
    }

    /// <summary>
    /// Claims the token only on a name match and stores cursor.ᜢ() as attribute 897.
    /// </summary>
    internal bool ReadWrapStyle(sprᷭ shape)
    {
        ContentCursor cursor = this.CurrentToken();
        if (cursor.ᜭ() == BookmarkStart.b("⩴", 19))
        {
            shape.SetAttr(897, cursor.ᜢ());
            return true;
        }
        else
            return false;
    }

    private static bool ReadObjectProperties(RtfImporter importer, DocumentObject owner)
    {
        ContentCursor cursor = importer.CurrentToken();
        // Runs only when cursor.ᜣ() matches the group keyword. Otherwise the caller's dispatch
        // gets false.
        if (cursor.ᜣ() != BookmarkStart.b("⩴", 8))
        {
            return false;
        }

        // Both start empty, so a group without these keys publishes empty strings instead of null.
        // When a key occurs more than once, the last occurrence wins.
        string name = "";
        string value = "";
        while (cursor.ᜧ())
        {
            string key = cursor.ᜭ();
            if (key == null)
                continue;
            if (key == BookmarkStart.b("⩴", 8))
            {
                name = ValueConverter.ᜁ(cursor.ᜪ());
            }
            else if (key == BookmarkStart.b("⩴", 8))
            {
                value = cursor.ᜪ();
            }
        }
        // The name and value are published on the importer only while the nested tokens are
        // processed, so rf.ᜀ can read them. They are reset to null afterwards.
        importer.SetCurrentName(name);
        importer.SetPendingValue(value);

        while (cursor.ᜃ(BookmarkStart.b("⩴", 8)))
        {
            if (cursor.ᜭ() == BookmarkStart.b("⩴", 8))
            {
                rf.ᜀ(importer, owner, (CharacterFormat)null);
            }
            else
            {
                // Tokens other than the handled keyword are passed to cursor.ᜂ() so the loop moves
                // past them.
                cursor.ᜂ();
            }
        }

        importer.SetCurrentName(null);
        importer.SetPendingValue(null);
        return true;
    }

    internal static void ParseShapeBounds(RtfImporter importer, string value, bool fitWidth, bool fitHeight, sprᷭ shape)
    {
        // The shared statics are reset before any check, so an empty or unparsable value leaves no
        // results from a previous shape.
        RtfImporter.isWidthScaled = false;
        RtfImporter.isHeightScaled = false;
        RtfImporter.scaleFactor = 1d;
        if (!StringHelper.ᜋ(value))
            return;

        string[] array = value.Trim().Split(new char[] { ' ' });
        int[] bounds = new int[4];
        for (int index = 0; index < array.Length && index < 4; index++)
        {
            // A part parsed as int.MinValue aborts the whole call, and no attributes are set. If
            // fewer than four parts are given, the remaining bounds stay 0.
            int num = sprầ.ᜊ(array[index]);
            if (num == int.MinValue)
                return;
            bounds[index] = num;
        }

        // Example: "100 200 500 400" gives width 400 and height 200. shapeWidth and shapeHeight
        // receive the right and bottom values, 500 and 400, not the size.
        int width = bounds[2] - bounds[0];
        int height = bounds[3] - bounds[1];
        RtfImporter.shapeWidth = bounds[2];
        RtfImporter.shapeHeight = bounds[3];

        // The height check avoids dividing by zero. With an original size of 300 by 100, the ratio
        // 2 is below the original ratio 3, so fitWidth gives width 400 * 3 = 1200 and scaleFactor
        // becomes 3.
        if (height > 0)
        {
            double ratio = (double)width / (double)height;
            double originalRatio = importer.OriginalWidth() / importer.OriginalHeight();
            if (fitWidth && ratio < originalRatio)
            {
                width = (int)(width * originalRatio);
                RtfImporter.scaleFactor = originalRatio;
                RtfImporter.isWidthScaled = true;
            }
            if (fitHeight && ratio > originalRatio)
            {
                height = (int)(height / originalRatio);
                RtfImporter.scaleFactor = originalRatio;
                RtfImporter.isHeightScaled = true;
            }
        }

        // Width and height are converted with ValueConverter.ᜊ only when ValueConverter.ᜀ accepts
        // the pair. The result of ᜁ is not used.
        if (ValueConverter.ᜀ(width, height))
        {
            ValueConverter.ᜁ(width, height);
            width = ValueConverter.ᜊ(width);
            height = ValueConverter.ᜊ(height);
        }

        // Left and top are stored unscaled, while width and height may have been fitted and
        // converted above.
        shape.SetAttr(4125, bounds[0]);
        shape.SetAttr(4126, bounds[1]);
        shape.SetAttr(4127, width);
        shape.SetAttr(4128, height);
    }

    internal static bool ReadShapeContent(RtfImporter importer, ShapeObject shape)
    {
        ContentCursor cursor = importer.CurrentToken();
        string name = cursor.ᜭ();
        if (name == null)
            return false;

        if (name == BookmarkStart.b("⩴", 15))
        {
            // The name is read from the cursor again and passed to the handler along with the
            // shape.
            sprᢒ.ᜀ(importer, cursor.ᜭ(), (DocumentObject)shape);
            return true;
        }
        else if (name == BookmarkStart.b("⩴", 15))
        {
            sprᶏ.ApplyNumbering(importer, shape, null);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The sprᷲ overload pairs the value setter ᜁ with flag ᜀ(true). The sprᱴ overload below uses
    /// the opposite pairing.
    /// </summary>
    private static bool ReadMargins(ContentCursor cursor, sprᷲ margins)
    {
        string name = cursor.ᜭ();
        if (name == null)
            return false;

        if (name == BookmarkStart.b("⩴", 15))
        {
            margins.ᜁ(ValueConverter.ᜎ(cursor.ᜪ()));
            margins.ᜀ(true);
            return true;
        }
        else if (name == BookmarkStart.b("⩴", 15))
        {
            margins.ᜀ(ValueConverter.ᜎ(cursor.ᜪ()));
            margins.ᜁ(true);
            return true;
        }
        return false;
    }

    private static bool ReadMargins(ContentCursor cursor, sprᱴ margins)
    {
        string name = cursor.ᜭ();
        if (name == null)
            return false;

        if (name == BookmarkStart.b("⩴", 16))
        {
            margins.ᜀ(ValueConverter.ᜎ(cursor.ᜪ()));
            margins.ᜁ(true);
            return true;
        }
        else if (name == BookmarkStart.b("⩴", 16))
        {
            margins.ᜁ(ValueConverter.ᜎ(cursor.ᜪ()));
            margins.ᜀ(true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Chooses the run collection by the two flags: ᜃ() when both are set, ᜁ() for useSecondary
    /// alone, and ᜀ() otherwise. The getter in the loop follows the same choice.
    /// </summary>
    internal void ApplyRunFormatting(bool useSecondary, bool useAlternate)
    {
        int count = this.runList.ᜁ();
        if (useSecondary)
        {
            if (useAlternate)
                count = this.runList.ᜃ();
        }
        else
        {
            count = this.runList.ᜀ();
        }

        for (int i = 0; i < count; i++)
        {
            FormattingTarget item;
            if (useSecondary)
            {
                item = useAlternate ? this.runList.ᜀ(i) : this.runList.ᜁ(i);
            }
            else
            {
                item = this.runList.ᜂ(i);
            }

            FormatSource format = item as FormatSource;
            // Skips items that are not FormatSource, that have a factor of zero or less, that have
            // no character format, or whose format already holds attribute 190.
            if (format == null || format.fmg() <= 0d || format.fmf() == null || format.fmf().HasValue(190))
                continue;

            int fontSize = -1;
            string styleName = format.clw();
            FormatSource style = (FormatSource)this.runList.ᜀ(styleName, format.clu());
            // Walks the style chain by name until a style with attribute 190 is found or a style's
            // bqv() fails StringHelper.ᜋ.
            while (style != null)
            {
                if (style.fmf() != null && style.fmf().HasValue(190))
                {
                    fontSize = (int)style.fmf().FontSize;
                    styleName = null;
                }
                else if (styleName == BookmarkStart.b("⩴", 2))
                {
                    styleName = null;
                }
                else
                {
                    styleName = style.clw();
                }

                if (!StringHelper.ᜋ(style.bqv()) || fontSize != -1)
                    break;

                style = (FormatSource)this.runList.ᜀ(styleName, format.clu());
            }

            // Falls back to 20 when no style in the chain supplied a size.
            if (fontSize == -1)
                fontSize = 20;

            // The size is scaled by the item's percentage. A size of 24 with fmg() of 50 passes 12
            // to sprἌ.ᜂ.
            format.fmf().SetAttr(190, (float)sprἌ.ᜂ(fontSize * format.fmg() / 100d));
        }
    }

    internal static void ApplyParagraphStyle(WelriTec.Fields.ParagraphBase paragraphItem, Style style)
    {
    }

    internal static bool TryReadDocumentHeader(Stream stream)
    {
        // Creates a fresh cursor on the stream and returns true at the first token whose name
        // matches. Other tokens are passed to cursor.ᜂ().
        ContentCursor cursor = new ContentCursor(stream);
        while (cursor.ᜃ(BookmarkStart.b("⩴", 0)))
        {
            string name = cursor.ᜭ();
            if (name != null && name == BookmarkStart.b("⩴", 0))
                return true;
            cursor.ᜂ();
        }
        return false;
    }

    internal static bool TryReadStreamSignature(Stream stream)
    {
        ContentCursor cursor = new ContentCursor(stream);
        while (cursor.ᜃ(BookmarkStart.b("⩴", 5)))
        {
            string name = cursor.ᜭ();
            // A match on the outer keyword starts an inner search for a second keyword. If that
            // search ends without a match, the outer loop continues without calling ᜂ on the
            // token.
            if (name != null && name == BookmarkStart.b("⩴", 5))
            {
                while (cursor.ᜃ(BookmarkStart.b("⩴", 5)))
                {
                    string innerName = cursor.ᜭ();
                    if (innerName != null && innerName == BookmarkStart.b("⩴", 5))
                        return true;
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

    #region internal Methods
    internal static FileFormat DetectFileFormat(Stream stream)
    {
        // Only the first line is compared, and any other line yields Auto. The reader is not
        // disposed, so it does not close the stream, but its buffering may move the stream past
        // that first line.
        StreamReader streamReader = new StreamReader(stream);
        string str = streamReader.ReadLine();
        if (str == BookmarkStart.b("⩴", 14))
            return FileFormat.Odt;
        if (str == BookmarkStart.b("⩴", 14))
            return FileFormat.Ott;
        return FileFormat.Auto;
    }

    /// <summary>
    /// The shape goes to the last tracked paragraph if there is one, otherwise to a non-Body owner.
    /// If neither exists, a new paragraph is created, tracked, and attached to the owner.
    /// </summary>
    internal void AddShapeParagraph(DocumentObject owner, ShapeObject shape)
    {
        if (this.paragraphs.Count > 0)
        {
            this.AddShapeContent(shape, (DocumentObject)(Paragraph)this.paragraphs[this.paragraphs.Count - 1]);
        }
        else if (owner != null && !(owner is Body))
        {
            this.AddShapeContent(shape, owner);
        }
        else
        {
            Paragraph paragraph = new Paragraph(this.document);
            this.AddShapeContent(shape, paragraph);
            this.paragraphs.Add((object)paragraph);
            if (owner != null)
            {
                owner.ᜀ((Paragraph)this.paragraphs[this.paragraphs.Count - 1]);
            }
        }
    }

    /// <summary>
    /// Images attach their ImageData and text boxes attach their InternerTextbox; any other shape
    /// type is attached itself.
    /// </summary>
    internal void AddShapeContent(ShapeObject shape, DocumentObject owner)
    {
        switch (shape.ShapeType)
        {
            case ShapeType.Image:
                owner.ᜀ(shape.ImageData);
                break;
            case ShapeType.TextBox:
                owner.ᜀ(shape.InternerTextbox);
                break;
            default:
                owner.ᜀ(shape);
                break;
        }

    }
    #endregion

    #region Property

    internal Document Document()
    {
        return this.document;
    }

    internal spr᭕ Reader()
    {
        return this.reader;
    }

    /// <summary>
    /// Returns whatever SetCurrentToken stored last, which may be null before the first call.
    /// </summary>
    internal ContentCursor CurrentToken()
    {
        return this.currentToken;
    }

    internal void SetCurrentToken(ContentCursor cursor)
    {
        this.currentToken = cursor;
    }

    internal sprṉ Runs()
    {
        return this.runList;
    }

    internal sprᨄ BookmarkList()
    {
        return this.bookmarkList;
    }

    internal hh StyleHelper()
    {
        return this.styleHelper;
    }

    internal string Text()
    {
        return this.text;
    }

    internal void SetText(string value)
    {
        this.text = value;
    }

    internal bool IsNested()
    {
        return this.isNested;
    }

    internal void SetNested(bool value)
    {
        this.isNested = value;
    }

    internal bool IsInField()
    {
        return this.isInField;
    }

    internal void SetInField(bool value)
    {
        this.isInField = value;
    }

    internal int Scale()
    {
        return this.scale;
    }
    internal void SetScale(int value)
    {
        this.scale = value;
    }
    internal int CurrentIndex()
    {
        return this.currentIndex;
    }

    internal void SetCurrentIndex(int value)
    {
        this.currentIndex = value;
    }
    internal string LastStyleName()
    {
        return this.lastStyleName;
    }
    internal void SetLastStyleName(string value)
    {
        this.lastStyleName = value;
    }
    internal Hashtable BookmarkTable()
    {
        return this.bookmarkTable;
    }
    internal Stack StateStack()
    {
        return this.stateStack;
    }
    internal bool IsInHeader()
    {
        return this.isInHeader;
    }
    internal void SetInHeader(bool value)
    {
        this.isInHeader = value;
    }

    internal bool IsSuppressed()
    {
        return this.isSuppressed;
    }

    internal void SetSuppressed(bool value)
    {
        this.isSuppressed = value;
    }

    internal bool IsHidden()
    {
        return this.isHidden;
    }

    internal void SetHidden(bool value)
    {
        this.isHidden = value;
    }
    internal ArrayList Paragraphs()
    {
        return this.paragraphs;
    }
    /// <summary>
    /// Replaces the list reference, so later calls to ApplyObjectFormat and AddShapeParagraph work
    /// with the new list.
    /// </summary>
    internal void SetParagraphs(ArrayList value)
    {
        this.paragraphs = value;
    }
    internal aaq ListState()
    {
        return this.listState;
    }

    internal void SetListState(aaq value)
    {
        this.listState = value;
    }

    internal bool IsFirstRun()
    {
        return this.isFirstRun;
    }

    internal void SetFirstRun(bool value)
    {
        this.isFirstRun = value;
    }

    internal bool IsBreakPending()
    {
        return this.isBreakPending;
    }

    internal void SetBreakPending(bool value)
    {
        this.isBreakPending = value;
    }

    internal bool HasNextSection()
    {
        return this.hasNextSection;
    }

    internal void SetHasNextSection(bool value)
    {
        this.hasNextSection = value;
    }

    /// <summary>
    /// Read by ParseShapeBounds. It stays NaN until ReadOriginalSize has stored a height.
    /// </summary>
    private double OriginalHeight()
    {
        return this.originalHeight;
    }
    private double OriginalWidth()
    {
        return this.originalWidth;
    }
    internal string CurrentName()
    {
        return this.currentName;
    }
    internal void SetCurrentName(string value)
    {
        this.currentName = value;
    }
    internal string PendingValue()
    {
        return this.pendingValue;
    }
    internal void SetPendingValue(string value)
    {
        this.pendingValue = value;
    }

    internal adk ElementKind()
    {
        return this.elementKind;
    }

    internal void SetElementKind(adk value)
    {
        this.elementKind = value;
        return;
    }

    public Hashtable PropertyTable()
    {
        return this.propertyTable;
    }

    public bool IsReady()
    {
        return this.isReady;
    }

    /// <summary>
    /// ApplyObjectFormat sets this to true just before a handler call and back to false after it
    /// returns.
    /// </summary>
    public void SetReady(bool value)
    {
        this.isReady = value;
    }

    public int NestingLevel()
    {
        return this.nestingLevel;
    }
    public void SetNestingLevel(int value)
    {
        this.nestingLevel = value;
    }
    internal bool IsActive()
    {
        return this.isActive;
    }
    internal void SetActive(bool value)
    {
        this.isActive = value;
    }

    public int ElementCount()
    {
        return this.elementCount;
    }

    /// <summary>
    /// ReadLineValue calls this with the converted cursor value.
    /// </summary>
    public void SetElementCount(int value)
    {
        this.elementCount = value;
    }

    /// <summary>
    /// Stays null until SetFieldTable is called, because neither the field initializer nor the
    /// constructor creates a table.
    /// </summary>
    internal Hashtable FieldTable()
    {
        return this.fieldTable;
    }

    internal void SetFieldTable(Hashtable value)
    {
        this.fieldTable = value;
    }

    internal ListStyleHolder StyleSheet()
    {
        return this.styleSheet;
    }

    internal void SetStyleSheet(ListStyleHolder value)
    {
        this.styleSheet = value;
    }
    #endregion
}
