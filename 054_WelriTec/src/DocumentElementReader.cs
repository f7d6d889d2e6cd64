/*
 * Reads one serialized content element from the document stream into a typed in-memory object and
 * hands it to the context's consumer. ReadElement records the current element name, builds the
 * object through CreateElement from a looked-up type key, fills shared attributes with
 * ReadAttributes, then walks the child elements and routes each known child to the writer for the
 * object's type. Both name-to-index tables are built lazily on first use and cached in static
 * fields of LookupTables, so later calls reuse them. Every call goes through the reader returned
 * by A_0.wxa(), whose position advances as elements and attributes are consumed.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Formatting;

internal class DocumentElementReader
{
    private DocumentElementReader()
    {
    }

    /// <summary>
    /// A_1 is not inspected here; it is passed unchanged to the final dgz call together with the
    /// finished element.
    /// </summary>
    internal static void ReadElement(DocumentContext8 A_0, bool A_1)
    {
        StreamDocumentReader toc = A_0.wxa();
        // The name is captured before any reading so that the loop below knows which enclosing
        // element it is still inside.
        string tocEntry = toc.jhl();

        // CreateElement throws if jhm yields null or a key outside its table, so an element with a
        // missing or unknown type never reaches the loop.
        ContentElement item = CreateElement(toc.jhm(BookmarkStart.b("&E75<. o;^+频c\'ω\'t.", 7), null));

        ReadAttributes(A_0, item);
        // Each pass handles one child; jht(tocEntry) returns false once the children of the
        // captured element are exhausted.
        while (toc.jht(tocEntry))
        {
            string text = toc.jhl();
            // A child with no name is skipped with jht() so the loop still advances instead of
            // rereading the same position.
            if (text == null)
            {
                toc.jht();
                continue;
            }
            // The 11-entry child table is built once and then reused by every later call.
            if (LookupTables.aiad == null)
            {
                Dictionary<string, int> val = new Dictionary<string, int>(11);
                val.Add(BookmarkStart.b("$__= : o;", 7), 0);
                val.Add(BookmarkStart.b("&C__= : o;", 7), 1);
                val.Add(BookmarkStart.b("(A__= : o;", 7), 2);
                val.Add(BookmarkStart.b("*?__= : o;", 7), 3);
                val.Add(BookmarkStart.b(",=__= : o;", 7), 4);
                val.Add(BookmarkStart.b(".;__= : o;", 7), 5);
                val.Add(BookmarkStart.b("09__= : o;", 7), 6);
                val.Add(BookmarkStart.b("27__= : o;", 7), 7);
                val.Add(BookmarkStart.b("45__= : o;", 7), 8);
                val.Add(BookmarkStart.b("65__= : o;", 7), 9);
                val.Add(BookmarkStart.b("87__= : o;", 7), 10);
                LookupTables.aiad = val;
            }
            int num;
            // Unrecognized child names are skipped rather than rejected, so unknown content does
            // not stop the read.
            if (!LookupTables.aiad.TryGetValue(text, out num))
            {
                toc.jht();
                continue;
            }
            // Each handler runs only when the created element has the matching type; otherwise the
            // child is left unconsumed here and the loop continues.
            switch (num)
            {
                case 0:
                    if (item is FormattedText)
                    {
                        FormattedText pageRef = (FormattedText)item;
                        CharacterFormat format = CharacterFormatBuilder.BuildCharacterFormat(A_0, (FormattedText)item);
                        // The format is attached through nrk only when it holds at least one
                        // entry, so an empty format leaves the element unchanged.
                        if (format.Count > 0)
                        {
                            pageRef.nrk(format);
                        }
                        // The character style name is assigned after nrk and only when fif()
                        // returns a value.
                        if (item.fif() != null)
                        {
                            format.CharStyleName = item.fif();
                        }
                    }
                    break;
                case 1:
                    if (item is FormattedTextRun)
                    {
                        HyperlinkWriter.jpk(A_0, (FormattedTextRun)item);
                    }
                    break;
                case 2:
                    if (item is BookmarkElement)
                    {
                        CommentWriter.fil(A_0, (BookmarkElement)item);
                    }
                    break;
                case 3:
                    if (item is FormatOptions)
                    {
                        FormatWriter.WriteRun(A_0, (FormatOptions)item);
                    }
                    break;
                case 4:
                    if (item is CellSpec)
                    {
                        FormatWriter.WriteWidth(A_0, (CellSpec)item);
                    }
                    break;
                case 5:
                    if (item is RowFormatContainer)
                    {
                        FormatWriter.WriteRowFormat(A_0, (RowFormatContainer)item);
                    }
                    break;
                case 6:
                    if (item is CellFormatContainer)
                    {
                        FormatWriter.WriteCellFormat(A_0, (CellFormatContainer)item);
                    }
                    break;
                case 7:
                    if (item is ShapeNode)
                    {
                        ShapeFormatWriter.ApplyFrameSettings(A_0, (ShapeNode)item);
                    }
                    break;
                case 8:
                    if (item is BookmarkElement2)
                    {
                        PropertyHelper.Initialize(A_0, (BookmarkElement2)item);
                    }
                    break;
                case 9:
                    if (item is FieldBeginElement)
                    {
                        FieldWriter2.mgv(A_0, (FieldBeginElement)item);
                    }
                    break;
                case 10:
                    if (item is ShapeElement)
                    {
                        ShapeWriter2.pwc(A_0, (ShapeElement)item);
                    }
                    break;
                default:
                    toc.jht();
                    break;
            }
        }
        // The finished element, cast to CaptionInfo, is passed on with wxh() and the caller's
        // flag.
        A_0.wxb().dgz((CaptionInfo)item, A_0.wxh(), A_1);
    }

    /// <summary>
    /// Maps a type key to a new, empty element instance; a null or unknown key raises
    /// InvalidOperationException whose message includes the key.
    /// </summary>
    private static ContentElement CreateElement(string A_0)
    {
        if (A_0 != null)
        {
            // The 12-entry table is built on first use and cached, like the child table in
            // ReadElement.
            if (LookupTables.aiae == null)
            {
                Dictionary<string, int> val = new Dictionary<string, int>(12);
                val.Add(BookmarkStart.b("$__= : o;", 14), 0);
                val.Add(BookmarkStart.b("&C__= : o;", 14), 1);
                val.Add(BookmarkStart.b("(A__= : o;", 14), 2);
                val.Add(BookmarkStart.b("*?__= : o;", 14), 3);
                val.Add(BookmarkStart.b(",=__= : o;", 14), 4);
                val.Add(BookmarkStart.b(".;__= : o;", 14), 5);
                val.Add(BookmarkStart.b("09__= : o;", 14), 6);
                val.Add(BookmarkStart.b("27__= : o;", 14), 7);
                val.Add(BookmarkStart.b("45__= : o;", 14), 8);
                val.Add(BookmarkStart.b("65__= : o;", 14), 9);
                val.Add(BookmarkStart.b("87__= : o;", 14), 10);
                val.Add(BookmarkStart.b("@6__= : o;", 14), 11);
                LookupTables.aiae = val;
            }
            int num;
            if (LookupTables.aiae.TryGetValue(A_0, out num))
            {
                switch (num)
                {
                    case 0:
                        return new FormattedText();
                    case 1:
                        return new FormattedTextRun();
                    case 2:
                        return new BookmarkElement();
                    case 3:
                        return new BookmarkElement2();
                    case 4:
                        return new FormatOptions();
                    case 5:
                        return new CellSpec();
                    case 6:
                        return new RowFormatContainer();
                    case 7:
                        return new CellFormatContainer();
                    // Indices 8 and 9 both produce a ShapeNode, so two distinct keys lead to the
                    // same element type.
                    case 8:
                        return new ShapeNode();
                    case 9:
                        return new ShapeNode();
                    case 10:
                        return new FieldBeginElement();
                    case 11:
                        return new ShapeElement();
                }
            }
        }
        throw new InvalidOperationException(string.Format(BookmarkStart.b("(C__= : o;", 14), (object)A_0));
    }

    /// <summary>
    /// Walks the attributes of the current element and copies the recognized ones onto A_1.
    /// </summary>
    private static void ReadAttributes(DocumentContext8 A_0, ContentElement A_1)
    {
        StreamDocumentReader toc = A_0.wxa();
        // jhv() is called before the jhw() loop starts, and each jhw() call moves to the next
        // attribute.
        toc.jhv();
        while (toc.jhw())
        {
            // DocumentContext8.wwv gets the first chance at every attribute; when it returns true
            // the attribute counts as handled and the checks below are skipped.
            if (DocumentContext8.wwv(toc, (CaptionInfo)A_1))
            {
                continue;
            }
            string text = toc.jhl();
            if (text == null)
            {
                continue;
            }
            // Exactly one of the four name comparisons applies per attribute; names matching none
            // are ignored.
            if (text == BookmarkStart.b("$<+ \'35", 7))
            {
                A_1.fic(toc.jhn());
            }
            else if (text == BookmarkStart.b("#..+ 83-0#", 7))
            {
                // The raw text goes through UnitConverter3.nvd before it is stored with fie.
                A_1.fie(UnitConverter3.nvd(toc.jhn()));
            }
            else if (text == BookmarkStart.b("#..+0#.+", 7))
            {
                // Applied only to FormattedTextRun and only when the text is non-empty; the value
                // from jho() is reduced by one first, so 3 is stored as 2.
                if (A_1 is FormattedTextRun && Utilities.IsNonEmptyString(toc.jhn()))
                {
                    ((FormattedTextRun)A_1).nsh(toc.jho() - 1);
                }
            }
            else if (text == BookmarkStart.b("#..+. 35", 7))
            {
                // The converted value is passed through DocEnumConverter2.ResolveAlias before fig
                // stores it.
                A_1.fig(DocEnumConverter2.ResolveAlias(UnitConverter3.nvd(toc.jhn())));
            }
        }
    }
}
