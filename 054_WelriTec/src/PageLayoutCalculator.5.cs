/*
 * Part of the page layout class that draws shapes in a behind or in-front pass, rewrites the
 * labels of laid-out blocks that belong to page-count and page-reference fields, stacks first-page
 * header blocks and works out the text area from the page setup. AddField and AddSectionField fill
 * the field lists and AddRun fills Shapes(). The field-update methods then find each field's
 * blocks in Shapes() by owner identity and set their labels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class PageLayoutCalculator : IDisposable
{
	/// <summary>
	/// Entries are visited in key order, and only those whose ᜁ() equals inFront are drawn, so a
	/// behind pass and an in-front pass each draw their own subset. Checks go in order: image,
	/// shape group, plain ShapeObject, then ᜄ() renders itself.
	/// </summary>
	internal void RenderShapes(SortedList<int, sprᩪ> shapes, ParagraphLayouter renderer, bool inFront)
	{
		foreach (KeyValuePair<int, sprᩪ> item in shapes)
		{
			sprᩪ value = item.Value;
			if (value.ᜁ() != inFront)
			{
				continue;
			}
			if (value.ᜂ() != null && value.ᜂ().HasImage)
			{
				renderer.ᜀ(value.ᜂ(), value.ᜄ(), value.ᜅ());
				continue;
			}
			if (value.ᜂ() != null && value.ᜂ().ShapeInfo is ShapeGroup)
			{
				renderer.ᜀ(value.ᜂ().ShapeInfo, value.ᜄ());
				continue;
			}
			if (value.ᜂ() != null)
			{
				renderer.ᜀ((ShapeObject)value.ᜂ(), value.ᜄ());
			}
			else if (value.ᜄ() != null)
			{
				value.ᜄ().Render(renderer);
			}
		}
	}

	public void RefreshFields(int pageNumber)
	{
		UpdateFieldsByType(pageNumber, false);
	}

	/// <summary>
	/// When false, this reads HeaderFields() and matches FieldNumPages; when true, it reads
	/// FooterFields() and matches FieldSectionPages. Null and locked fields are skipped.
	/// </summary>
	public void UpdateFieldsByType(int pageNumber, bool sectionPages)
	{
		List<IField> list = (sectionPages ? FooterFields() : HeaderFields());
		for (int i = 0; i < list.Count; i++)
		{
			IField field = list[i];
			if (field == null || field.Type != ((!sectionPages) ? FieldType.FieldNumPages : FieldType.FieldSectionPages))
			{
				continue;
			}
			Field field2 = field as Field;
			if (field2.IsLocked)
			{
				continue;
			}
			foreach (LayoutBlock item in Shapes())
			{
				// A block belongs to the field when its owner, or the source item of a TextSegment
				// owner, is the same field instance.
				IField field3 = (((item.Owner() is TextSegment) ? (((TextSegment)item.Owner()).GetSourceItem() as IField) : null) ?? (item.Owner() as IField));
				if (field != field3)
				{
					continue;
				}
				// An already-labelled section-pages field whose paragraph's ᝎ() differs from
				// SectionSource() keeps its label.
				if (field.Type == FieldType.FieldSectionPages && SectionSource() != null && field.OwnerParagraph != null && !string.IsNullOrEmpty(item.Label()) && SectionSource() != field.OwnerParagraph.ᝎ())
				{
					continue;
				}
				// The number is formatted with the field's format string and with the page number
				// style of SectionSource()'s page setup, or of pageSetup when there is no section
				// source.
				item.Label(field2.ᜀ(pageNumber.ToString(), field2.FormattingString, ((SectionSource() != null) ? SectionSource().PageSetup : pageSetup).PageNumberStyle));
			}
		}
	}

	internal void UpdatePageRefFields(RendererBase renderer)
	{
		List<IField> list = EvenFields();
		for (int i = 0; i < list.Count; i++)
		{
			IField field = list[i];
			if (field == null || field.Type != FieldType.FieldPageRef)
			{
				continue;
			}
			Field field2 = field as Field;
			if (field2.IsLocked)
			{
				continue;
			}
			// The second space-separated token is the key: for "X Intro \h" it is "Intro". Keys
			// missing from renderer.byu give page 1.
			string[] tokens = field2.ᜦ().Trim().Split(new char[1] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (tokens.Length < 2)
			{
				continue;
			}
			string s = tokens[1];
			int num = 1;
			if (renderer.byu.ContainsKey(s))
			{
				num = renderer.byu[s];
			}
			foreach (LayoutBlock item in Shapes())
			{
				IField field3 = (((item.Owner() is TextSegment) ? (((TextSegment)item.Owner()).GetSourceItem() as IField) : null) ?? (item.Owner() as IField));
				if (field == field3)
				{
					item.Label(field2.ᜀ(num.ToString(), field2.FormattingString, ((SectionSource() != null) ? SectionSource().PageSetup : pageSetup).PageNumberStyle));
				}
			}
		}
	}

	internal float MeasureHeight()
	{
		float num = 0f;
		foreach (LayoutBlock item in FirstPageHeaders())
		{
			num += item.Bounds().Height;
		}
		// Heights of 20 and 30 return 62; no height returns 0 with no padding.
		return (num == 0f) ? num : (num + 12f);
	}

	internal float ArrangeShapes()
	{
		float num = 0f;
		if (FirstPageHeaders().Count > 0)
		{
			// The target is the smaller of this block's Y and client height plus top margin. The
			// last header block moves so its bottom meets the target, and every earlier block
			// moves up by its height, which is returned. With target 700, Y 650 and height 30, it
			// moves down 20.
			RectangleF headerBounds = HeaderFooters().ᜀ(1).Bounds();
			float num2 = Math.Min(headerBounds.Y, pageSetup.ClientHeight + Spacing().Margins.Top);
			RectangleF lastBounds = FirstPageHeaders().ᜃ().Bounds();
			num = lastBounds.Height;
			float num3 = num2;
			lastBounds = FirstPageHeaders().ᜃ().Bounds();
			float y = num3 - lastBounds.Y - num;
			FirstPageHeaders().ᜃ().Move(0.0, y, true);
			for (int i = 0; i <= FirstPageHeaders().Count - 2; i++)
			{
				LayoutBlock block = FirstPageHeaders().ᜀ(i);
				block.Move(0.0, 0.0 - num, true);
			}
		}
		return num;
	}

	internal void AddRun(LayoutBlock block)
	{
		Shapes().Add(block);
	}

	public void AddSectionField(IField field)
	{
		HeaderFields().Add(field);
	}

	public void AddField(IField field)
	{
		FooterFields().Add(field);
	}

	protected internal RectangleF ComputeTextBounds()
	{
		MarginsF margins = pageSetup.Margins;
		float left;
		float right;
		// On an odd section index with settings flag ᜟ set, left and right margins swap. A margin
		// of -0.05 counts as 0.
		if (SectionIndex() % 2 == 1 && section.Document.Settings.ᜟ)
		{
			left = ((margins.Right == -0.05f) ? 0f : margins.Right);
			right = ((margins.Left == -0.05f) ? 0f : margins.Left);
		}
		else
		{
			left = ((margins.Left == -0.05f) ? 0f : margins.Left);
			right = ((margins.Right == -0.05f) ? 0f : margins.Right);
		}
		float top = ((pageSetup.Margins.Top == -0.05f) ? 0f : pageSetup.Margins.Top);
		float bottom = ((pageSetup.Margins.Bottom == -0.05f) ? 0f : pageSetup.Margins.Bottom);
		float headerDistance = (pageSetup.OwnerSection.SectPr.HasKey(2320) ? pageSetup.HeaderDistance : 36f);
		SizeF pageSize = pageSetup.PageSize;
		float width = pageSize.Width;
		pageSize = pageSetup.PageSize;
		float height = pageSize.Height;
		float gutter = margins.Gutter;
		// Without key 2320 the distance 36 is also written back into pageSetup.
		if (!pageSetup.OwnerSection.SectPr.HasKey(2320))
		{
			pageSetup.HeaderDistance = 36f;
		}
		// The gutter goes to the top, or to the right when odd and even pages differ and
		// SectionIndex() is odd, or else to the left.
		if (gutter > 0f)
		{
			if (pageSetup.GutterAtTop)
			{
				top += gutter;
			}
			else if (pageSetup.DifferentOddAndEvenPagesHeaderFooter && (SectionIndex() + 1) % 2 != 1)
			{
				right += gutter;
			}
			else
			{
				left += gutter;
			}
		}
		// Y is the header distance, and the top margin only reduces the height. For a width of 612
		// with margins of 72 and 72, the text width is 468.
		return new RectangleF(left, headerDistance, width - (left + right), height - (top + bottom));
	}
}
