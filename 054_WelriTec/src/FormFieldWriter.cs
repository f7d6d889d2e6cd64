/*
 * Writes the document's check-box form fields as a numbered block and moves the shared context
 * between output channels. WriteEnd opens two elements, emits the check boxes and switches the
 * context to Body. FinishForm later calls jho twice and jhm once, unless the context's channel is
 * already Closed. Entries are numbered from the context's running counter, which WriteCheckBoxes
 * advances for each entry and resets to 0 at the end.
 */
using System;
using System.Collections;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class FormFieldWriter
{
	private readonly DocumentContext2 context;

	internal FormFieldWriter(DocumentContext2 A_0)
	{
		context = A_0;
	}

	internal void WriteEnd()
	{
		DocumentWriter writer = context.zsf();
		writer.jhn(WelriTec.BookmarkStart.b("", 16));
		writer.jhn(WelriTec.BookmarkStart.b("", 16));
		WriteCheckBoxes();
		context.zry(Channel.Body);
	}

	internal WriteResult FinishForm()
	{
		// Both paths return Continue, and a closed channel only skips the closing writes.
		if (context.zsj() == Channel.Closed)
		{
			return WriteResult.Continue;
		}
		DocumentWriter writer = context.zsf();
		writer.jho();
		writer.jho();
		writer.jhm();
		return WriteResult.Continue;
	}

	private void WriteCheckBoxes()
	{
		int p_ = 16;
		System.Collections.ArrayList checkBoxes = CollectCheckBoxFields();
		// With no check-box fields nothing is written and the counter keeps its value.
		if (checkBoxes.Count == 0)
		{
			return;
		}
		DocumentWriter writer = context.zsf();
		writer.jhn(WelriTec.BookmarkStart.b("", p_));
		writer.jhn(WelriTec.BookmarkStart.b("", p_));
		writer.pvq(WelriTec.BookmarkStart.b("", p_), WelriTec.BookmarkStart.b("", p_));
		for (int i = 0; i < checkBoxes.Count; i++)
		{
			FormField formField = (FormField)checkBoxes[i];
			if (formField.FormFieldType != FormFieldType.CheckBox)
			{
				continue;
			}
			writer.jhn(WelriTec.BookmarkStart.b("", p_));
			writer.pvq(WelriTec.BookmarkStart.b("", p_), WelriTec.BookmarkStart.b("", p_));
			writer.pvq(WelriTec.BookmarkStart.b("", p_), string.Format(WelriTec.BookmarkStart.b("", p_), context.zsq()));
			context.zry(context.zsq() + 1);
			CheckBoxFormField checkBoxFormField = formField as CheckBoxFormField;
			// A checked box gets one extra value, except when context.zsc().nxp() is true.
			if (checkBoxFormField.Checked && !context.zsc().nxp())
			{
				writer.pvq(WelriTec.BookmarkStart.b("", p_), WelriTec.BookmarkStart.b("", p_));
			}
			writer.jhp(WelriTec.BookmarkStart.b("", p_));
		}
		writer.jhp(WelriTec.BookmarkStart.b("", p_));
		writer.jhp(WelriTec.BookmarkStart.b("", p_));
		context.zry(0);
	}

	private System.Collections.ArrayList CollectCheckBoxFields()
	{
		System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
		foreach (Field field in context.zsd().Fields)
		{
			if (field.Type == FieldType.FieldFormCheckBox)
			{
				arrayList.Add(field);
			}
		}
		return arrayList;
	}
}
