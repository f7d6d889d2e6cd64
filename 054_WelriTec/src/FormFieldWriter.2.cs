/*
 * Writes form-field markup through the context's ContentWriter2. WriteFormFieldStart opens two
 * elements, writes the check-box fields, then sets the context's export mode to FormField.
 * TryGetFormResult later makes the closing calls unless the mode is Skipped. A counter kept on the
 * context numbers the check boxes and is reset to 0 afterwards.
 */
using System;
using System.Collections;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;


internal class FormFieldWriter
{
	private readonly DocumentContext3 context;

	internal FormFieldWriter(DocumentContext3 context)
	{
		this.context = context;
	}

	internal void WriteFormFieldStart()
	{
		ContentWriter2 writer = this.context.zta();
		writer.jii(BookmarkStart.b("", 14));
		writer.jii(BookmarkStart.b("", 14));
		this.WriteCheckBoxes();
		this.context.zst(ExportMode.FormField);
	}

	internal WriteResult TryGetFormResult()
	{
		// A skipped export writes nothing here but still reports Continue, just as the normal path
		// does.
		if (this.context.zte() == ExportMode.Skipped)
		{
			return WriteResult.Continue;
		}
		ContentWriter2 writer = this.context.zta();
		writer.jij();
		writer.jij();
		writer.jih();
		return WriteResult.Continue;
	}

	private void WriteCheckBoxes()
	{
		ArrayList arrayList = this.GetCheckBoxFields();
		// With no check-box fields, nothing at all is written and the counter is left untouched.
		if (arrayList.Count != 0)
		{
			ContentWriter2 writer = this.context.zta();
			writer.jii(BookmarkStart.b("", 16));
			writer.jii(BookmarkStart.b("", 16));
			writer.pwl(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
			for (int i = 0; i < arrayList.Count; i++)
			{
				FormField formField = (FormField)arrayList[i];
				if (formField.FormFieldType == FormFieldType.CheckBox)
				{
					writer.jii(BookmarkStart.b("", 16));
					writer.pwl(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
					// The counter read through ztl fills the formatted value and is then advanced
					// through zst. With the counter at 0, three check boxes get 0, 1 and 2.
					writer.pwl(BookmarkStart.b("", 16), string.Format(BookmarkStart.b("", 16), this.context.ztl()));
					this.context.zst(this.context.ztl() + 1);
					if (((CheckBoxFormField)formField).Checked && !this.context.zsx().nyk())
					{
						writer.pwl(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
					}
					writer.jik(BookmarkStart.b("", 16));
				}
			}
			writer.jik(BookmarkStart.b("", 16));
			writer.jik(BookmarkStart.b("", 16));
			// Resetting to 0 makes the next call start its numbering afresh.
			this.context.zst(0);
		}
	}

	private ArrayList GetCheckBoxFields()
	{
		ArrayList arrayList = new ArrayList();
		foreach (Field field in this.context.zsy().Fields)
		{
			if (field.Type == FieldType.FieldFormCheckBox)
			{
				arrayList.Add(field);
			}
		}
		return arrayList;
	}
}
