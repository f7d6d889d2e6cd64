/*
 * Turns one named field element from a document stream into field objects in a paragraph.
 * TryAppendField reads the element name from the reader that A_0.wwf() returns and finds it in a
 * lookup table that is built on first use. It then hands off to a helper that writes the field
 * code and display text. Most helpers end in the seven-argument AppendField, which appends the
 * Field, then a separator mark, a result TextRange and an end mark, in that order. The shared
 * state is the two static tables in LookupTables and the reader inside A_0, which every helper
 * reads from in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using WelriTec;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>
/// Holds only static members; the private constructor below blocks creating instances.
/// </summary>
internal class FieldWriter
{
    private FieldWriter()
    {
    }

    /// <summary>
    /// Returns true when the element name read from the stream is in the table and a case handles
    /// it, and false when the name is null or not in the table. A true result does not mean
    /// anything was appended: cases 33 and 34 call empty methods, and AppendRefField can add
    /// nothing. A_4 and A_5 are passed on only in the hyperlink case.
    /// </summary>
    internal static bool TryAppendField(DocumentContext4 A_0, Paragraph A_1, CharacterFormat A_2, Style A_3, BoundsBase A_4, DocumentObject A_5)
    {
        // The same reader object is read again by every helper through A_0.wwf(), so each helper
        // sees the stream wherever the calls before it left it.
        var reader_ = A_0.wwf();
        string name_;
        // The name is read once here, and the switch below uses only this value.
        if ((name_ = reader_.jgq()) != null)
        {
            int num_;
            const int num = 16;
            // The table is stored in a static field and built on the first call only; later calls
            // reuse the same dictionary. Its capacity of 37 matches the 37 entries, indexed 0 to
            // 36.
            if (LookupTables.ahxg == null)
            {
                LookupTables.ahxg = new Dictionary<string, int>(37)
                {
                    { BookmarkStart.b("最䥞᭠", num), 0 },
                    { BookmarkStart.b("最䥞᭠", num), 1 },
                    { BookmarkStart.b("最䥞᭠", num), 2 },
                    { BookmarkStart.b("最䥞᭠", num), 3 },
                    { BookmarkStart.b("最䥞᭠", num), 4 },
                    { BookmarkStart.b("最䥞᭠", num), 5 },
                    { BookmarkStart.b("最䥞᭠", num), 6 },
                    { BookmarkStart.b("最䥞᭠", num), 7 },
                    { BookmarkStart.b("最䥞᭠", num), 8 },
                    { BookmarkStart.b("最䥞᭠", num), 9 },
                    { BookmarkStart.b("最䥞᭠", num), 10 },
                    { BookmarkStart.b("最䥞᭠", num), 11 },
                    { BookmarkStart.b("最䥞᭠", num), 12 },
                    { BookmarkStart.b("最䥞᭠", num), 13 },
                    { BookmarkStart.b("最䥞᭠", num), 14 },
                    { BookmarkStart.b("最䥞᭠", num), 15 },
                    { BookmarkStart.b("最䥞᭠", num), 16 },
                    { BookmarkStart.b("最䥞᭠", num), 17 },
                    { BookmarkStart.b("最䥞᭠", num), 18 },
                    { BookmarkStart.b("最䥞᭠", num), 19 },
                    { BookmarkStart.b("最䥞᭠", num), 20 },
                    { BookmarkStart.b("最䥞᭠", num), 21 },
                    { BookmarkStart.b("最䥞᭠", num), 22 },
                    { BookmarkStart.b("最䥞᭠", num), 23 },
                    { BookmarkStart.b("最䥞᭠", num), 24 },
                    { BookmarkStart.b("最䥞᭠", num), 25 },
                    { BookmarkStart.b("最䥞᭠", num), 26 },
                    { BookmarkStart.b("最䥞᭠", num), 27 },
                    { BookmarkStart.b("最䥞᭠", num), 28 },
                    { BookmarkStart.b("最䥞᭠", num), 29 },
                    { BookmarkStart.b("最䥞᭠", num), 30 },
                    { BookmarkStart.b("最䥞᭠", num), 31 },
                    { BookmarkStart.b("最䥞᭠", num), 32 },
                    { BookmarkStart.b("最䥞᭠", num), 33 },
                    { BookmarkStart.b("最䥞᭠", num), 34 },
                    { BookmarkStart.b("最䥞᭠", num), 35 },
                    { BookmarkStart.b("最䥞᭠", num), 36 }
                };
            }
            // The int value picks the switch case. A name that is not in the table skips the
            // switch and falls through to return false.
            if (LookupTables.ahxg.TryGetValue(name_, out num_))
            {
                switch (num_)
                {
                    case 0:
                    {
                        AppendReferenceField(A_0, A_1, A_2, A_3);
                        return true;
                    }
                    case 1:
                    {
                        // In plain cases like this one, the field code is a fixed literal, and the
                        // display text comes from reader_.jhc() inside the six-argument
                        // AppendField overload.
                        AppendField(A_0, A_1, FieldType.FieldRevisionNum, BookmarkStart.b("最䥞᭠", num), A_2, A_3);
                        return true;
                    }
                    case 2:
                    {
                        AppendField(A_0, A_1, FieldType.FieldEditTime, BookmarkStart.b("最䥞᭠", num), A_2, A_3);
                        return true;
                    }
                    case 3:
                    {
                        AppendField(A_0, A_1, FieldType.FieldKeyWord, BookmarkStart.b("最䥞᭠", num), A_2, A_3);
                        return true;
                    }
                    case 4:
                    {
                        AppendField(A_0, A_1, FieldType.FieldSubject, BookmarkStart.b("最䥞᭠", num), A_2, A_3);
                        return true;
                    }
                    case 5:
                    {
                        AppendField(A_0, A_1, FieldType.FieldComments, BookmarkStart.b("最䥞᭠", num), A_2, A_3);
                        return true;
                    }
                    case 6:
                    {
                        // The hyperlink case is the only one that receives the bounds and owner
                        // objects (A_4, A_5), because AppendHyperlinkField forwards them to
                        // ParagraphFormatter2.afaj.
                        AppendHyperlinkField(A_0, A_1, A_4, A_5, A_2, A_3);
                        return true;
                    }
                    case 7:
                    {
                        // The merge-field code is built by formatting a value read through jgr
                        // with null as its second argument. The field type makes AppendField
                        // create a MergeField and skip the separator and end marks.
                        AppendField(A_0, A_1, FieldType.FieldMergeField, String.Format(BookmarkStart.b("最䥞᭠", num), reader_.jgr(BookmarkStart.b("最䥞᭠", num), null)), A_2, A_3);
                        return true;
                    }
                    case 8:
                    {
                        AppendField(A_0, A_1, FieldType.FieldNext, BookmarkStart.b("最䥞᭠", num), A_2, A_3);
                        return true;
                    }
                    case 9:
                    {
                        AppendField(A_0, A_1, FieldType.FieldMergeRec, BookmarkStart.b("最䥞᭠", num), A_2, A_3);
                        return true;
                    }
                    case 10:
                    {
                        // Same as the merge-field case, but the second argument to jgr is an empty
                        // string rather than null.
                        AppendField(A_0, A_1, FieldType.FieldSequence, String.Format(BookmarkStart.b("最䥞᭠", num), reader_.jgr(BookmarkStart.b("最䥞᭠", num), "")), A_2, A_3);
                        return true;
                    }
                    case 11:
                    {
                        // The value read here goes through UnitConverter4.ntq before it becomes
                        // the field code. Case 12 does the same with the FieldTemplate type.
                        var path_ = reader_.jgr(BookmarkStart.b("最䥞᭠", num), BookmarkStart.b("最䥞᭠", num));
                        AppendField(A_0, A_1, FieldType.FieldFileName, UnitConverter4.ntq(path_), A_2, A_3);
                        return true;
                    }
                    case 12:
                    {
                        var path_ = reader_.jgr(BookmarkStart.b("最䥞᭠", num), BookmarkStart.b("最䥞᭠", num));
                        AppendField(A_0, A_1, FieldType.FieldTemplate, UnitConverter4.ntq(path_), A_2, A_3);
                        return true;
                    }
                    case 13:
                    {
                        AppendSetField(A_0, A_1, A_2, A_3);
                        return true;
                    }
                    case 14:
                    {
                        AppendRefField(A_0, A_1, A_2, A_3);
                        return true;
                    }
                    case 15:
                    {
                        // GetFormatSwitch moves the reader with jha() before reading its own
                        // value, so it runs before AppendField reads the display text with jhc().
                        // Cases 31 and 32 work the same way.
                        AppendField(A_0, A_1, FieldType.FieldPage, String.Format(BookmarkStart.b("最䥞᭠", num), GetFormatSwitch(A_0)), A_2, A_3);
                        return true;
                    }
                    case 16:
                    {
                        AppendField(A_0, A_1, FieldType.FieldUserName, BookmarkStart.b("最䥞᭠", num), A_2, A_3);
                        return true;
                    }
                    case 17:
                    {
                        AppendField(A_0, A_1, FieldType.FieldUserInitials, BookmarkStart.b("最䥞᭠", num), A_2, A_3);
                        return true;
                    }
                    case 18:
                    {
                        AppendField(A_0, A_1, FieldType.FieldAuthor, BookmarkStart.b("最䥞᭠", num), A_2, A_3);
                        return true;
                    }
                    case 19:
                    {
                        // Cases 19 to 27 that call AppendDateField pass a literal prefix and a
                        // date field type. The pairs 21/22, 23/24 and 26/27 share one branch each.
                        AppendDateField(A_0, A_1, BookmarkStart.b("最䥞᭠", num), FieldType.FieldDate, A_2, A_3);
                        return true;
                    }
                    case 20:
                    {
                        AppendDateField(A_0, A_1, BookmarkStart.b("最䥞᭠", num), FieldType.FieldDate, A_2, A_3);
                        return true;
                    }
                    case 21:
                    case 22:
                    {
                        AppendDateField(A_0, A_1, BookmarkStart.b("最䥞᭠", num), FieldType.FieldPrintDate, A_2, A_3);
                        return true;
                    }
                    case 23:
                    case 24:
                    {
                        AppendDateField(A_0, A_1, BookmarkStart.b("最䥞᭠", num), FieldType.FieldCreateDate, A_2, A_3);
                        return true;
                    }
                    case 25:
                    {
                        AppendField(A_0, A_1, FieldType.FieldTitle, BookmarkStart.b("最䥞᭠", num), A_2, A_3);
                        return true;
                    }
                    case 26:
                    case 27:
                    {
                        AppendDateField(A_0, A_1, BookmarkStart.b("最䥞᭠", num), FieldType.FieldSaveDate, A_2, A_3);
                        return true;
                    }
                    case 28:
                    {
                        AppendField(A_0, A_1, FieldType.FieldLastSavedBy, BookmarkStart.b("最䥞᭠", num), A_2, A_3);
                        return true;
                    }
                    case 29:
                    {
                        // Cases 29 and 30 both produce a FieldDocProperty field with a fixed
                        // literal code. Case 35 builds the same type from a value it reads.
                        AppendField(A_0, A_1, FieldType.FieldDocProperty, BookmarkStart.b("最䥞᭠", num), A_2, A_3);
                        return true;
                    }
                    case 30:
                    {
                        AppendField(A_0, A_1, FieldType.FieldDocProperty, BookmarkStart.b("最䥞᭠", num), A_2, A_3);
                        return true;
                    }
                    case 31:
                    {
                        AppendField(A_0, A_1, FieldType.FieldNumPages, String.Format(BookmarkStart.b("最䥞᭠", num), GetFormatSwitch(A_0)), A_2, A_3);
                        return true;
                    }
                    case 32:
                    {
                        AppendField(A_0, A_1, FieldType.FieldNumWords, String.Format(BookmarkStart.b("最䥞᭠", num), GetFormatSwitch(A_0)), A_2, A_3);
                        return true;
                    }
                    case 33:
                    {
                        // Cases 33 and 34 call helpers with empty bodies, so the element is
                        // reported as handled but nothing is added to A_1.
                        AppendSkippedField(A_0, A_1, A_2, A_3);
                        return true;
                    }
                    case 34:
                    {
                        AppendIgnoredField(A_0, A_1, A_2, A_3);
                        return true;
                    }
                    case 35:
                    {
                        var path_ = reader_.jgr(BookmarkStart.b("最䥞᭠", num), "");
                        AppendField(A_0, A_1, FieldType.FieldDocProperty, String.Format(BookmarkStart.b("最䥞᭠", num), path_), A_2, A_3);
                        return true;
                    }
                    case 36:
                    {
                        // Unlike the other cases, this one receives the reader directly and
                        // appends plain text, not a field.
                        AppendPropertyText(A_0, A_1, reader_);
                        return true;
                    }
                }
            }
        }
        // Reached when jgq() returns null or the name has no table entry, so the caller can handle
        // the element itself.
        return false;
    }

    /// <summary>
    /// Reads three values and joins them into one string that is appended as a plain TextRange with
    /// a new CharacterFormat, not the caller's format. Each of the second and third values is
    /// wrapped in its own format string only when it is non-null. For example, if path_2 is null
    /// and path_3 is not, the middle part is empty and only the third piece appears after the
    /// first.
    /// </summary>
    private static void AppendPropertyText(DocumentContext4 A_0, Paragraph A_1, DocumentStreamReader A_2)
    {
        const int num_ = 13;
        // The first value is passed into the outer format without a null check, unlike the two
        // values after it.
        var path_ = A_2.jgr(BookmarkStart.b("最䥞᭠", num_), null);
        var path_2 = A_2.jgr(BookmarkStart.b("最䥞᭠", num_), null);
        var path_3 = A_2.jgr(BookmarkStart.b("最䥞᭠", num_), null);
        A_1.apf(new TextRange(A_0.wwd(), String.Format(BookmarkStart.b("最䥞᭠", num_), path_, path_2 != null ? String.Format(BookmarkStart.b("最䥞᭠", num_), path_2) : "", path_3 != null ? String.Format(BookmarkStart.b("最䥞᭠", num_), path_3) : ""), new CharacterFormat()));
    }

    /// <summary>
    /// Builds a reference field whose code embeds the bookmark name. The type starts as FieldRef
    /// and changes to FieldPageRef only when path0_ matches the first test.
    /// </summary>
    private static void AppendReferenceField(DocumentContext4 A_0, Paragraph A_1, CharacterFormat A_2, Style A_3)
    {
        string path_;
        FieldType type_;
        const int num = 12;
        // path0_ chooses the branch below, and bookmark_name_ (read with an empty-string fallback)
        // is formatted into the code in every branch.
        var path0_ = A_0.wwf().jgr(BookmarkStart.b("最䥞᭠", num), BookmarkStart.b("最䥞᭠", num));
        var bookmark_name_ = A_0.wwf().jgr(BookmarkStart.b("最䥞᭠", num), "");
        type_ = FieldType.FieldRef;
        // The first test accepts an exact match or any value that starts with the literal, and is
        // the only branch that sets the type to FieldPageRef.
        if (path0_ == BookmarkStart.b("最䥞᭠", num) || path0_.StartsWith(BookmarkStart.b("最䥞᭠", num)))
        {
            path_ = String.Format(BookmarkStart.b("最䥞᭠", num), bookmark_name_);
            type_ = FieldType.FieldPageRef;
        }
        else if (path0_ == BookmarkStart.b("最䥞᭠", num))
        {
            path_ = String.Format(BookmarkStart.b("最䥞᭠", num), bookmark_name_);
        }
        else
        {
            path_ = String.Format(BookmarkStart.b("最䥞᭠", num), bookmark_name_);
        }
        AppendField(A_0, A_1, type_, path_, A_2, A_3);
        return;
    }

    /// <summary>
    /// Appends a hyperlink field at once, then reads the element's child entries to fill in the
    /// target. It adds a separator only when there is target text, lets ParagraphFormatter2.afaj
    /// append the link's content, and closes the field with an end mark. The Field is appended to
    /// A_1 before its children are read, so anything afaj appends lands between the field start and
    /// its end mark.
    /// </summary>
    internal static void AppendHyperlinkField(DocumentContext4 A_0, Paragraph A_1, BoundsBase A_2, DocumentObject A_3, CharacterFormat A_4, Style A_5)
    {
        const int num_ = 3;
        var reader_ = A_0.wwf();
        // path_ is read before the loop consumes the children, and it controls both the separator
        // branch and the context values set around afaj.
        var path_ = reader_.jgp();
        var field_ = new Field(A_0.wwd());
        field_.Type = FieldType.FieldHyperlink;
        var hyperlink_ = new Hyperlink(field_);
        A_1.apf(field_);
        string text_ = "";
        string localref_ = "";
        // The loop runs while jhb() returns true. Only two child names are kept; others are read
        // past without being stored, and if a name repeats, the later value wins.
        while (reader_.jhb())
        {
            string name_;
            if ((name_ = reader_.jgq()) != null)
            {
                if (name_ == BookmarkStart.b("最䥞᭠", num_))
                {
                    // The first child value goes through UnitConverter4.nte, while the second
                    // (localref_) is stored as read.
                    text_ = UnitConverter4.nte(reader_.jgs());
                }
                else if (name_ == BookmarkStart.b("最䥞᭠", num_))
                {
                    localref_ = reader_.jgs();
                }
            }
        }
        if (path_ == BookmarkStart.b("最䥞᭠", num_))
        {
            if (SupportUtils.HasText(text_))
            {
                // Text that starts with the literal becomes a bookmark link: the literal is
                // removed everywhere and the rest is used as both the bookmark name and the field
                // value. Other text is wrapped between two literals after a replace, and then
                // formatted into the field code.
                if (text_.StartsWith(BookmarkStart.b("最䥞᭠", num_)))
                {
                    hyperlink_.Type = HyperlinkType.Bookmark;
                    string uRL_ = text_.Replace(BookmarkStart.b("最䥞᭠", num_), "");
                    hyperlink_.BookmarkName = uRL_;
                    field_.m_fieldValue = uRL_;
                }
                else
                {
                    field_.m_fieldValue = BookmarkStart.b("最䥞᭠", num_) + text_.Replace(BookmarkStart.b("最䥞᭠", num_), BookmarkStart.b("最䥞᭠", num_)) + BookmarkStart.b("最䥞᭠", num_);
                    field_.Code = String.Format(BookmarkStart.b("最䥞᭠", num_), field_.m_fieldValue);
                }
                // The separator is added only inside this branch, so a hyperlink without target
                // text has an end mark but no separator.
                FieldMark fieldMark_ = new FieldMark(A_0.wwd(), FieldMarkType.FieldSeparator);
                A_1.apf(fieldMark_);
                field_.Separator = fieldMark_;
            }
        }
        // The target text and local reference are put into the context just for the afaj call and
        // set back to null right after, so code later in the stream does not see them.
        if (path_ == BookmarkStart.b("最䥞᭠", num_))
        {
            A_0.wvz(text_);
            A_0.wwa(localref_);
        }
        ParagraphFormatter2.afaj(A_0, A_1, BookmarkStart.b("最䥞᭠", num_), A_2, A_3);
        if (path_ == BookmarkStart.b("最䥞᭠", num_))
        {
            A_0.wvz(null);
            A_0.wwa(null);
        }
        // When the bounds object has an nqq() value, it is applied to A_4 only after afaj has run,
        // so it does not affect the content afaj already appended.
        if (A_2 != null && A_2.nqq() != null)
        {
            A_4.ajoz(A_2.nqq());
        }
        // The end mark is appended last, after all content, and is then linked to the field as its
        // End.
        FieldMark fieldMark2 = new FieldMark(A_0.wwd(), FieldMarkType.FieldEnd);
        A_1.apf(fieldMark2);
        field_.End = fieldMark2;
    }

    /// <summary>
    /// Writes a set field followed by a ref field with the same name, using path0_ as display text
    /// for both. If no bookmark in the document already has that name, it also appends an empty
    /// bookmark start and end pair. Nothing is appended when the name is empty or path1_ equals the
    /// literal.
    /// </summary>
    private static void AppendSetField(DocumentContext4 A_0, Paragraph A_1, CharacterFormat A_2, Style A_3)
    {
        const int num = 12;
        var localref_ = A_0.wwf();
        var document_ = A_0.wwd();
        string path_ = localref_.jgr(BookmarkStart.b("最䥞᭠", num), null);
        string path0_ = localref_.jgr(BookmarkStart.b("最䥞᭠", num), null);
        // When the value read for the display text is empty, the reader's jhc() result is used
        // instead.
        if (!SupportUtils.HasText(path0_))
        {
            path0_ = localref_.jhc();
        }
        string path1_ = localref_.jgr(BookmarkStart.b("最䥞᭠", num), null);
        if (SupportUtils.HasText(path_) && path1_ != BookmarkStart.b("最䥞᭠", num))
        {
            AppendField(A_0, A_1, FieldType.FieldSet, String.Format(BookmarkStart.b("最䥞᭠", num), path_, path0_), path0_, A_2, A_3);
            AppendField(A_0, A_1, FieldType.FieldRef, String.Format(BookmarkStart.b("最䥞᭠", num), path_), path0_, A_2, A_3);
            int value_ = 0;
            // Counts bookmarks until one matches the name by SupportUtils.IsEqualText. With 3
            // bookmarks and no match, value_ reaches 3, which equals Count, so the pair is added.
            // If the second bookmark matches, the loop stops with value_ at 1 and nothing is
            // added.
            foreach (Bookmark item_ in document_.Bookmarks)
            {
                if (SupportUtils.IsEqualText(path_, item_.Name))
                {
                    break;
                }
                value_++;
            }
            if (value_ == document_.Bookmarks.Count)
            {
                A_1.apf(new BookmarkStart(document_, path_));
                A_1.apf(new BookmarkEnd(document_, path_));
            }
        }
    }

    /// <summary>
    /// Appends a FieldRef whose code embeds the name read here, with jhc() as display text. An
    /// empty name adds nothing, but TryAppendField still returns true for it.
    /// </summary>
    private static void AppendRefField(DocumentContext4 A_0, Paragraph A_1, CharacterFormat A_2, Style A_3)
    {
        const int num_ = 1;
        var localref_ = A_0.wwf();
        string path_ = localref_.jgr(BookmarkStart.b("最䥞᭠", num_), null);
        string path0_ = localref_.jhc();
        if (SupportUtils.HasText(path_))
        {
            AppendField(A_0, A_1, FieldType.FieldRef, String.Format(BookmarkStart.b("最䥞᭠", num_), path_), path0_, A_2, A_3);
        }
    }

    private static void AppendIgnoredField(DocumentContext4 A_0, Paragraph A_1, CharacterFormat A_2, Style A_3)
    {
    }

    internal static void AppendEmptyField(DocumentContext4 A_0, DocumentObject A_1, ExtendedSettings A_2, CharacterFormat A_3, Style A_4)
    {
    }

    private static void AppendSkippedField(DocumentContext4 A_0, Paragraph A_1, CharacterFormat A_2, Style A_3)
    {
    }

    /// <summary>
    /// Looks up path_ through A_0.wwg().dgi and casts the result to ValueHolder. If that object has
    /// an nqq() value, dbw is called on it with A_4. The field code is then formatted from the
    /// literal prefix A_2 and the object's Value, and jhc() gives the display text.
    /// </summary>
    private static void AppendDateField(DocumentContext4 A_0, Paragraph A_1, string A_2, FieldType A_3, CharacterFormat A_4, Style A_5)
    {
        var reader_ = A_0.wwf();
        string path_ = reader_.jgr(BookmarkStart.b("最䥞᭠", 18), null);
        ValueHolder textBox_ = (ValueHolder)(object)A_0.wwg().dgi(path_, null, A_0.wwm(), true);
        if (textBox_ != null)
        {
            if (textBox_.nqq() != null)
            {
                textBox_.nqq().dbw(A_4);
            }
        }
        // textBox_.Value is read here whether or not the null check above passed.
        AppendField(A_0, A_1, A_3, String.Format(BookmarkStart.b("最䥞᭠", 18), A_2, textBox_.Value), reader_.jhc(), A_4, A_5);
    }

    /// <summary>
    /// Moves the reader with jha(), reads one value and maps it through a second lazily built
    /// static table (31 entries, 0 to 30) to a literal switch string. A value with no table entry
    /// gives an empty string, so the caller's format adds no switch text.
    /// </summary>
    private static string GetFormatSwitch(DocumentContext4 A_0)
    {
        string path_;
        const int num = 12;
        var localref_ = A_0.wwf();
        localref_.jha();
        string path0_ = localref_.jgr(BookmarkStart.b("最䥞᭠", num), "");
        // The empty-string fallback passed to jgr means this check fails only if jgr itself
        // returns null.
        if ((path_ = path0_) != null)
        {
            int num_;
            if (LookupTables.ahxh == null)
            {
                LookupTables.ahxh = new Dictionary<string, int>(31)
                {
                    { BookmarkStart.b("最䥞᭠", num), 0 },
                    { BookmarkStart.b("最䥞᭠", num), 1 },
                    { BookmarkStart.b("最䥞᭠", num), 2 },
                    { BookmarkStart.b("最䥞᭠", num), 3 },
                    { BookmarkStart.b("最䥞᭠", num), 4 },
                    { BookmarkStart.b("最䥞᭠", num), 5 },
                    { BookmarkStart.b("最䥞᭠", num), 6 },
                    { BookmarkStart.b("最䥞᭠", num), 7 },
                    { BookmarkStart.b("最䥞᭠", num), 8 },
                    { BookmarkStart.b("最䥞᭠", num), 9 },
                    { BookmarkStart.b("最䥞᭠", num), 10 },
                    { BookmarkStart.b("最䥞᭠", num), 11 },
                    { BookmarkStart.b("最䥞᭠", num), 12 },
                    { BookmarkStart.b("最䥞᭠", num), 13 },
                    { BookmarkStart.b("最䥞᭠", num), 14 },
                    { BookmarkStart.b("最䥞᭠", num), 15 },
                    { BookmarkStart.b("最䥞᭠", num), 16 },
                    { BookmarkStart.b("最䥞᭠", num), 17 },
                    { BookmarkStart.b("最䥞᭠", num), 18 },
                    { BookmarkStart.b("最䥞᭠", num), 19 },
                    { BookmarkStart.b("最䥞᭠", num), 20 },
                    { BookmarkStart.b("最䥞᭠", num), 21 },
                    { BookmarkStart.b("最䥞᭠", num), 22 },
                    { BookmarkStart.b("最䥞᭠", num), 23 },
                    { BookmarkStart.b("最䥞᭠", num), 24 },
                    { BookmarkStart.b("最䥞᭠", num), 25 },
                    { BookmarkStart.b("最䥞᭠", num), 26 },
                    { BookmarkStart.b("最䥞᭠", num), 27 },
                    { BookmarkStart.b("最䥞᭠", num), 28 },
                    { BookmarkStart.b("最䥞᭠", num), 29 },
                    { BookmarkStart.b("最䥞᭠", num), 30 }
                };
            }
            if (LookupTables.ahxh.TryGetValue(path_, out num_))
            {
                switch (num_)
                {
                    case 0:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 1:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 2:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 3:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 4:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 5:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 6:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 7:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 8:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 9:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 10:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 11:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 12:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 13:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 14:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 15:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 16:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 17:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 18:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 19:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 20:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 21:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 22:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 23:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 24:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 25:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 26:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 27:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 28:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 29:
                        return BookmarkStart.b("最䥞᭠", num);
                    case 30:
                        return BookmarkStart.b("最䥞᭠", num);
                }
            }
        }
        return "";
    }

    /// <summary>
    /// Reads the display text from the reader at the moment of the call, so any reads the caller
    /// made first, such as jgr or GetFormatSwitch, have already moved the stream.
    /// </summary>
    private static void AppendField(DocumentContext4 A_0, Paragraph A_1, FieldType A_2, string A_3, CharacterFormat A_4, Style A_5)
    {
        string text_ = A_0.wwf().jhc();
        AppendField(A_0, A_1, A_2, A_3, text_, A_4, A_5);
    }

    /// <summary>
    /// Builds one field in A_1. A null A_5 is replaced by the paragraph's BreakCharacterFormat, and
    /// that format is applied to the field, both marks and the result text. A merge field gets a
    /// parsed code and its text set directly. Every other type gets separator, result TextRange and
    /// end mark appended after the field, in that order. UpdateFieldCode runs last, after type,
    /// marks and text are in place.
    /// </summary>
    private static void AppendField(DocumentContext4 A_0, Paragraph A_1, FieldType A_2, string A_3, string A_4, CharacterFormat A_5, Style A_6)
    {
        Field field_;
        if (A_5 == null)
        {
            A_5 = A_1.BreakCharacterFormat;
        }
        if (A_2 == FieldType.FieldMergeField)
        {
            field_ = new MergeField(A_0.wwd());
        }
        else
        {
            field_ = new Field(A_0.wwd());
        }
        // The suffix test uses the trimmed code, and only then is the code replaced by the trimmed
        // string minus its last two characters. For example, a trimmed code of length 12 that ends
        // with the literal becomes its first 10 characters. A code without the suffix is kept as
        // passed, untrimmed.
        var path_ = A_3.Trim();
        if (path_.EndsWith(BookmarkStart.b("最䥞᭠", 4)))
        {
            A_3 = path_.Substring(0, path_.Length - 2);
        }
        field_.Code = A_3;
        if (A_2 == FieldType.FieldMergeField)
        {
            // Only merge fields parse their code here, before formatting and type are set.
            field_.ParseFieldCode(field_.Code);
        }
        field_.ApplyCharacterFormat(A_5);
        field_.Type = A_2;
        // The field is appended before its marks, so the marks and result text follow it in the
        // paragraph.
        A_1.apf(field_);
        if (A_2 == FieldType.FieldMergeField)
        {
            field_.Text = A_4;
        }
        else
        {
            FieldMark fieldMark_ = new FieldMark(A_0.wwd(), FieldMarkType.FieldSeparator);
            fieldMark_.ApplyCharacterFormat(A_5);
            TextRange textRange_ = new TextRange(A_0.wwd());
            textRange_.Text = A_4;
            textRange_.ApplyCharacterFormat(A_5);
            FieldMark fieldMark2 = new FieldMark(A_0.wwd(), FieldMarkType.FieldEnd);
            fieldMark2.ApplyCharacterFormat(A_5);
            field_.Separator = fieldMark_;
            field_.End = fieldMark2;
            A_1.apf(fieldMark_);
            A_1.apf(textRange_);
            A_1.apf(fieldMark2);
        }
        field_.UpdateFieldCode(field_.Code);
    }

    /// <summary>
    /// Appends a TextRange with the given format only when A_2 has text; the style is applied
    /// through the static DocumentContext4.wwa before the range is added to A_1.
    /// </summary>
    private static void AppendText(DocumentContext4 A_0, DocumentObject A_1, string A_2, CharacterFormat A_3, Style A_4)
    {
        if (SupportUtils.HasText(A_2))
        {
            TextRange textRange_ = new TextRange(A_0.wwd(), A_2, A_3);
            DocumentContext4.wwa(textRange_, A_4);
            A_1.apf(textRange_);
        }
    }
}
