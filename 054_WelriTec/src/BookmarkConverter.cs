/*
 * Turns elements read from the context's DocFieldReader into document nodes and revision records:
 * bookmark starts and ends, comment marks and comment bodies, insertion and deletion revisions,
 * and earlier-format revisions for paragraphs, runs, sections, cells and rows. Each entry point
 * wraps the reader's current element in a FieldEntry2 and branches on its Tag, compared against
 * names returned by BookmarkStart.b. Between a bookmark's start and end its name is held in
 * context.nvm() under the entry id, and comments are held in context.nvq() under the entry id.
 * While revision content is parsed, the active insertion or deletion revision sits on the
 * context.nun stack. ProcessRevisionContent calls back into ProcessBookmarks, so nested content is
 * handled by recursion.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Holds only static members; the private constructor keeps it from being instantiated.
/// </summary>
internal class BookmarkConverter
{
    #region 变量
    /// <summary>
    /// 用一个列表将转换成Bookmark的BookmarkStart临时保存起来
    /// </summary>
    private static List<BookmarkStart> pendingColumnStarts;
    #endregion

    #region 构造函数
    /// <summary>
    /// 构造函数 
    /// </summary>
    private BookmarkConverter()
    {
    }
    #endregion

    /// <summary>
    /// 解析起始标签、正文内容和结束标签构成的书签
    /// </summary>
    internal static void ProcessBookmarks(DocumentContext3 context)
    {
        // The reader is taken from the context and not passed in, so the element to convert must
        // be the reader's current one when this is called.
        DocFieldReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        FieldEntry2 entry = new FieldEntry2(reader);
        // An entry without an id cannot be paired with its end element, so it is ignored.
        if (!entry.HasId)
        {
            return;
        }
        string tag = entry.Tag;
        if (tag == null)
        {
            return;
        }
        // Only the first branch whose name matches runs; the start branch records the label under
        // the id so the later end element can find it.
        if (tag == BookmarkStart.b("൙蒰簴蹶许跺血齾", 4))
        {
            // Recording the label here is what lets the end branch build a BookmarkEnd with the
            // same name, even though the end element carries only the id.
            context.nvm()[entry.Id] = entry.Label;
            BookmarkStart start = new BookmarkStart(context.__n5feceb66ffc86f38d952786c(), entry.Label);
            // Column bounds are copied only when both values are non-negative. For example, Offset
            // 1 and Length 3 give ColumnFirst 1 and ColumnLast 3, while Offset -1 leaves both
            // unset.
            if (entry.Offset >= 0 && entry.Length >= 0)
            {
                start.ColumnFirst = entry.Offset;
                start.ColumnLast = entry.Length;
            }
            // The start goes to context.nvk, the same sink used for comment marks in this method,
            // and is not added to a paragraph.
            context.nvk(start);
        }
        else if (tag == BookmarkStart.b("൙蒰簴蹶许跺血齾", 4))
        {
            // When the stored name is null, no end node is made and the id entry is left in place.
            string name = (string)context.nvm()[entry.Id];
            if (name == null)
            {
                return;
            }
            BookmarkEnd end = new BookmarkEnd(context.__n5feceb66ffc86f38d952786c(), name);
            context.nvk(end);
            // The id is removed only after the end node is added, so a second end with the same id
            // finds no name.
            context.nvm().Remove(entry.Id);
        }
        else if (tag == BookmarkStart.b("൙蒰簴蹶许跺血齾", 4))
        {
            AddCommentStart(context, entry);
        }
        else if (tag == BookmarkStart.b("൙蒰簴蹶许跺血齾", 4))
        {
            AddCommentEnd(context, entry);
        }
        else if (tag == BookmarkStart.b("൙蒰簴蹶许跺血齾", 4))
        {
            // The stack is created on first use, and the revision is pushed before the content is
            // parsed so that nodes built inside can read the current revision from the top of the
            // stack.
            if (context.nun == null)
            {
                context.nun = new Stack<CloneableWrapper>();
            }
            // The pop after parsing means the revision applies only to this element's content and
            // not to elements that follow it.
            context.nun.Push(CreateRevision(entry, RevisionKind.Insertion));
            ProcessRevisionContent(context);
            context.nun.Pop();
        }
        else if (tag == BookmarkStart.b("൙蒰簴蹶许跺血齾", 4))
        {
            if (context.nun == null)
            {
                context.nun = new Stack<CloneableWrapper>();
            }
            context.nun.Push(CreateRevision(entry, RevisionKind.Deletion));
            ProcessRevisionContent(context);
            context.nun.Pop();
        }
    }

    /// <summary>
    /// Passes no lists, so every bookmark node goes into the paragraph's Items, which must then be
    /// non-null.
    /// </summary>
    internal static void ProcessParagraphBookmarks(DocumentContext3 context, WelriTec.Documents.Paragraph paragraph)
    {
        ProcessParagraphBookmarkLists(context, paragraph, null, null);
    }

    /// <summary>
    /// Does the same bookmark, revision and comment handling as ProcessBookmarks, but places
    /// bookmark nodes into a paragraph or into caller lists. It also tracks column-range starts so
    /// that their ends can be flagged.
    /// </summary>
    internal static void ProcessParagraphBookmarkLists(DocumentContext3 context, WelriTec.Documents.Paragraph paragraph, List<BookmarkStart> starts, List<BookmarkEnd> ends)
    {
        DocFieldReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        FieldEntry2 entry = new FieldEntry2(reader);
        if (!entry.HasId)
        {
            return;
        }
        string tag = entry.Tag;
        if (tag == null)
        {
            return;
        }
        if (tag == BookmarkStart.b("൙蒰簴蹶许跺血齾", 5))
        {
            context.nvm()[entry.Id] = entry.Label;
            BookmarkStart start = new BookmarkStart(context.__n5feceb66ffc86f38d952786c(), entry.Label);
            if (entry.Offset >= 0 && entry.Length >= 0)
            {
                start.ColumnFirst = entry.Offset;
                start.ColumnLast = entry.Length;
                // Only starts with a column range are queued, while every end pops one entry. As a
                // result, an end can pop a start it was not created for when ranged and plain
                // bookmarks mix.
                pendingColumnStarts.Add(start);
            }
            // The lists are used only when paragraph is null. A non-null paragraph always wins,
            // and if both paragraph and the matching list are null, the else branch dereferences a
            // null paragraph.
            if (paragraph == null && starts != null)
            {
                starts.Add(start);
            }
            else
            {
                paragraph.Items.Add(start);
            }
        }
        else if (tag == BookmarkStart.b("൙蒰簴蹶许跺血齾", 5))
        {
            string name = (string)context.nvm()[entry.Id];
            if (name == null)
            {
                return;
            }
            BookmarkEnd end = new BookmarkEnd(context.__n5feceb66ffc86f38d952786c(), name);
            // Takes the newest queued start; if it is a table-column bookmark, the end is marked
            // IsCellGroupBkmk so both halves agree.
            if (pendingColumnStarts.Count > 0)
            {
                BookmarkStart pending = pendingColumnStarts[pendingColumnStarts.Count - 1];
                pendingColumnStarts.RemoveAt(pendingColumnStarts.Count - 1);
                if (pending.IsTableColumnBookmark)
                {
                    end.IsCellGroupBkmk = true;
                }
            }
            if (paragraph == null && ends != null)
            {
                ends.Add(end);
            }
            else
            {
                paragraph.Items.Add(end);
            }
            // The id is released only after the end is stored, just as in ProcessBookmarks.
            context.nvm().Remove(entry.Id);
        }
        else if (tag == BookmarkStart.b("൙蒰簴蹶许跺血齾", 5))
        {
            if (context.nun == null)
            {
                context.nun = new Stack<CloneableWrapper>();
            }
            context.nun.Push(CreateRevision(entry, RevisionKind.Insertion));
            ProcessRevisionContent(context);
            context.nun.Pop();
        }
        else if (tag == BookmarkStart.b("൙蒰簴蹶许跺血齾", 5))
        {
            if (context.nun == null)
            {
                context.nun = new Stack<CloneableWrapper>();
            }
            context.nun.Push(CreateRevision(entry, RevisionKind.Deletion));
            ProcessRevisionContent(context);
            context.nun.Pop();
        }
        else if (tag == BookmarkStart.b("൙蒰簴蹶许跺血齾", 5))
        {
            AddCommentStart(context, entry);
        }
        else if (tag == BookmarkStart.b("൙蒰簴蹶许跺血齾", 5))
        {
            AddCommentEnd(context, entry);
        }
    }

    /// <summary>
    /// Reuses the comment already registered under this id in context.nvq(), or creates and
    /// registers one, so that marks and the body built by GetOrCreateComment share one Comment
    /// object.
    /// </summary>
    private static void AddCommentStart(DocumentContext3 context, FieldEntry2 entry)
    {
        WelriTec.Fields.Comment comment;
        // The Count test only skips the lookup on an empty map; ContainsKey alone decides the
        // result.
        if (context.nvq().Count > 0 && context.nvq().ContainsKey(entry.Id))
        {
            comment = context.nvq()[entry.Id];
        }
        else
        {
            comment = new WelriTec.Fields.Comment(context.__n5feceb66ffc86f38d952786c());
            context.nvq().Add(entry.Id, comment);
        }
        CommentMark mark;
        // The start mark is created once per comment; a repeated start for the same id passes the
        // existing mark to nvk again.
        if (comment.CommentMarkStart == null)
        {
            mark = new CommentMark(context.__n5feceb66ffc86f38d952786c(), entry.Id, CommentMarkType.CommentStart);
            comment.CommentMarkStart = mark;
        }
        else
        {
            mark = context.nvq()[entry.Id].CommentMarkStart;
        }
        // Unlike AddCommentEnd, this always hands a mark to nvk, whether it was new or not.
        context.nvk(mark);
    }

    /// <summary>
    /// Unlike AddCommentStart, this never creates a comment. An end whose id is not yet registered,
    /// or whose comment already has an end mark, adds nothing.
    /// </summary>
    private static void AddCommentEnd(DocumentContext3 context, FieldEntry2 entry)
    {
        if (context.nvq().Count == 0)
        {
            return;
        }
        if (!context.nvq().ContainsKey(entry.Id))
        {
            return;
        }
        // A non-null end mark means an end was already handled for this id, so duplicates are
        // dropped.
        CommentMark mark = context.nvq()[entry.Id].CommentMarkEnd;
        if (mark != null)
        {
            return;
        }
        mark = new CommentMark(context.__n5feceb66ffc86f38d952786c(), entry.Id, CommentMarkType.CommentEnd);
        context.nvq()[entry.Id].CommentMarkEnd = mark;
        context.nvk(mark);
    }

    public static void ApplyParagraphFormatRevision(WelriTec.Formatting.ParagraphFormat format, DocFieldReader reader)
    {
        FieldEntry2 entry = new FieldEntry2(reader);
        if (entry.HasId)
        {
            entry.Tag;
        }
    }

    /// <summary>
    /// Reads a level pattern in which each level is '%', a level digit, and two more digit fields
    /// at steps of two characters, optionally followed by one separator. For example, "%1x2x3x."
    /// yields a string of char 0 followed by '.', and for level 0 sets nuc to 1, nue to 2 and nud
    /// to (ListPatternType)3.
    /// </summary>
    internal static void ParseListLevelPattern(CountTarget target, string pattern)
    {
        int index = 0;
        int level = 0;
        StringBuilder builder = new StringBuilder();
        // The loop stops at the first character that is not '%', so a pattern that does not begin
        // with '%' yields an empty string and sets no levels. Each '%' needs six characters after
        // it, or indexing runs past the end.
        while (index < pattern.Length && pattern[index] == '%')
        {
            index++;
            // The level digit is stored as a character whose code is the digit minus one, so '1'
            // becomes char 0 and '3' becomes char 2.
            builder.Append((char)(pattern[index] - '1'));
            // Records the position just after this level's marker in the built string, which is 1
            // for the first level.
            target.nuc()[level] = (byte)builder.Length;
            // Each step of two skips one character between fields, which is not read.
            index += 2;
            target.nue()[level] = pattern[index] - '0';
            index += 2;
            target.nud()[level] = (ListPatternType)(pattern[index] - '0');
            index += 2;
            // At most one separator character is kept per level; if a second non-'%' character
            // follows, the loop ends there.
            if (index < pattern.Length && pattern[index] != '%')
            {
                builder.Append(pattern[index]);
                index++;
            }
            level++;
        }
        // The built string holds the level markers and separators only, in the order read.
        target.ntz(builder.ToString());
    }

    /// <summary>
    /// Acts only when the current element's tag matches. Each matching grandchild element is
    /// applied through FormatApplier with the same entry, so every match uses the id's Prefix and
    /// Timestamp.
    /// </summary>
    public static void ApplyParagraphRunRevisions(DocumentContext3 context, WelriTec.Formatting.ParagraphFormat paragraphFormat, WelriTec.Formatting.CharacterFormat characterFormat)
    {
        DocFieldReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        FieldEntry2 entry = new FieldEntry2(reader);
        if (!entry.HasId)
        {
            return;
        }
        string tag = entry.Tag;
        if (tag == null || tag != BookmarkStart.b("൙蒰簴蹶许跺血齾", 11))
        {
            return;
        }
        // The outer loop walks child elements and the inner loop walks grandchildren. Names that
        // do not match go to the parameterless jgl, so the reader keeps moving.
        while (reader.jgl(BookmarkStart.b("൙蒰簴蹶许跺血齾", 11)))
        {
            if (reader.jgd() == BookmarkStart.b("൙蒰簴蹶许跺血齾", 11))
            {
                while (reader.jgl(BookmarkStart.b("൙蒰簴蹶许跺血齾", 11)))
                {
                    if (reader.jgd() == BookmarkStart.b("൙蒰簴蹶许跺血齾", 11))
                    {
                        FormatApplier.ApplyParagraphFormat(context, paragraphFormat, characterFormat, entry);
                    }
                    else
                    {
                        reader.jgl();
                    }
                }
            }
            else
            {
                reader.jgl();
            }
        }
    }

    /// <summary>
    /// 解析<see cref="T:WelriTec.Section" />
    /// </summary>
    public static void ApplySectionRevision(SectionProperties properties, DocumentContext3 context)
    {
        // The same two-level walk as ApplyParagraphRunRevisions; each matching grandchild builds a
        // new FormatRevision2, so the last match is what properties keeps.
        DocFieldReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        FieldEntry2 entry = new FieldEntry2(reader);
        if (!entry.HasId)
        {
            return;
        }
        string tag = entry.Tag;
        if (tag == null || tag != BookmarkStart.b("൙蒰簴蹶许跺血齾", 6))
        {
            return;
        }
        while (reader.jgl(BookmarkStart.b("൙蒰簴蹶许跺血齾", 6)))
        {
            if (reader.jgd() == BookmarkStart.b("൙蒰簴蹶许跺血齾", 6))
            {
                while (reader.jgl(BookmarkStart.b("൙蒰簴蹶许跺血齾", 6)))
                {
                    if (reader.jgd() == BookmarkStart.b("൙蒰簴蹶许跺血齾", 6))
                    {
                        // The section comes from the context via apb, and the as-cast yields null
                        // if that object is not a Section.
                        WelriTec.Section section = context.__n785f3ec7eb32f30b90cd0fcf().apb(DocumentObjectType.Section) as WelriTec.Section;
                        SectionProperties revision = new SectionProperties(section);
                        // The earlier properties are wrapped in a new SectionProperties together
                        // with the entry's Prefix and Timestamp, and properties is flagged as
                        // changed.
                        properties.IsChangedFormat = true;
                        properties.FormatRevision = new FormatRevision2(revision, entry.Prefix, entry.Timestamp);
                        // nve is true only during the absp call and is reset right after.
                        context.nve = true;
                        ParagraphAttributeBinder.absp(context, section);
                        context.nve = false;
                    }
                    else
                    {
                        reader.jgl();
                    }
                }
            }
            else
            {
                reader.jgl();
            }
        }
    }

    /// <summary>
    /// Only one level of children is walked here. Each match creates a fresh CellFormat, ties it to
    /// the same owner via aok, and parses the earlier cell properties into that copy rather than
    /// into cellFormat.
    /// </summary>
    public static void ApplyCellRevision(WelriTec.Formatting.CellFormat cellFormat, DocumentContext3 context)
    {
        DocFieldReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        FieldEntry2 entry = new FieldEntry2(reader);
        if (!entry.HasId)
        {
            return;
        }
        string tag = entry.Tag;
        if (tag == null || tag != BookmarkStart.b("൙蒰簴蹶许跺血齾", 13))
        {
            return;
        }
        while (reader.jgl(BookmarkStart.b("൙蒰簴蹶许跺血齾", 13)))
        {
            if (reader.jgd() == BookmarkStart.b("൙蒰簴蹶许跺血齾", 13))
            {
                WelriTec.Formatting.CellFormat format = new WelriTec.Formatting.CellFormat();
                format.aok(cellFormat.OwnerBase);
                cellFormat.IsChangedFormat = true;
                // Replaces any revision set by an earlier match, so the last matching child wins.
                cellFormat.FormatRevision = new FormatRevision2(format, entry.Prefix, entry.Timestamp);
                CellFormatHelper.ApplyCellProperties(context, format);
            }
            else
            {
                reader.jgl();
            }
        }
    }

    internal static void ApplyRowRevisionsRecursive(DocumentContext3 context, WelriTec.Formatting.RowFormat rowFormat)
    {
        ApplyRowRevisionsCore(context, rowFormat, true);
    }

    internal static void ApplyRowRevisions(DocumentContext3 context, WelriTec.Formatting.RowFormat rowFormat)
    {
        ApplyRowRevisionsCore(context, rowFormat, false);
    }

    /// <summary>
    /// Handles three cases by tag: a format-change element whose children are parsed into a
    /// revision copy, or an insertion or deletion mark stored directly on rowFormat with the
    /// entry's Prefix and Timestamp.
    /// </summary>
    public static void ApplyRowRevisionsCore(DocumentContext3 context, WelriTec.Formatting.RowFormat rowFormat, bool recursive)
    {
        DocFieldReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        FieldEntry2 entry = new FieldEntry2(reader);
        if (!entry.HasId)
        {
            return;
        }
        string tag = entry.Tag;
        if (tag == null)
        {
            return;
        }
        // Only the first matching branch runs; the insertion and deletion branches read no child
        // elements.
        if (tag == BookmarkStart.b("൙蒰簴蹶许跺血齾", 17))
        {
            while (reader.jgl(BookmarkStart.b("൙蒰簴蹶许跺血齾", 17)))
            {
                if (reader.jgd() == BookmarkStart.b("൙蒰簴蹶许跺血齾", 17))
                {
                    ApplyRowFormatRevision(context, rowFormat, entry, recursive);
                }
                else
                {
                    reader.jgl();
                }
            }
        }
        else if (tag == BookmarkStart.b("൙蒰簴蹶许跺血齾", 17))
        {
            rowFormat.IsInsertRevision = true;
            rowFormat.InsertRevision = new CloneableWrapper(RevisionKind.Insertion, entry.Prefix, entry.Timestamp);
        }
        else if (tag == BookmarkStart.b("൙蒰簴蹶许跺血齾", 17))
        {
            rowFormat.IsDeleteRevision = true;
            rowFormat.DeleteRevision = new CloneableWrapper(RevisionKind.Deletion, entry.Prefix, entry.Timestamp);
        }
    }

    /// <summary>
    /// 解析行格式
    /// </summary>
    private static void ApplyRowFormatRevision(DocumentContext3 context, WelriTec.Formatting.RowFormat rowFormat, FieldEntry2 entry, bool recursive)
    {
        // The earlier row properties are parsed into this new RowFormat held by the revision, so
        // the live rowFormat keeps its current values.
        WelriTec.Formatting.RowFormat format = new WelriTec.Formatting.RowFormat(context.__n5feceb66ffc86f38d952786c());
        FormatRevision2 revision = new FormatRevision2(format, entry.Prefix, entry.Timestamp);
        // Ties the revision's attributes to the same owner as the live row format.
        revision.Attributes.aok(rowFormat.OwnerBase);
        rowFormat.IsChangedFormat = true;
        rowFormat.FormatRevision = revision;
        // recursive picks the writer: RowFormatWriter2.vqd with nvb set, or
        // RowFormatWriter.ApplyRowFormat with nvc set. Each flag is true only during its call.
        if (recursive)
        {
            context.nvb = true;
            RowFormatWriter2.vqd(format, context, false);
            context.nvb = false;
            return;
        }
        context.nvc = true;
        RowFormatWriter.ApplyRowFormat(format, context);
        context.nvc = false;
    }

    /// <summary>
    /// An insertion or deletion tag is stored as an attribute on the run format and returns at
    /// once; only the format-change tag walks child elements.
    /// </summary>
    public static void ApplyRunRevisions(WelriTec.Formatting.CharacterFormat characterFormat, DocumentContext3 context)
    {
        DocFieldReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        FieldEntry2 entry = new FieldEntry2(reader);
        if (!entry.HasId)
        {
            return;
        }
        string tag = entry.Tag;
        if (tag == null)
        {
            return;
        }
        if (tag == BookmarkStart.b("൙蒰簴蹶许跺血齾", 5))
        {
            // Revisions are keyed by the numeric attribute ids 10014 and 10012 in the run's
            // attribute set.
            characterFormat.SetAttr(10014, CreateRevision(entry, RevisionKind.Insertion));
            return;
        }
        if (tag == BookmarkStart.b("൙蒰簴蹶许跺血齾", 5))
        {
            characterFormat.SetAttr(10012, CreateRevision(entry, RevisionKind.Deletion));
            return;
        }
        // Any tag other than the format-change name ends here without changes.
        if (tag != BookmarkStart.b("൙蒰簴蹶许跺血齾", 5))
        {
            return;
        }
        while (reader.jgl(BookmarkStart.b("൙蒰簴蹶许跺血齾", 5)))
        {
            if (reader.jgd() == BookmarkStart.b("൙蒰簴蹶许跺血齾", 5))
            {
                while (reader.jgl(BookmarkStart.b("൙蒰簴蹶许跺血齾", 5)))
                {
                    if (reader.jgd() == BookmarkStart.b("൙蒰簴蹶许跺血齾", 5))
                    {
                        FormatApplier.ApplyCharacterFormat(context, characterFormat, entry);
                    }
                    else
                    {
                        reader.jgl();
                    }
                }
            }
            else
            {
                reader.jgl();
            }
        }
    }

    /// <summary>
    /// Builds a revision of the given kind that carries the entry's Prefix, the same value
    /// GetOrCreateComment stores as a comment's author, and its Timestamp.
    /// </summary>
    private static CloneableWrapper CreateRevision(FieldEntry2 entry, RevisionKind kind)
    {
        CloneableWrapper revision = new CloneableWrapper(kind);
        revision.nto(entry.Prefix);
        revision.ntq(entry.Timestamp);
        return revision;
    }

    /// <summary>
    /// Parses the children of an insertion or deletion element while the caller's revision is on
    /// the context.nun stack.
    /// </summary>
    private static void ProcessRevisionContent(DocumentContext3 context)
    {
        DocFieldReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        // Two levels are walked; grandchildren are dispatched by name, and unmatched names go to
        // the parameterless jgl.
        while (reader.jgl(BookmarkStart.b("൙蒰簴蹶许跺血齾", 7)))
        {
            if (reader.jgd() == BookmarkStart.b("൙蒰簴蹶许跺血齾", 7))
            {
                while (reader.jgl(BookmarkStart.b("൙蒰簴蹶许跺血齾", 7)))
                {
                    string name = reader.jgd();
                    if (name == BookmarkStart.b("൙蒰簴蹶许跺血齾", 7))
                    {
                        FieldHelpers.fid(context);
                    }
                    else if (name == BookmarkStart.b("൙蒰簴蹶许跺血齾", 7))
                    {
                        // Recurses into ProcessBookmarks, so nested revisions push further entries
                        // onto the stack and pop them in reverse order.
                        ProcessBookmarks(context);
                    }
                    else
                    {
                        reader.jgl();
                    }
                }
            }
            else
            {
                reader.jgl();
            }
        }
    }

    /// <summary>
    /// Returns null when the entry does not match. Otherwise the comment for this id is looked up
    /// or created in context.nvq(), its author, initials, date and id are set from the entry, and
    /// its body is filled from matching child elements.
    /// </summary>
    internal static WelriTec.Fields.Comment GetOrCreateComment(WelriTec.Formatting.CharacterFormat characterFormat, DocumentContext3 context)
    {
        DocFieldReader reader = context.__nb17ef6d19c7a5b1ee83b907c();
        FieldEntry2 entry = new FieldEntry2(reader);
        // Uses MatchesTag rather than the HasId check the other methods use.
        if (!entry.MatchesTag)
        {
            return null;
        }
        WelriTec.Fields.Comment comment;
        if (context.nvq().Count > 0 && context.nvq().ContainsKey(entry.Id))
        {
            comment = context.nvq()[entry.Id];
        }
        else
        {
            comment = new WelriTec.Fields.Comment(context.__n5feceb66ffc86f38d952786c());
            context.nvq().Add(entry.Id, comment);
        }
        // These fields are overwritten each time, even on a comment that AddCommentStart created
        // earlier.
        comment.Format.CommentId = entry.Id;
        comment.Format.Author = entry.Prefix;
        comment.Format.Initial = entry.Suffix;
        comment.Format.DateTime = entry.Timestamp;
        // Each matching child appends to the same comment.Body, so several body elements add up in
        // order.
        while (reader.jgl(BookmarkStart.b("൙蒰簴蹶许跺血齾", 10)))
        {
            if (reader.jgd() == BookmarkStart.b("൙蒰簴蹶许跺血齾", 10))
            {
                CommentBodyAppender.plw(context, comment.Body);
            }
            else
            {
                reader.jgl();
            }
        }
        return comment;
    }

    /// <summary>
    /// 静态构造函数 
    /// </summary>
    static BookmarkConverter()
    {
        // Runs once per process before first use, so the queue starts empty and is never
        // re-created afterward.
        pendingColumnStarts = new List<BookmarkStart>();
    }
}
