/*
 * Builds paragraph content while a document is imported from markup: text runs, spaces, tabs,
 * footnotes, comments, scripts, column breaks, list formatting, drop caps, line numbering and
 * outline levels. Text read from the importer's tokenizer passes through HandleSpacing, which
 * normalizes whitespace and calls JoinLines, and then through AppendText, which either extends the
 * paragraph's last run or adds a new one. DocumentImporter.SharedKey carries whitespace left
 * pending at the end of one text piece into the next. AppendSpaces, AppendTab, InsertComment and
 * InsertFootnote consume and clear it. All members are static, so isListParagraph and SharedKey
 * are shared by every caller.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class ParagraphWriter4
{
    /// <summary>
    /// True only while AppendListParagraph's call to ParseParagraph runs; it is reset to false
    /// straight afterwards, so it marks list context for just that one parse.
    /// </summary>
    private static bool isListParagraph;

    /// <summary>
    /// The private constructor prevents instances; everything is reached through the static
    /// methods.
    /// </summary>
    private ParagraphWriter4()
    {
    }

    /// <summary>
    /// Parses the paragraph first and only then formats it, because the list style is applied to
    /// owner.LastChild, which must be a Paragraph once parsing ends or the cast throws
    /// InvalidCastException. When info is null nothing beyond the parse happens. List formatting is
    /// applied only when isListItem is true.
    /// </summary>
    internal static void AppendListParagraph(DocumentImporter r, string s, ref DocumentObject owner, ListDefinition info, bool isListItem)
    {
        isListParagraph = isListItem;
        ParseParagraph(r, s, owner);
        isListParagraph = false;
        if (info == null)
        {
            return;
        }
        // A null owner is replaced by the body of the document's last section, and because owner
        // is passed by ref the caller receives that resolved body.
        if (owner == null)
        {
            owner = r.Document().LastSection.Body;
        }
        Paragraph paragraph = (Paragraph)owner.LastChild;
        if (isListItem)
        {
            ListStyle listStyle = info.GetListStyle();
            // The importer's current block depth becomes the list level, so markup nesting depth
            // decides the level.
            paragraph.ListFormat.ListLevelNumber = r.BlockDepth();
            paragraph.ListFormat.ApplyStyle(listStyle.Name);
            // The override name is set after ApplyStyle and only when the definition has one;
            // otherwise the style's own numbering is left as it is.
            if (info.GetListOverrideName() != null)
            {
                paragraph.ListFormat.LFOStyleName = info.GetListOverrideName();
            }
            // Records on the shared definition that it has been used by at least one paragraph.
            info.SetApplied(true);
        }
    }

    /// <summary>
    /// Copies line-numbering settings into the owning section, but only when this paragraph is the
    /// first paragraph of its section's body. A start value is written only when its text is
    /// present. The step and restart mode are written only when the step is positive and the
    /// section is not already in Continuous mode. Example: start "5" and step 2 in a section not in
    /// Continuous mode stores start 5, step 2 and RestartSection. A step of 0 leaves only the start
    /// value stored.
    /// </summary>
    private static void AddLineNumbersInformation(Paragraph owner, FieldInfo2 obj)
    {
        if (owner.GetOwnerSection() == null)
        {
            return;
        }
        // Reference comparison: any other paragraph of the section, including one in a table,
        // returns here without changes.
        if (owner != owner.GetOwnerSection().Body.Paragraphs[0])
        {
            return;
        }
        if (Utilities2.HasText(obj.GetLineNumberStart()))
        {
            owner.GetOwnerSection().SectPr.SetAttr(2200, ValueConverter.ToInt32(obj.GetLineNumberStart()));
            owner.GetOwnerSection().SectPr.SetAttr(2050, true);
        }
        if (obj.GetLineNumberStep() <= 0)
        {
            return;
        }
        if (owner.GetOwnerSection().SectPr.GetRestartMode() == LineNumberingRestartMode.Continuous)
        {
            return;
        }
        owner.GetOwnerSection().SectPr.SetAttr(2180, obj.GetLineNumberStep());
        owner.GetOwnerSection().SectPr.SetAttr(2110, LineNumberingRestartMode.RestartSection);
        // Alongside the section settings, this paragraph's own attribute 1130 is set to false.
        owner.Format.SetAttr(1130, false);
    }

    /// <summary>
    /// Remaps a paragraph's horizontal alignment and its cell's vertical alignment, and only for
    /// paragraphs inside a table cell whose text direction is RightToLeft. The alignment is read
    /// before the cell check, but nothing changes outside such cells.
    /// </summary>
    private static void SetHorizontalAndVerticalAlignment(Paragraph owner)
    {
        HorizontalAlignment alignment = owner.Format.HorizontalAlignment;
        if (!owner.IsInCell)
        {
            return;
        }
        // IsInCell is taken to mean that OwnerTextBody is a TableCell; the casts here depend on
        // it.
        TextDirection direction = ((TableCell)owner.OwnerTextBody).CellFormat.TextDirection;
        VerticalAlignment alignment2 = ((TableCell)owner.OwnerTextBody).CellFormat.VerticalAlignment;
        if (direction != TextDirection.RightToLeft)
        {
            return;
        }
        // Each branch returns, so only the first matching pair is rewritten and the result is not
        // re-examined. Example: Left with Top becomes Right with Top and is not then turned into
        // Right with Bottom by the later branch. Pairs not listed, such as Center with Middle, are
        // left unchanged.
        if ((alignment == HorizontalAlignment.Left) && (alignment2 == VerticalAlignment.Bottom))
        {
            ((TableCell)owner.OwnerTextBody).CellFormat.VerticalAlignment = VerticalAlignment.Top;
            return;
        }
        if ((alignment == HorizontalAlignment.Right) && (alignment2 == VerticalAlignment.Bottom))
        {
            owner.Format.HorizontalAlignment = HorizontalAlignment.Left;
            return;
        }
        if ((alignment == HorizontalAlignment.Center) && (alignment2 == VerticalAlignment.Bottom))
        {
            owner.Format.HorizontalAlignment = HorizontalAlignment.Left;
            ((TableCell)owner.OwnerTextBody).CellFormat.VerticalAlignment = VerticalAlignment.Middle;
            return;
        }
        if ((alignment == HorizontalAlignment.Left) && (alignment2 == VerticalAlignment.Top))
        {
            owner.Format.HorizontalAlignment = HorizontalAlignment.Right;
            return;
        }
        if ((alignment == HorizontalAlignment.Right) && (alignment2 == VerticalAlignment.Top))
        {
            ((TableCell)owner.OwnerTextBody).CellFormat.VerticalAlignment = VerticalAlignment.Bottom;
            return;
        }
        if ((alignment == HorizontalAlignment.Left) && (alignment2 == VerticalAlignment.Middle))
        {
            owner.Format.HorizontalAlignment = HorizontalAlignment.Center;
            ((TableCell)owner.OwnerTextBody).CellFormat.VerticalAlignment = VerticalAlignment.Top;
            return;
        }
        if ((alignment == HorizontalAlignment.Right) && (alignment2 == VerticalAlignment.Middle))
        {
            owner.Format.HorizontalAlignment = HorizontalAlignment.Center;
            ((TableCell)owner.OwnerTextBody).CellFormat.VerticalAlignment = VerticalAlignment.Bottom;
            return;
        }
        if ((alignment == HorizontalAlignment.Center) && (alignment2 == VerticalAlignment.Top))
        {
            owner.Format.HorizontalAlignment = HorizontalAlignment.Right;
            ((TableCell)owner.OwnerTextBody).CellFormat.VerticalAlignment = VerticalAlignment.Middle;
        }
    }

    /// <summary>
    /// For every tab in first, adds a clone with Clear justification to second, so second receives
    /// clearing tabs at the same positions. If either collection is null, or first is empty,
    /// nothing happens.
    /// </summary>
    private static void CheckTabAlignment(TabCollection first, TabCollection second)
    {
        if ((first != null) && (second != null))
        {
            for (int i = 0; i < first.Count; i++)
            {
                Tab tab = first[i].CloneTab();
                tab.Justification = TabJustification.Clear;
                second.AddTab(tab);
            }
        }
    }

    /// <summary>
    /// Splits the leading characters of a paragraph into a clone inserted just before it. This
    /// happens only when the paragraph has format key 1450, has children and obj is not null. The
    /// clone receives copies of the leading text and is given Normal drop-cap position and Square
    /// wrapping.
    /// </summary>
    private static void CheckWrapSettingBeforeInsertingDropCap(Paragraph p, FieldInfo2 obj)
    {
        if (!p.Format.HasKey(1450))
        {
            return;
        }
        if (p.ChildObjects.Count == 0)
        {
            return;
        }
        if (obj == null)
        {
            return;
        }
        Paragraph item = (Paragraph)p.Clone();
        p.Owner.InsertBefore(item, p);
        // The character count is the drop-cap length, with 1 as the minimum. In word mode it is
        // replaced by the length of the first regex match in the paragraph text; if nothing
        // matches, indexing [0] throws.
        int count = (obj.GetDropCapLength() > 1) ? obj.GetDropCapLength() : 1;
        if (obj.IsDropCapWord())
        {
            count = Regex.Matches(p.Text, BookmarkStart.b("", 7))[0].Length;
        }
        int i = 0;
        // Non-text children are skipped. When a whole run is removed, i is not advanced, because
        // the next child shifts into position i. Example: count 3 with runs "Ab" and "cdef"
        // removes "Ab" (count 1), then copies "c" and leaves "def" in the paragraph.
        while ((i < p.ChildObjects.Count) && (count > 0))
        {
            if (!(p.ChildObjects[i] is TextRange))
            {
                i++;
                continue;
            }
            TextRange range = (TextRange)p.ChildObjects[i];
            TextRange range2 = (TextRange)range.Clone();
            if (count < range.Text.Length)
            {
                range2.Text = range2.Text.Substring(0, count);
                range.Text = range.Text.Substring(count);
                count = 0;
                i++;
            }
            else
            {
                range.RemoveSelf();
                count -= range.Text.Length;
            }
            item.ChildObjects.Add(range2);
        }
        item.Format.SetAttr(1440, DropCapPosition.Normal);
        item.Format.SetAttr(1340, WrapMode.Square);
        // If every run was moved, the emptied original paragraph is removed. Otherwise key 1450 is
        // removed from it so that only the clone keeps that setting.
        if (!p.HasChildElements)
        {
            p.RemoveSelf();
        }
        else
        {
            p.Format.Remove(1450);
        }
    }

    /// <summary>
    /// Stores the outline level as the markup value minus one, so "3" becomes 2. When the attribute
    /// has no text, 9 is stored. Under C#'s default unchecked conversion, a value of "0" gives
    /// (byte)(-1), which is 255.
    /// </summary>
    private static void ReadOutlineLevel(DocumentImporter r, Paragraph p)
    {
        AttributeReader reader = r.Tokenizer();
        reader.ReadStartElement();
        string level = reader.GetAttribute(BookmarkStart.b("", 11), null);
        if (Utilities2.HasText(level))
        {
            p.Format.SetAttr(1280, (byte)(ValueConverter.ToInt32(level) - 1));
            return;
        }
        p.Format.SetAttr(1280, (byte)9);
    }

    /// <summary>
    /// Passes the current tokenizer to the importer's alignment reader without doing any other
    /// work.
    /// </summary>
    private static void ApplyAlignment(DocumentImporter r)
    {
        r.ReadAlignment(r.Tokenizer());
    }

    /// <summary>
    /// Concatenates every text chunk read inside the element into ScriptText through the format
    /// string. It then sets shape attribute 952 to true and appends the shape to the paragraph.
    /// </summary>
    private static void InsertScript(DocumentImporter r, Paragraph p)
    {
        AttributeReader reader = r.Tokenizer();
        ShapeObject shape = new ShapeObject(r.Document());
        shape.ScriptType = BookmarkStart.b("", 16);
        while (reader.ReadTextIn(BookmarkStart.b("", 16), XmlDocumentTextHandling.TextAndSignificantAndIgnorable))
        {
            shape.ScriptText = string.Format(BookmarkStart.b("", 16), shape.ScriptText, reader.ReadString());
        }
        shape.ShapePr.SetAttr(952, true);
        p.AppendChildObject(shape);
    }

    /// <summary>
    /// Walks the element's children, sending recognized ones to ReadRuns with the matching element
    /// name. Every other child is skipped so that the reader keeps advancing.
    /// </summary>
    private static void ReadRunGroups(DocumentImporter r, Paragraph p, CharacterFormat charFormat, Style style)
    {
        AttributeReader reader = r.Tokenizer();
        while (reader.ReadChildOf(BookmarkStart.b("", 18)))
        {
            string name = r.Tokenizer().GetElementName();
            if (name != null)
            {
                if (name == BookmarkStart.b("", 18))
                {
                    ReadRuns(r, p, BookmarkStart.b("", 18), charFormat, style);
                    continue;
                }
                if (name == BookmarkStart.b("", 18))
                {
                    ReadRuns(r, p, BookmarkStart.b("", 18), charFormat, style);
                    continue;
                }
            }
            r.Tokenizer().Skip();
        }
    }

    /// <summary>
    /// Reads text nodes inside elementName and passes those whose name matches on to InsertText,
    /// which consumes the current string from the tokenizer.
    /// </summary>
    private static void ReadRuns(DocumentImporter r, Paragraph p, string elementName, CharacterFormat charFormat, Style style)
    {
        AttributeReader reader = r.Tokenizer();
        while (reader.ReadTextIn(elementName, XmlDocumentTextHandling.TextAndSignificantAndIgnorable))
        {
            string name = reader.GetElementName();
            if ((name != null) && (name == ""))
            {
                InsertText(r, p, charFormat, style);
            }
        }
    }

    /// <summary>
    /// When the floating flag is clear and the paragraph already has children, the text is appended
    /// to the last child if it is a TextRange. In that case charFormat and style are ignored. If
    /// the last child is not a TextRange, nothing is added.
    /// </summary>
    private static void AppendText(DocumentImporter r, Paragraph p, CharacterFormat charFormat, string text, Style style)
    {
        if (!r.IsFloatingProperty() && (p.ChildObjects.Count != 0))
        {
            TextRange last = p.ChildObjects[p.ChildObjects.Count - 1] as TextRange;
            if (last != null)
            {
                last.Text = string.Format(BookmarkStart.b("", 5), last.Text, text);
            }
            return;
        }
        // A new run is created only for an empty paragraph or when the floating flag is set.
        // Clearing the flag afterwards makes the following text merge into this run. Example: a
        // floating "Hello" creates a run, and a later " world" extends it.
        TextRange range = new TextRange(r.Document(), text, charFormat);
        if (style != null)
        {
            range.CharacterFormat.CharStyleName = style.Name;
        }
        p.ChildObjects.Add(range);
        r.IsFloatingSetter(false);
    }

    /// <summary>
    /// The locked flag left by the previous call is applied to this paragraph as attribute 1060 and
    /// cleared. The flag is then set from this paragraph's page-break-before setting, so the value
    /// stored here is consumed by the next call.
    /// </summary>
    internal static void AddColumnBreakIfNeeded(DocumentImporter r, Paragraph p, FieldInfo2 info)
    {
        if (r.IsLockedProperty())
        {
            p.Format.SetAttr(1060, true);
            r.IsLockedSetter(false);
        }
        r.IsLockedSetter((info != null) && info.HasPageBreakBefore());
        if ((info == null) || !info.HasColumnBreakBefore())
        {
            return;
        }
        // A column break is appended unless this is the very first paragraph of the first section
        // and it is still empty. At the start of the document a break would have nothing to
        // separate.
        bool isFirst = (p.Document.Sections.Count > 0)
            && (p.Document.Sections[0].Paragraphs.Count > 0)
            && (p.Document.Sections[0].Paragraphs[0] == p);
        if (!isFirst || (p.ChildObjects.Count > 0))
        {
            Break columnBreak = new Break(r.Document(), BreakType.ColumnBreak);
            p.AppendChildObject(columnBreak);
        }
    }

    /// <summary>
    /// Appends a column break at the end of the paragraph when the field info asks for one after
    /// it.
    /// </summary>
    internal static void InsertColumnBreak(DocumentImporter r, Paragraph p, FieldInfo2 info)
    {
        if ((info != null) && info.HasColumnBreakAfter())
        {
            Break columnBreak = new Break(r.Document(), BreakType.ColumnBreak);
            p.AppendChildObject(columnBreak);
        }
    }

    /// <summary>
    /// Splits on CR and LF separately and keeps only the pieces that pass Utilities2.HasText. A CR
    /// LF pair therefore does not leave an extra piece between the two lines.
    /// </summary>
    private static ArrayList GetStringList(string str)
    {
        string[] test = str.Split(new char[] { '\r', '\n' });
        ArrayList list = new ArrayList();
        for (int i = 0; i < test.Length; i++)
        {
            if (Utilities2.HasText(test[i]))
            {
                list.Add(test[i]);
            }
        }
        return list;
    }

    /// <summary>
    /// Starts with the default space text. A matching child element replaces it with GetCount()
    /// spaces, and the last such child wins.
    /// </summary>
    private static void AppendSpaces(DocumentImporter r, Paragraph p, CharacterFormat charFormat, Style style)
    {
        AttributeReader reader = r.Tokenizer();
        string text = CharacterVariants.DefaultSpaceText;
        while (reader.ReadChild())
        {
            string name = reader.GetElementName();
            if ((name != null) && (name == BookmarkStart.b("", 14)))
            {
                text = new string(' ', reader.GetCount());
            }
        }
        // Pending whitespace is folded into this text and cleared so that it is not emitted a
        // second time by a later call.
        if (Utilities2.HasText(DocumentImporter.SharedKey))
        {
            text = string.Format(BookmarkStart.b("", 14), text);
            DocumentImporter.SharedKey = "";
        }
        AppendText(r, p, charFormat, text, style);
    }

    /// <summary>
    /// The tab text is appended before the children are read. The loop then consumes children only
    /// up to the first one with the matching name and returns there.
    /// </summary>
    private static void AppendTab(DocumentImporter r, Paragraph p, CharacterFormat charFormat, Style style)
    {
        string text = CharacterVariants.DefaultTabText;
        if (Utilities2.HasText(DocumentImporter.SharedKey))
        {
            text = string.Format(BookmarkStart.b("", 1), text);
            DocumentImporter.SharedKey = "";
        }
        AppendText(r, p, charFormat, text, style);
        AttributeReader reader = r.Tokenizer();
        while (reader.ReadChild())
        {
            string name = reader.GetElementName();
            if ((name != null) && (name == BookmarkStart.b("", 1)))
            {
                return;
            }
        }
    }

    /// <summary>
    /// Saves the importer's current text and restores it after ReadField, so whatever field reading
    /// leaves there is discarded.
    /// </summary>
    private static void ReadFieldCode(DocumentImporter r, Paragraph p, FieldInfo2 info, DocumentObject owner)
    {
        string text = r.CurrentTextProperty();
        AttributeReader reader = r.Tokenizer();
        while (reader.ReadChild())
        {
            r.ReadAlignment(reader);
        }
        ReadField(r, p, BookmarkStart.b("", 2), info, owner);
        r.CurrentTextSetter(text);
    }

    /// <summary>
    /// Creates a footnote, or an endnote when the attribute matches, that is auto-numbered by
    /// default and copies charFormat. It reads the marker and content children and appends the
    /// result to the end of p. A null charFormat raises ArgumentNullException before any child is
    /// read.
    /// </summary>
    private static void InsertFootnote(DocumentImporter r, Paragraph p, CharacterFormat charFormat)
    {
        AttributeReader reader = r.Tokenizer();
        FootnoteType type = FootnoteType.Footnote;
        if (reader.GetAttribute(BookmarkStart.b("", 17), BookmarkStart.b("", 17)) == BookmarkStart.b("", 17))
        {
            type = FootnoteType.Endnote;
        }
        Footnote footnote2 = new Footnote(r.Document());
        footnote2.FootnoteType = type;
        footnote2.IsAutoNumbered = true;
        footnote2.CustomMarker = null;
        if (charFormat == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 17));
        }
        charFormat.CopyAttributesTo(footnote2.CharacterFormat);
        while (reader.ReadChildOf(BookmarkStart.b("", 17)))
        {
            string name = reader.GetElementName();
            if (name != null)
            {
                if (name == BookmarkStart.b("", 17))
                {
                    // A marker attribute switches the footnote to a custom marker and turns
                    // auto-numbering off.
                    string marker = reader.GetAttribute(BookmarkStart.b("", 17), null);
                    if (marker != null)
                    {
                        footnote2.IsAutoNumbered = false;
                        footnote2.CustomMarker = marker;
                    }
                    continue;
                }
                if (name == BookmarkStart.b("", 17))
                {
                    // Content is copied with suppression turned on, and SharedKey is cleared so
                    // that whitespace pending from the footnote body cannot leak into the
                    // surrounding paragraph's text.
                    r.IsSuppressedSetter(true);
                    ContentCopier.CopyContent(r, BookmarkStart.b("", 17), footnote2);
                    DocumentImporter.SharedKey = "";
                    r.IsSuppressedSetter(false);
                    continue;
                }
            }
            reader.Skip();
        }
        Paragraph first = GetFirstParagraph(footnote2.TextBody.ChildObjects);
        if (first != null)
        {
            // A custom marker is inserted as a run at the start of the first paragraph of the
            // footnote body, using the outer character format.
            if (!footnote2.IsAutoNumbered)
            {
                first.InsertBefore(new TextRange(r.Document(), footnote2.CustomMarker, charFormat), first.FirstChild);
            }
            else
            {
                new SpacerNode();
            }
        }
        p.AppendChildObject(footnote2);
    }

    /// <summary>
    /// Finds the first paragraph of a collection. It unwraps a leading table to its first row and
    /// first cell, and unwraps one level of StructureDocumentTag to its first child, either a
    /// table's first cell or a paragraph. Any other first item yields null, as does an empty
    /// collection.
    /// </summary>
    internal static Paragraph GetFirstParagraph(DocumentObjectCollection items)
    {
        if (items.Count == 0)
        {
            return null;
        }
        if (items.FirstItem is Table)
        {
            TableRow row = (items.FirstItem as Table).Rows.FirstItem as TableRow;
            if (row == null)
            {
                return null;
            }
            TableCell cell = row.Cells.FirstItem as TableCell;
            if (cell == null)
            {
                return null;
            }
            return cell.GetFirstParagraph();
        }
        if (!(items[0] is StructureDocumentTag))
        {
            return items.FirstItem as Paragraph;
        }
        if (items[0].ChildObjects.Count == 0)
        {
            return null;
        }
        if (items[0].ChildObjects[0] is Table)
        {
            return (items[0].ChildObjects[0] as Table).Rows[0].Cells[0].GetFirstParagraph();
        }
        return items[0].ChildObjects[0] as Paragraph;
    }

    private static void InsertComment(DocumentImporter r, Paragraph p, CharacterFormat charFormat)
    {
        // Pending whitespace is flushed into the paragraph's last run before the comment is added,
        // so that it appears before the comment anchor. The cast requires that last child to be a
        // TextRange.
        if (Utilities2.HasText(DocumentImporter.SharedKey))
        {
            TextRange range = (TextRange)p.LastChild;
            if (range != null)
            {
                range.Text = string.Format(BookmarkStart.b("", 15), range.Text);
            }
            DocumentImporter.SharedKey = "";
        }
        AttributeReader reader = r.Tokenizer();
        Comment obj2 = new Comment(r.Document());
        while (reader.ReadChildOf(BookmarkStart.b("", 15)))
        {
            string name = r.Tokenizer().GetElementName();
            if (name != null)
            {
                if (name == BookmarkStart.b("", 15))
                {
                    // The initial is the upper-cased first character of the author, so "xyz" gives
                    // "X". An author without text leaves the initial unset.
                    obj2.Format.Author = reader.ReadElementValue();
                    if (Utilities2.HasText(obj2.Format.Author))
                    {
                        obj2.Format.Initial = obj2.Format.Author.Substring(0, 1).ToUpper();
                    }
                    continue;
                }
                if (name == BookmarkStart.b("", 15))
                {
                    obj2.Format.DateTime = ValueConverter.ParseDateTime(reader.ReadElementValue());
                    continue;
                }
                if (name == BookmarkStart.b("", 15))
                {
                    // Paragraph and body children are parsed with the comment itself as owner, so
                    // their content lands inside the comment rather than in p.
                    ParseParagraph(r, reader.GetElementName(), obj2);
                    continue;
                }
                if (name == BookmarkStart.b("", 15))
                {
                    BodyReader.ReadBody(r, obj2.Body, null);
                    continue;
                }
            }
            r.Tokenizer().Skip();
        }
        p.AppendChildObject(obj2);
    }

    /// <summary>
    /// Returns the text unchanged when it has neither marker. Otherwise it rebuilds the text from
    /// its non-empty lines. When floating is set, each line is trimmed at the start and prefixed
    /// with the separator unless noSeparator applies.
    /// </summary>
    private static string JoinLines(DocumentImporter r, Paragraph p, string text)
    {
        if ((text.IndexOf(CharacterVariants.LineMarker) < 0) && (text.IndexOf(CharacterVariants.ParagraphMarker) < 0))
        {
            return text;
        }
        ArrayList lines = GetStringList(text);
        text = "";
        for (int i = 0; i < lines.Count; i++)
        {
            string line = (string)lines[i];
            // noSeparator is false for a whitespace-only line and true for the first line of an
            // empty paragraph. Otherwise it is true when the previous line ends with a space,
            // which avoids a doubled gap. Example: "foo " then "bar" adds a separator before "foo"
            // but none before "bar".
            bool previousEndsWithSpace = (i != 0) && IsLastCharSpace((string)lines[i - 1]);
            bool noSeparator;
            if (line.Trim(new char[] { ' ' }).Length <= 0)
            {
                noSeparator = false;
            }
            else if ((i == 0) && (p.ChildObjects.Count == 0))
            {
                noSeparator = true;
            }
            else
            {
                noSeparator = previousEndsWithSpace;
            }
            if (r.IsFloatingProperty())
            {
                string format = BookmarkStart.b("", 8);
                string separator = noSeparator ? "" : BookmarkStart.b("", 8);
                line = string.Format(format, separator, line.TrimStart(new char[] { ' ' }));
            }
            text = string.Format(BookmarkStart.b("", 8), text, line);
        }
        return text;
    }

    /// <summary>
    /// Adds text only when HandleSpacing returns some; whitespace-only input adds nothing.
    /// </summary>
    private static void InsertText(DocumentImporter r, Paragraph p, CharacterFormat charFormat, Style style)
    {
        string text = HandleSpacing(r, p);
        if (Utilities2.HasText(text))
        {
            AppendText(r, p, charFormat, text, style);
        }
    }

    /// <summary>
    /// Converts CR, LF and tab to spaces and joins lines. It then maps the non-breaking hyphen to
    /// U+001E and the soft hyphen to U+001F, and trims and collapses spaces. Example: " a  b " in a
    /// non-empty paragraph returns " a b" and leaves " " in SharedKey.
    /// </summary>
    private static string HandleSpacing(DocumentImporter r, Paragraph p)
    {
        string str = r.Tokenizer().ReadString();
        str = str.Replace('\r', ' ');
        str = str.Replace('\n', ' ');
        str = str.Replace('\t', ' ');
        str = JoinLines(r, p, str);
        str = str.Replace('\u2011', '\u001e');
        str = str.Replace('\u00ad', '\u001f');
        char[] trimChars = new char[] { ' ' };
        string str2 = str.Trim(trimChars);
        bool isEmpty = p.ChildObjects.Count == 0;
        // Whitespace-only input returns null. In a non-empty paragraph it also marks a pending
        // space for the next piece, and in an empty paragraph SharedKey is left as it was.
        if (!Utilities2.HasText(str2))
        {
            if (Utilities2.HasText(str) && !isEmpty)
            {
                DocumentImporter.SharedKey = BookmarkStart.b("", 16);
            }
            return null;
        }
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < str2.Length; i++)
        {
            // A space followed by another space is dropped, so any run of spaces shrinks to the
            // last one.
            if ((i != str2.Length - 1) && (str2[i] == ' ') && (str2[i + 1] == ' '))
            {
                continue;
            }
            builder.Append(str2[i]);
        }
        // A leading space is restored when the raw text began with one or a space was pending, but
        // never at the start of an empty paragraph.
        if ((IsFirstCharSpace(str) || Utilities2.HasText(DocumentImporter.SharedKey)) && !isEmpty)
        {
            builder.Insert(0, ' ');
        }
        // Trailing spaces of the untrimmed text are carried forward so the next text piece can
        // start with them.
        DocumentImporter.SharedKey = GetAppendedSpaces(str);
        return builder.ToString();
    }

    /// <summary>
    /// Counts only trailing ' ' characters, so "ab  " gives two spaces and "ab" gives an empty
    /// string.
    /// </summary>
    private static string GetAppendedSpaces(string str)
    {
        int length = str.TrimEnd(new char[] { ' ' }).Length;
        return new string(' ', str.Length - length);
    }

    /// <summary>
    /// Returns false for any input failing HasText, so a null string never reaches the index.
    /// </summary>
    private static bool IsFirstCharSpace(string str)
    {
        if (!Utilities2.HasText(str))
        {
            return false;
        }
        return (str[0] == ' ');
    }

    /// <summary>
    /// Like IsFirstCharSpace, but tests the last character. Input failing HasText gives false.
    /// </summary>
    private static bool IsLastCharSpace(string str)
    {
        if (Utilities2.HasText(str))
        {
            return (str[str.Length - 1] == ' ');
        }
        return false;
    }
}
