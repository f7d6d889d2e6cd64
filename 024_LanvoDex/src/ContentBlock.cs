/*
 * Models a block of content that holds a style and an ordered list of child objects. BuildItems
 * lists the style and any ParagraphWriter or ResourceMap children as named entries, and adds a
 * closing paragraph when needed. ApplyLayout writes the block into a PropertyWriter tree. It first
 * writes cell-level properties from the row, the context, the format, the settings and the style.
 * It then nests a content writer and renders only the paragraph children into it.
 */
using System;
using System.Collections;
using System.Drawing.Text;
using System.ComponentModel.Design;
using Microsoft.Win32;
using System.Data;
using System.Collections.Generic;

internal class ContentBlock : PropertyBase2
{
	/// <summary>
	/// Untyped list; only ParagraphWriter and ResourceMap items are used by the methods below, and
	/// other object types are silently ignored.
	/// </summary>
	private ArrayList children = new ArrayList();

	private TableCellConverter style;

	public ArrayList GetChildren()
	{
		return this.children;
	}

	public void SetChildren(ArrayList children)
	{
		this.children = children;
	}

	public TableCellConverter GetStyle()
	{
		return this.style;
	}

	public void SetStyle(TableCellConverter style)
	{
		this.style = style;
	}

	public ActionInfo[] GetActionInfos()
	{
		return new ActionInfo[0];
	}

	public ActionEntry[] BuildItems()
	{
		ArrayList arrayList = new ArrayList();
		// The style entry always comes first, even when there are no children; style may still be
		// null here.
		arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\uef7a\uefaf\ueaa7\ueada\ueb38", 3), this.style));
		bool flag = false;
		if (this.children.Count > 0)
		{
			foreach (object obj in this.children)
			{
				// The flag is reset on every child, so after the loop it only tells whether the
				// last child was a ParagraphWriter.
				flag = false;
				ParagraphWriter paragraphWriter = obj as ParagraphWriter;
				if (paragraphWriter != null)
				{
					arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\uef7a\uefaf\ueaa7\ueada\ueb38", 3), paragraphWriter));
					flag = true;
				}
				else
				{
					ResourceMap resourceMap = obj as ResourceMap;
					if (resourceMap != null)
					{
						arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\uef7a\uefaf\ueaa7\ueada\ueb38", 3), resourceMap));
					}
				}
			}
			// When the final child is not a paragraph, for example a trailing ResourceMap, an
			// empty styled paragraph is appended so the block ends with a paragraph; an empty
			// child list gets none.
			if (!flag)
			{
				ParagraphWriter closingParagraph = new ParagraphWriter();
				closingParagraph.Content = new ParagraphProperties();
				closingParagraph.Content.Style(new StyleReference(LanvoDex.Actions.PdfNamedAction.b("\uef7a\uefaf\ueaa7\ueada\ueb38", 3)));
				arrayList.Add(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("\uef7a\uefaf\ueaa7\ueada\ueb38", 3), closingParagraph));
			}
		}
		// The typed ToArray overload is needed because ArrayList.ToArray() returns object[], which
		// cannot be cast to ActionEntry[].
		return (ActionEntry[])arrayList.ToArray(typeof(ActionEntry));
	}

	internal void ApplyLayout(PropertyWriter writer, DocumentContext2 context, ResourceMap resources, ElementList elements, FormatInfo format)
	{
		// Nothing at all is written for a cell whose horizontal or vertical merge is Restart; the
		// caller's writer is left unchanged.
		if (this.style.HorizontalMerge == TableCellConverter.WMergeType.Restart)
		{
			return;
		}
		if (this.style.VerticalMerge == TableCellConverter.WMergeType.Restart)
		{
			return;
		}
		PropertyWriter cellWriter = new PropertyWriter(LanvoDex.Actions.PdfNamedAction.b("\u0d05\u0dbe\u0437\u0c88\u0dd7\x0da\u0dc8\x0dd\u0ccf\u0dde\u0dc7\u0dcd\u0dad\u0dcf\u0dd7", 16));
		// The cell writer is attached to the parent before it is filled, so everything added later
		// still lands inside it.
		writer.Add(PropertyWriter.Add(cellWriter));
		// A height entry is written only when the current row exists, has properties and its
		// height rule is Exact.
		if (elements.GetCurrentRow() != null && elements.GetCurrentRow().GetRowProperties() != null && elements.GetCurrentRow().GetRowProperties().GetHeightRule() == LanvoDex.General.Paper.Word.Docx.WheightRuleType.Exact)
		{
			cellWriter.Add(new ActionEntry2(LanvoDex.Actions.PdfNamedAction.b("\u0898\u086b", 16), NumberFormatter.Format(elements.GetCurrentRow().GetRowProperties().GetHeight().GetValue())));
		}
		// Property sources are applied in a fixed order: context format, then the explicit format
		// argument, then the settings' cell handler, then the text settings, and finally this
		// block's own style.
		if (context.GetFormat() != null)
		{
			context.GetFormat().Apply(cellWriter, context, resources, elements, this);
		}
		if (format != null)
		{
			format.Apply(cellWriter, context, resources, elements, this);
		}
		if (resources.GetSettings().GetCellHandler() != null)
		{
			resources.GetSettings().GetCellHandler().WriteCell(cellWriter, context, resources, elements, this);
		}
		if (resources.GetSettings().GetTextSettings() != null)
		{
			resources.GetSettings().GetTextSettings().WriteTo(cellWriter);
		}
		this.style.WriteTableCell(cellWriter, context, resources, elements, this);
		// Cell content is written into a second writer nested inside the cell writer, keeping it
		// apart from the cell properties above.
		PropertyWriter contentWriter = new PropertyWriter(LanvoDex.Actions.PdfNamedAction.b("\u0d05\u0dbe\u0437\u0c88\u0dd7\x0da\u0dc8\x0dd\u0ccf\u0dde\u0dc7\u0dcd\u0dad\u0dcf\u0dd7", 16));
		cellWriter.Add(PropertyWriter.Add(contentWriter));
		// Only the Bt_lr and Tb_rl directions add a height entry and a direction entry, whose
		// value depends on which of the two applies.
		if (this.style.TextDirection != null && (this.style.TextDirection.GetDirection() == ExtendedSettings.WtextDirectionValue.Bt_lr || this.style.TextDirection.GetDirection() == ExtendedSettings.WtextDirectionValue.Tb_rl))
		{
			contentWriter.Add(new ActionEntry2(LanvoDex.Actions.PdfNamedAction.b("\u0d05\u0dbe\u0437\u0c88\u0dd7\x0da\u0dc8\x0dd\u0ccf\u0dde\u0dc7\u0dcd\u0dad\u0dcf\u0dd7", 16), NumberFormatter.Format(elements.GetCurrentRow().GetRowProperties().GetHeight().GetValue())));
			ActionEntry2 direction = new ActionEntry2(LanvoDex.Actions.PdfNamedAction.b("\u0d05\u0dbe\u0437\u0c88\u0dd7\x0da\u0dc8\x0dd\u0ccf\u0dde\u0dc7\u0dcd\u0dad\u0dcf\u0dd7", 16));
			if (this.style.TextDirection.GetDirection() == ExtendedSettings.WtextDirectionValue.Bt_lr)
			{
				direction.SetValue(LanvoDex.Actions.PdfNamedAction.b("\u0d05\u0dbe\u0437\u0c88\u0dd7\x0da\u0dc8\x0dd\u0ccf\u0dde\u0dc7\u0dcd\u0dad\u0dcf\u0dd7", 16));
			}
			else if (this.style.TextDirection.GetDirection() == ExtendedSettings.WtextDirectionValue.Tb_rl)
			{
				direction.SetValue(LanvoDex.Actions.PdfNamedAction.b("\u0d05\u0dbe\u0437\u0c88\u0dd7\x0da\u0dc8\x0dd\u0ccf\u0dde\u0dc7\u0dcd\u0dad\u0dcf\u0dd7", 16));
			}
			contentWriter.Add(direction);
		}
		// Children are walked in list order, and the enumerator is disposed in the finally block
		// if it supports IDisposable.
		IEnumerator enumerator = this.children.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				ParagraphWriter paragraphWriter = obj as ParagraphWriter;
				if (paragraphWriter != null)
				{
					// Only paragraph children are rendered here; ResourceMap children, although
					// listed by BuildItems, produce no output in this pass.
					paragraphWriter.BuildParagraphs(contentWriter, context);
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
}
