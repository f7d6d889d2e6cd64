/*
 * Emits a document's form-field markup through the context's MarkupWriter2. WriteFormStart makes
 * two writer calls, then writes a block for the checkbox fields and sets ContentKind3.FormField on
 * the context. ReadFormResult later makes three further writer calls unless the context's current
 * kind is Ignored. The checkbox block uses a numeric counter kept on the context, read through zrp
 * and set through zqx. The counter advances once per checkbox and is reset to 0 when the block
 * ends.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

using System.Collections;

internal class FormFieldWriter
{
    private readonly DocumentContext2 context;

    internal FormFieldWriter(DocumentContext2 context)
    {
        this.context = context;
    }

    internal void WriteFormStart()
    {
        MarkupWriter2 writer = context.zre();
        writer.jha(BookmarkStart.b(@"{|y", 1));
        writer.jha(BookmarkStart.b(@"{xz{", 1));
        WriteCheckBoxes();
        context.zqx(ContentKind3.FormField);
    }

    internal VisitResult ReadFormResult()
    {
        // When the context reports Ignored nothing is written, but Continue is returned in both
        // branches, so traversal proceeds either way.
        if (context.zri() == ContentKind3.Ignored)
        {
            return VisitResult.Continue;
        }

        MarkupWriter2 writer = context.zre();
        writer.jhb();
        writer.jhb();
        writer.jgz();
        return VisitResult.Continue;
    }

    private void WriteCheckBoxes()
    {
        ArrayList arrayList = GetCheckBoxFields();
        // With no checkbox fields no block is written at all, and the counter on the context is
        // left as it was.
        if (arrayList.Count == 0)
        {
            return;
        }

        MarkupWriter2 writer = context.zre();
        writer.jha(BookmarkStart.b(@"{xyx", 11));
        writer.jha(BookmarkStart.b(@"{xzx", 11));
        writer.WriteStringValue(BookmarkStart.b(@"{xyx", 11), BookmarkStart.b(@"{{{", 11));
        for (int i = 0; i < arrayList.Count; i++)
        {
            FormField formField = (FormField)arrayList[i];
            // Non-checkbox entries are skipped without using up a counter value.
            if (formField.FormFieldType != FormFieldType.CheckBox)
            {
                continue;
            }

            writer.jha(BookmarkStart.b(@"{xxx", 11));
            writer.WriteStringValue(BookmarkStart.b(@"{xyx", 11), BookmarkStart.b(@"{{{", 11));
            // The current counter value is formatted into this entry and then incremented, so
            // three checkboxes starting from a counter of 0 get 0, 1 and 2.
            writer.WriteStringValue(BookmarkStart.b(@"{xyx", 11), string.Format(BookmarkStart.b(@"}{{", 11), context.zrp()));
            context.zqx(context.zrp() + 1);

            // The extra value is written only for a checked box, and only when the context's
            // zrb().nwp() test is false.
            if (((CheckBoxFormField)formField).Checked && !context.zrb().nwp())
            {
                writer.WriteStringValue(BookmarkStart.b(@"{xyx", 11), BookmarkStart.b(@"{{{", 11));
            }

            writer.jhc(BookmarkStart.b(@"{xxx", 11));
        }

        writer.jhc(BookmarkStart.b(@"{xyx", 11));
        writer.jhc(BookmarkStart.b(@"{xzx", 11));
        // Resetting to 0 makes the next checkbox block count from zero again.
        context.zqx(0);
    }

    private ArrayList GetCheckBoxFields()
    {
        ArrayList arrayList = new ArrayList();
        foreach (Field field in context.zrc().Fields)
        {
            if (field.Type != FieldType.FieldFormCheckBox)
            {
                continue;
            }

            arrayList.Add(field);
        }

        return arrayList;
    }
}
