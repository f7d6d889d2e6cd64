/*
 * Reads a table-of-contents or index field from the token stream and writes it into the target
 * document. InsertToc takes the current token as the field code and picks the field kind from it.
 * When a group suffix is present, it pushes a cloned no-break section around the field.
 * AppendFieldEnd then consumes tokens within the code group, handing field entries to
 * ReadFieldEntry and bookmarked sections to SectionLayoutHelper. It then begins the field and
 * appends a field-end mark to the target's last paragraph. Every method shares state through
 * writer.OutputContext() and writer.CurrentTokenizer(), so InsertToc must install the field
 * descriptor before the others run.
 */
#region Imports

using System.Collections.Generic;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;


#endregion

internal class TocFieldBuilder
{
    /// <summary>
    /// The private constructor means the class is used only through its static members.
    /// </summary>
    private TocFieldBuilder()
    {
    }

    /// <summary>
    /// Returns false when the code matches neither field kind, and true otherwise; in both cases
    /// the field is closed through AppendFieldEnd.
    /// </summary>
    internal static bool InsertToc(DocumentWriter writer, DocumentObject target, SectionContainer container)
    {
        int num = 17;
        // A fresh FieldDescriptor replaces the output context, so every later OutputContext() call
        // in this class reads and writes this field's state.
        writer.SetOutputContext(new FieldDescriptor());
        writer.OutputContext().Code(writer.CurrentTokenizer().CurrentToken());
        // The Format value is built from Code here; AppendFieldEnd later compares tokens against
        // it to recognise field entries.
        writer.OutputContext().Format(string.Format(BookmarkStart.b("", num), writer.OutputContext().Code()));

        string name = writer.OutputContext().Code();
        if (name == BookmarkStart.b("", num))
        {
            writer.OutputContext().Kind(FieldType.FieldTOC);
            writer.OutputContext().Result(BookmarkStart.b("", num));
        }
        else if (name == BookmarkStart.b("", num))
        {
            writer.OutputContext().Kind(FieldType.FieldIndex);
            writer.OutputContext().Result(BookmarkStart.b("", num));
        }
        else
        {
            // An unrecognised code is marked locked and still closed, so the tokenizer moves past
            // the field's tokens before false is returned.
            writer.OutputContext().IsLocked(true);
            AppendFieldEnd(writer, target);
            return false;
        }

        StreamContentReader tokenizer = writer.CurrentTokenizer();
        writer.OutputContext().Suffix(tokenizer.ReadGroupText(BookmarkStart.b("", num), null));
        if (StringHelper.HasText(writer.OutputContext().Suffix()))
        {
            // With a non-empty suffix, a clone of the current section with no break is pushed on
            // the state stack; the matching Pop at the end of this method must stay paired with
            // this Push.
            Section section = container.Section().Clone();
            section.SectPr.SetBreakType(SectionBreakType.NoBreak);
            DisplaySettings settings = (DisplaySettings)writer.Factory().Resolve(writer.OutputContext().Suffix(), BookmarkStart.b("", num), writer.IsSkipping());
            if (settings != null && settings.GetSetting() != null)
            {
                SectionProperties secPr = (SectionProperties)section.SectPr.Clone();
                secPr.CopyFrom(section.SectPr);
            }
            writer.StateStack().Push(section);
            writer.SetEmbedded(true);
        }

        AppendFieldEnd(writer, target);
        SetFieldCode(writer);

        // A null target falls back to the body of the target document's last section.
        if (target == null)
        {
            target = writer.TargetDocument().LastSection.Body;
        }
        List<DocumentObject> collection = target.GetChildElements(DocumentObjectType.Paragraph, false);
        if (collection.Count == 0)
        {
            new Paragraph(writer.TargetDocument());
        }
        else
        {
            Paragraph paragraph = (Paragraph)collection[collection.Count - 1];
        }

        if (StringHelper.HasText(writer.OutputContext().Suffix()))
        {
            // Skipping is switched on before the pushed section is popped, which undoes the Push
            // made above.
            writer.SetSkipping(true);
            writer.StateStack().Pop();
        }
        return true;
    }

    /// <summary>
    /// Loops until MoveNext fails, skipping null tokens; a matching token reads its value into
    /// Prefix or Suffix, and a later match overwrites an earlier one.
    /// </summary>
    internal static void SetFieldCode(DocumentWriter writer)
    {
        int num = 14;
        StreamContentReader tokenizer = writer.CurrentTokenizer();
        while (tokenizer.MoveNext())
        {
            string name = tokenizer.CurrentToken();
            if (name == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", num))
            {
                writer.OutputContext().Prefix(tokenizer.ReadValue());
            }
            else if (name == BookmarkStart.b("", num))
            {
                writer.OutputContext().Suffix(tokenizer.ReadValue());
            }
        }
    }

    private static void AppendFieldEnd(DocumentWriter writer, DocumentObject target)
    {
        int num = 2;
        StreamContentReader tokenizer = writer.CurrentTokenizer();
        // The loop runs while the tokenizer can advance within the field code; any token that is
        // neither an entry nor a bookmark is stepped over by one Advance so the loop always makes
        // progress.
        while (tokenizer.Advance(writer.OutputContext().Code()))
        {
            if (tokenizer.CurrentToken() == writer.OutputContext().Format())
            {
                ReadFieldEntry(writer, target);
            }
            else if (tokenizer.CurrentToken() == BookmarkStart.b("", num))
            {
                SectionLayoutHelper.InsertBookmarkedSection(writer, BookmarkStart.b("", num), target);
            }
            else
            {
                tokenizer.Advance();
            }
        }

        writer.BeginField(writer.CurrentTokenizer().ReadGroupText(BookmarkStart.b("", num), BookmarkStart.b("", num)));
        SectionContainer container = SectionLayoutHelper.GetCurrentSection(writer);
        // ProcessNode may return a different node, so the end mark is placed in whatever target it
        // yields.
        target = SectionLayoutHelper.ProcessNode(writer, container, target);
        FieldMark fieldEnd = new FieldMark((IDocument)writer.TargetDocument(), new CharacterFormat((IDocument)writer.TargetDocument()), FieldMarkType.FieldEnd);
        // End is linked only when a current field exists, but the end mark is appended to the
        // paragraph either way.
        if (writer.CurrentField != null)
        {
            writer.CurrentField.End = fieldEnd;
        }

        Paragraph paragraph;
        // If the last child is not a paragraph, an empty one is added first, so the end mark
        // always lands inside a paragraph.
        if (target.LastChild is Paragraph)
        {
            paragraph = target.LastChild as Paragraph;
        }
        else
        {
            target.AddChild(new Paragraph(writer.TargetDocument()));
            paragraph = target.LastChild as Paragraph;
        }
        paragraph.AddChild(fieldEnd);
    }

    /// <summary>
    /// Switches are read before the entry body, and the body reading relies on the tokenizer
    /// position the switch loop leaves behind.
    /// </summary>
    private static void ReadFieldEntry(DocumentWriter writer, DocumentObject target)
    {
        ReadEntrySwitches(writer);
        ReadEntryBody(writer, target);
    }

    private static void ReadEntrySwitches(DocumentWriter writer)
    {
        int num = 2;
        StreamContentReader tokenizer = writer.CurrentTokenizer();
        while (tokenizer.MoveNext())
        {
            string name = tokenizer.CurrentToken();
            if (name == null)
            {
                continue;
            }
            if (name == BookmarkStart.b("", num))
            {
                // Length takes the value parsed as a rounded integer, and Result grows by
                // formatting the previous Result together with a value read from the tokenizer.
                writer.OutputContext().Length(ValueConverter2.ParseRoundedInt(tokenizer.ReadValue()));
                writer.OutputContext().Result(string.Format(BookmarkStart.b("", num), writer.OutputContext().Result(), tokenizer.ReadValue()));
            }
        }
    }

    private static void ReadEntryBody(DocumentWriter writer, DocumentObject target)
    {
        int num = 16;
        StreamContentReader tokenizer = writer.CurrentTokenizer();
        // Returns at once if the tokenizer cannot advance within the Format group; an unmatched
        // token is stepped over with a single Advance.
        if (!tokenizer.Advance(writer.OutputContext().Format()))
        {
            return;
        }
        if (tokenizer.CurrentToken() == BookmarkStart.b("", num))
        {
            SkipEntryText(writer, target);
        }
        else if (tokenizer.CurrentToken() == writer.OutputContext().Arguments())
        {
            SkipEntryArguments(writer, target);
        }
        else if (tokenizer.CurrentToken() == BookmarkStart.b("", num))
        {
            SkipEntryLevel(writer, target);
        }
        else
        {
            tokenizer.Advance();
        }
    }

    /// <summary>
    /// Each of these three handlers consumes exactly one token and writes nothing into the target.
    /// </summary>
    private static void SkipEntryText(DocumentWriter writer, DocumentObject target)
    {
        StreamContentReader tokenizer = writer.CurrentTokenizer();
        tokenizer.Advance();
    }

    private static void SkipEntryArguments(DocumentWriter writer, DocumentObject target)
    {
        StreamContentReader tokenizer = writer.CurrentTokenizer();
        tokenizer.Advance();
    }

    private static void SkipEntryLevel(DocumentWriter writer, DocumentObject target)
    {
        StreamContentReader tokenizer = writer.CurrentTokenizer();
        tokenizer.Advance();
    }
}
