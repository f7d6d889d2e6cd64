// Written from its callers: the placement of a framed paragraph or table (ColumnBalancer.LayoutObject and .SplitElement call
// it with the frame's item and the free area), as the 055 rendering LayoutItem2.CalculateBounds has it (twin 055 LayoutElement.2
// LayoutObject). Its host is the section layouter the layouter is made with: the frame area it keeps is ClipBounds, the frame
// origin Origin, its column area LastBounds; the new frame starts an empty block list in the renderer (ActiveWidget), as the
// twin renderer ParagraphLayouter starts its layout context.
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal abstract partial class LayoutBase
{
	internal RectangleF CalculateBounds(DocumentObject documentObject, RectangleF floatingItemBounds)
	{
		Paragraph paragraph = null;
		if (documentObject is Paragraph)
		{
			paragraph = (Paragraph)documentObject;
		}
		else if (documentObject is Table)
		{
			paragraph = ((Table)documentObject).Rows[0].Cells[0].Paragraphs[0];
		}
		if (paragraph == null)
		{
			return default(RectangleF);
		}
		ParagraphFormat format = paragraph.Format;
		Section section = FindSection(paragraph) as Section;
		float x = floatingItemBounds.X;
		float y = floatingItemBounds.Y;
		float width = floatingItemBounds.Width;
		if (format.FrameWidth != 0)
		{
			width = format.FrameWidthEx;
		}
		float height = floatingItemBounds.Height;
		if (section != null)
		{
			x = GetFrameX(format, section, floatingItemBounds, width);
			y = GetFrameY(format, section, floatingItemBounds, height);
		}
		if (x < floatingItemBounds.X)
		{
			width = floatingItemBounds.Width + (floatingItemBounds.X - x);
		}
		if (y < floatingItemBounds.Y)
		{
			height = floatingItemBounds.Height + (floatingItemBounds.Y - y);
		}
		floatingItemBounds = new RectangleF(x, y, width, height);
		if (Math.Round((LayoutContext as SectionLayouter).ClipBounds.Width, 2) == Math.Round(floatingItemBounds.Width, 2) && Math.Round((LayoutContext as SectionLayouter).ClipBounds.Bottom, 2) == Math.Round(floatingItemBounds.Bottom, 2) && Math.Round((LayoutContext as SectionLayouter).ClipBounds.X, 2) == Math.Round(floatingItemBounds.X, 2) && isReposition(paragraph))
		{
			return (LayoutContext as SectionLayouter).ClipBounds;
		}
		(LayoutContext as SectionLayouter).ClipBounds = floatingItemBounds;
		eje().ActiveWidget(new ChildItemList());
		PointF voidPos = (LayoutContext as SectionLayouter).Origin;
		if (!voidPos.Equals(floatingItemBounds.Location))
		{
			(LayoutContext as SectionLayouter).Origin = floatingItemBounds.Location;
		}
		return floatingItemBounds;
	}

	private bool isReposition(Paragraph phantomParagraph)
	{
		if (phantomParagraph == null)
		{
			return false;
		}
		IDocumentObject owner = null;
		if (phantomParagraph.IsInCell)
		{
			owner = phantomParagraph.Owner.Owner.Owner.PreviousSibling;
		}
		else
		{
			owner = phantomParagraph.PreviousSibling;
		}
		if (owner is Paragraph)
		{
			if (phantomParagraph.Format.FrameY != ((Paragraph)owner).Format.FrameY)
			{
				return false;
			}
			return phantomParagraph.Format.FrameX == ((Paragraph)owner).Format.FrameX;
		}
		if (owner is Table)
		{
			if (phantomParagraph.Format.FrameY != ((Table)owner).Rows[0].Cells[0].Paragraphs[0].Format.FrameY)
			{
				return false;
			}
			return phantomParagraph.Format.FrameX == ((Table)owner).Rows[0].Cells[0].Paragraphs[0].Format.FrameX;
		}
		return false;
	}

	private DocumentObject FindSection(DocumentObject documentObject)
	{
		DocumentObject current = documentObject;
		while (!(current is Section))
		{
			if (current is Table && ((Table)current).IsTextBox && ((Table)current).TextBoxFormat.OwnerBase is TextBox)
			{
				current = ((Table)current).TextBoxFormat.OwnerBase as DocumentObject;
			}
			if (current.Owner == null)
			{
				return current;
			}
			current = current.Owner;
		}
		return current;
	}

	private float GetFrameX(ParagraphFormat format, Section section, RectangleF floatingItemBounds, float width)
	{
		float result = 0f;
		short frameX = format.FrameX;
		if (frameX == -8 || frameX == -16)
		{
			switch (format.FrameHorizontalPos)
			{
			case 0:
				result = (LayoutContext as SectionLayouter).LastBounds.Width;
				break;
			case 1:
				result = section.PageSetup.PageSize.Width - section.PageSetup.Margins.Right;
				break;
			case 2:
				result = section.PageSetup.PageSize.Width;
				break;
			}
		}
		else if (frameX == -4)
		{
			switch (format.FrameHorizontalPos)
			{
			case 0:
				result = (LayoutContext as SectionLayouter).LastBounds.Left + (LayoutContext as SectionLayouter).LastBounds.Width / 2f;
				break;
			case 1:
				result = section.PageSetup.Margins.Left + (section.PageSetup.PageSize.Width - section.PageSetup.Margins.Right - section.PageSetup.Margins.Left) / 2f;
				break;
			case 2:
				result = section.PageSetup.PageSize.Width / 2f;
				break;
			}
		}
		else if (frameX == 0 || frameX == -12)
		{
			switch (format.FrameHorizontalPos)
			{
			case 0:
				result = (LayoutContext as SectionLayouter).LastBounds.X;
				break;
			case 1:
				result = section.PageSetup.Margins.Left;
				break;
			case 2:
				result = 0f;
				break;
			}
		}
		else
		{
			result = format.FrameX / 20f;
			switch (format.FrameHorizontalPos)
			{
			case 0:
				result += (LayoutContext as SectionLayouter).LastBounds.X;
				break;
			case 1:
				result += section.PageSetup.Margins.Left;
				break;
			}
		}
		return result;
	}

	private float GetFrameY(ParagraphFormat format, Section section, RectangleF floatingItemBounds, float height)
	{
		float result = 0f;
		float num = section.PageSetup.Margins.Top;
		float num2 = section.PageSetup.Margins.Bottom;
		float num3 = section.PageSetup.PageSize.Height - num - num2;
		short frameY = format.FrameY;
		if (frameY == -12 || frameY == -20)
		{
			switch (format.FrameVerticalPos)
			{
			case 0:
				result = num + num3;
				break;
			case 1:
				result = section.PageSetup.PageSize.Height;
				break;
			}
		}
		else if (frameY == -8)
		{
			switch (format.FrameVerticalPos)
			{
			case 0:
				result = num + num3 / 2f;
				break;
			case 1:
				result = section.PageSetup.PageSize.Height / 2f;
				break;
			}
		}
		else if (frameY == -4 || frameY == -16)
		{
			switch (format.FrameVerticalPos)
			{
			case 0:
				result = num;
				break;
			case 1:
				result = 0f;
				break;
			case 2:
				result = floatingItemBounds.Y + format.FrameYEx / 20f;
				break;
			}
		}
		else
		{
			switch (format.FrameVerticalPos)
			{
			case 0:
				result = num + format.FrameYEx / 20f;
				break;
			case 1:
				result = format.FrameYEx / 20f;
				break;
			case 2:
				result = floatingItemBounds.Y + format.FrameYEx / 20f;
				break;
			default:
				result = format.FrameYEx / 20f;
				break;
			}
		}
		return result;
	}
}

internal partial class FontResolver
{
	/// <summary>
	/// Starts the renderer's frame block list anew (a frame placed at a new position gathers its blocks in a list of its own), as
	/// the twin renderer ParagraphLayouter sets its layout context (SetLayoutContext).
	/// </summary>
	internal void ActiveWidget(ChildItemList value)
	{
		this.activeWidget = value;
	}
}
