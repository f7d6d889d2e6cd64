/*
 * Writes merge fields, field marks and pictures as markup through the shared writer and
 * namespaceMap; element and attribute names come from ColumnCollection.b lookups. Pictures go
 * through a chain: WritePicture3 filters out pictures it will not write, WritePictureWrapping
 * picks inline or floating output, and WritePictureExtent writes sizes and then delegates.
 * WriteFieldMark depends on field state kept elsewhere: it reads CurrentField() and, at a field
 * end, pops both fieldStack and the pending-field stack, so marks must arrive in document order.
 */
using System;
using System.Globalization;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

partial class DocxPackageWriter : System.IDisposable
{
	private void WriteMergeField2(MergeField item)
	{
		// An empty or null Text writes nothing at all, not even TextBefore or TextAfter.
		if (string.IsNullOrEmpty(item.Text))
		{
			return;
		}

		string str = NormalizeNewlines(item.Text);
		// The search runs on the normalized copy, while item.Text itself stays unchanged.
		int index = str.IndexOf(SpecialChars.CarriageReturnStringBackup);

		// Without the marker, before, text and after are joined, passed through rr and written as
		// one run.
		if (index == -1)
		{
			string name = item.TextBefore + item.Text + item.TextAfter;
			name = item.rr(name);
			writer.vcr(ColumnCollection.b("",3), namespaceMap[ColumnCollection.b("",3)]);
			WriteCharacterFormat(item.CharacterFormat);
			WriteTextWithBreaks(name, item.CharacterFormat.IsDeleteRevision);
			writer.vcq();
			return;
		}

		// With the marker, Text is rebuilt by rk. TextBefore goes out in its own run, and
		// TextAfter is appended to Text and cleared so ExportRun writes it exactly once.
		item.Text = item.rk();
		if (!string.IsNullOrEmpty(item.TextBefore))
		{
			writer.vcr(ColumnCollection.b("",3), namespaceMap[ColumnCollection.b("",3)]);
			WriteCharacterFormat(item.CharacterFormat);
			writer.vcr(ColumnCollection.b("",3), namespaceMap[ColumnCollection.b("",3)]);
			writer.vcp(ColumnCollection.b("",30), ColumnCollection.b("",13), ColumnCollection.b("",48), ColumnCollection.b("",90));
			writer.vcp(item.TextBefore);
			writer.vcq();
			writer.vcq();
		}
		if (!string.IsNullOrEmpty(item.TextAfter))
		{
			item.Text += item.TextAfter;
			item.TextAfter = string.Empty;
		}
		ExportRun(item as ParagraphBase);
	}

	private void WriteFieldMark(FieldMark fm)
	{
		Field field = this.FindPrecedingTocField(fm as ParagraphBase) as Field;
		TextFormField txtField = null;
		CharacterFormat chf = null;
		bool skipStart = false;
		// A start mark is skipped for these field types. For a hyperlink this happens only when
		// the field lies in the same paragraph; the other listed types are skipped always.
		if (field != null)
		{
			switch (field.Type)
			{
				case FieldType.FieldDatabase:
				case FieldType.FieldNext:
				case FieldType.FieldSkipIf:
				case FieldType.FieldShape:
				case FieldType.FieldHyperlink:
				case FieldType.FieldFileName:
				case FieldType.FieldIncludePicture:
					skipStart = field.Type != FieldType.FieldHyperlink || field.IsInSamePara;
					break;
			}
		}

		if (!skipStart)
		{
			writer.vco(ColumnCollection.b("",0), ColumnCollection.b("",0), namespaceMap[ColumnCollection.b("",0)]);
			// A mark with default formatting takes the field's formatting before it is written.
			if (fm.CharacterFormat.IsDefault && field != null)
			{
				fm.CharacterFormat.ImportContainer(field.CharacterFormat);
				fm.CharacterFormat.uyn((FormatBase)field.CharacterFormat);
			}

			chf = CurrentField() != null ? CurrentField().CharacterFormat : fm.CharacterFormat;
			WriteCharacterFormat(chf);
			writer.vco(ColumnCollection.b("",4), ColumnCollection.b("",4), namespaceMap[ColumnCollection.b("",4)]);

			string type = fm.Type == default(FieldMarkType) ? ColumnCollection.b("",37) : ColumnCollection.b("",4);
			writer.vcp(ColumnCollection.b("",36), ColumnCollection.b("",15), namespaceMap[ColumnCollection.b("",68)], type);
			writer.vcq();
			writer.vcq();

			// The value of a text form field is written here only for non-RTF documents whose
			// Range has under three items, or exactly three with default text.
			if (field != null && field.Type == FieldType.FieldFormTextInput && fm.Type == default(FieldMarkType))
			{
				txtField = field as TextFormField;
				if (txtField != null && CurrentField().Document.DetectedFormatType != FileFormat.Rtf
					&& (txtField.Range.Count < 3 || (txtField.Range.Count == 3 && txtField.IsDefaultText)))
				{
					this.WriteTextFieldValue(txtField);
				}
			}
		}

		// These pops run even when the start mark was skipped. Each stack is popped only when it
		// is non-empty or a current field exists.
		if (fm.Type == FieldMarkType.FieldEnd && fieldStack != null && fieldStack.Count > 0)
		{
			fieldStack.Pop();
		}

		if (fm.Type == FieldMarkType.FieldEnd && CurrentField() != null)
		{
			EnsurePendingFields().Pop();
		}
	}

	private bool IsHyperlinkField(ParagraphBase para)
	{
		Field field = FindPrecedingTocField(para) as Field;
		if (field == null)
			return false;
		// A same-paragraph hyperlink counts only when its Code equals qu(); any other field is
		// judged by the overload taking the field itself.
		if (field.Type == FieldType.FieldHyperlink && field.IsInSamePara)
			return field.Code == field.qu();
		return IsHyperlinkField(field);
	}

	private void WritePicture3(DocPicture pic)
	{
		if (pic.SkipDocxItem)
			return;
		if (!pic.HasImage)
			return;

		bool isInOwner = this.IsInBookmark(pic);
		if (isInOwner)
			return;

		// Written as !(x > 0f), the test also rejects NaN sizes as well as zero and negative ones.
		if (!(pic.Width > 0f) || !(pic.Height > 0f))
			return;

		writer.vcr(ColumnCollection.b("",5), namespaceMap[ColumnCollection.b("",5)]);
		WriteCharacterFormat(pic.CharacterFormat);
		if (pic.IsShape)
		{
			writer.vcr(ColumnCollection.b("",21), namespaceMap[ColumnCollection.b("",21)]);
			writer.vcr(ColumnCollection.b("",3), namespaceMap[ColumnCollection.b("",3)]);
			writer.vco(ColumnCollection.b("",60), ColumnCollection.b("",21));
		}
		this.WritePictureWrapping(pic);
		if (pic.IsShape)
		{
			writer.vcq();
			writer.vcr(ColumnCollection.b("",5), namespaceMap[ColumnCollection.b("",5)]);
			WritePicture2(pic);
			writer.vcq();
			writer.vcq();
		}
		writer.vcq();
	}

	/// <summary>
	/// Looks for a BookmarkStart with a fixed name anywhere among the owner's items, not only
	/// before the picture. Owners other than Paragraph or SDTInlineContent give false.
	/// </summary>
	private bool IsInBookmark(DocPicture img)
	{
		ParagraphItemCollection items = null;
		if (img.Owner is Paragraph)
		{
			items = (img.Owner as Paragraph).Items;
		}
		else if (img.Owner is SDTInlineContent)
		{
			items = (img.Owner as SDTInlineContent).Items;
		}

		if (items == null)
			return false;

		foreach (ParagraphBase item in items)
		{
			BookmarkStart start = item as BookmarkStart;
			if (start != null && start.Name == ColumnCollection.b("", 3))
			{
				return true;
			}
		}

		return false;
	}

	private void WritePictureWrapping(DocPicture shape)
	{
		if (shape.ImageBytes != null)
		{
			writer.vcr(ColumnCollection.b("",3), namespaceMap[ColumnCollection.b("",3)]);
			// Setting IsUnderText here changes the picture object itself before the floating
			// branch writes it.
			if (shape.TextWrappingStyle == TextWrappingStyle.Behind)
			{
				shape.IsUnderText = true;
			}
			if (shape.TextWrappingStyle == TextWrappingStyle.Inline)
			{
				this.WritePictureExtent(shape);
			}
			else
			{
				this.WritePicture4(shape);
			}
			writer.vcq();
		}
	}

	private void WritePictureExtent(DocPicture shape)
	{
		writer.vcr(ColumnCollection.b("",10), namespaceMap[ColumnCollection.b("",10)]);
		writer.vcr(ColumnCollection.b("",50), namespaceMap[ColumnCollection.b("",50)]);
		// Applies the percentage scale and multiplies by 12700, the number of EMUs in a point. For
		// example, a width of 100 at a scale of 50 gives 100 * 50 / 100 * 12700 = 635000.
		int x = (int)Math.Round(shape.Width * shape.WidthScale / 100 * 12700f);
		writer.vco(ColumnCollection.b("",6), x.ToString());
		int y = (int)Math.Round(shape.Height * shape.HeightScale / 100 * 12700f);
		writer.vco(ColumnCollection.b("",7), y.ToString());
		writer.vcq();
		writer.vcr(ColumnCollection.b("",59), namespaceMap[ColumnCollection.b("",59)]);
		// Effect extents use the same 12700 factor but no scale, each rounded to the nearest
		// integer.
		int l = (int)Math.Round(shape.EffectExtentLeft * 12700f);
		writer.vco(ColumnCollection.b("",49), l.ToString());
		int t = (int)Math.Round(shape.EffectExtentTop * 12700f); 
		writer.vco(ColumnCollection.b("",9), t.ToString());
		int r = (int)Math.Round(shape.EffectExtentRight * 12700f);
		writer.vco(ColumnCollection.b("",10), r.ToString());
		int b = (int)Math.Round(shape.EffectExtentBottom * 12700f);
		writer.vco(ColumnCollection.b("",9), b.ToString());
		writer.vcq();
		// Properties, the picture and the size percent follow the extents in this fixed order.
		WriteDocxProperties(shape);
		WritePicture(shape);

		WriteSizePercent(shape);
		writer.vcq();

	}

	private void WriteAspectLock(DocPicture shape)
	{
		if (shape == null)
			return;

		writer.vco(ColumnCollection.b("",18), ColumnCollection.b("",11), namespaceMap[ColumnCollection.b("",11)]);
		writer.vco(ColumnCollection.b("",62), ColumnCollection.b("",11), namespaceMap[ColumnCollection.b("",11)]);
		// The flag selects one of two fixed attribute values.
		writer.vco(ColumnCollection.b("",57), shape.LockAspectRatio ? ColumnCollection.b("",68) : ColumnCollection.b("",29));
		writer.vcq();
		writer.vcq();
	}

	private string ToUnsignedString(long value)
	{
		long res = value;
		// Negatives are mapped to their magnitude plus 6, so -10 becomes 16. For long.MinValue,
		// Math.Abs throws OverflowException.
		if (res < 0)
			res = Math.Abs(res) + 6;
		// Values above uint.MaxValue are clamped, so 5000000000 becomes 4294967295.
		if (res > uint.MaxValue)
			res = uint.MaxValue;

		return res.ToString(CultureInfo.InvariantCulture);
	}
}
