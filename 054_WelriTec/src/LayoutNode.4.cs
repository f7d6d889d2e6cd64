/*
 * Recomputes a layout node's vertical bounds from its children for header, footer and frame areas,
 * and decides whether a node takes part in text flow. Each update method walks the children in
 * order, widens a top and bottom over those whose identity passes the checks, applies a page-setup
 * limit where one exists, and then writes Y and Height back into bounds.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class LayoutNode : IDisposable
{
	/// <summary>
	/// Grows the footer area to cover qualifying children, but never lets its bottom pass the
	/// footer limit.
	/// </summary>
	public void UpdateFooterBounds(PageSetup pageSetup)
	{
		float top = bounds.Y;
		float bottom = bounds.Bottom;
		LayoutNodeCollection collected = new LayoutNodeCollection();
		int count = iub().Count;
		for (int i = 0; i < count; i++)
		{
			LayoutNode child = iub().iuu(i);
			if (child.iua().Identity().__nb17ef6d19c7a5b1ee83b907c()
				&& !child.iua().Identity().__n9400f1b21cb527d7fa3d3eab())
			{
				RectangleF childBounds = child.itw();
				top = Math.Min(childBounds.Y, top);
				childBounds = child.itw();
				bottom = Math.Max(childBounds.Bottom, bottom);
				collected.iuu(child);
			}
		}
		// For example, a page height of 792 and a FooterDistance of 36 give a limit of 756, so a
		// child ending at 770 is cut back to 756.
		float limit = pageSetup.PageSize.Height - pageSetup.FooterDistance;
		bottom = bottom <= limit ? bottom : limit;
		// Y is moved first, so the comparison below uses the bottom that results from the new Y
		// and the old Height.
		bounds.Y = top;
		if (bounds.Bottom != bottom)
		{
			bounds.Height = bottom - top;
		}
	}

	/// <summary>
	/// Unlike the header and footer, bottom starts at 0, so the height comes only from included
	/// children; with none, Height is kept.
	/// </summary>
	public void UpdateFrameBounds()
	{
		float top = bounds.Y;
		float bottom = 0f;
		bool measured = false;
		int count = iub().Count;
		for (int i = 0; i < count; i++)
		{
			LayoutNode child = iub().iuu(i);
			Paragraph paragraph;
			if (child.iua() is Paragraph)
			{
				paragraph = child.iua() as Paragraph;
			}
			else if (child.iua() is ParagraphHolder && ((ParagraphHolder)child.iua()).cqq() is Paragraph)
			{
				paragraph = ((ParagraphHolder)child.iua()).cqq() as Paragraph;
			}
			else
			{
				paragraph = null;
			}
			// A child counts if it passes the first identity check and not the second, or if it
			// passes the second and is a frame paragraph whose FrameVerticalPos is 2.
			bool include = (child.iua().Identity().__nb17ef6d19c7a5b1ee83b907c()
					&& !child.iua().Identity().__n9400f1b21cb527d7fa3d3eab())
				|| (child.iua().Identity().__n9400f1b21cb527d7fa3d3eab()
					&& paragraph != null
					&& paragraph.Format.IsFrame
					&& paragraph.Format.FrameVerticalPos == 2);
			if (!include)
			{
				continue;
			}
			RectangleF childBounds = child.itw();
			if (childBounds.Y >= bounds.Y)
			{
				RectangleF topBounds = child.itw();
				top = Math.Min(topBounds.Y, top);
			}
			RectangleF bottomBounds = child.itw();
			bottom = Math.Max(bottomBounds.Bottom, bottom);
			measured = true;
		}
		if (measured && bounds.Bottom != bottom)
		{
			bounds.Height = bottom - top;
		}
	}

	/// <summary>
	/// Grows the header area to cover qualifying children and keeps its bottom at HeaderDistance or
	/// lower on the page.
	/// </summary>
	public void UpdateHeaderBounds(PageSetup pageSetup)
	{
		float top = bounds.Y;
		float bottom = bounds.Bottom;
		LayoutNodeCollection collected = new LayoutNodeCollection();
		int count = iub().Count;
		for (int i = 0; i < count; i++)
		{
			LayoutNode child = iub().iuu(i);
			if (child.iua().Identity().__nb17ef6d19c7a5b1ee83b907c()
				&& !child.iua().Identity().__n9400f1b21cb527d7fa3d3eab())
			{
				RectangleF childBounds = child.itw();
				top = Math.Min(childBounds.Y, top);
				childBounds = child.itw();
				bottom = Math.Max(childBounds.Bottom, bottom);
			}
			else if (child.iua().Identity().__n9400f1b21cb527d7fa3d3eab())
			{
				collected.iuu(child);
			}
		}
		// For example, with a HeaderDistance of 36, a bottom of 20 is raised to 36.
		bottom = bottom <= pageSetup.HeaderDistance ? pageSetup.HeaderDistance : bottom;
		bounds.Y = top;
		if (bounds.Bottom != bottom)
		{
			// The height is clamped at zero, so a top below the raised bottom gives an empty area
			// instead of a negative one.
			bounds.Height = bottom - top > 0f ? bottom - top : 0f;
		}
	}

	/// <summary>
	/// Returns false only for pictures, and for tables that are text boxes, whose wrapping style is
	/// InFrontOfText or Behind; every other node returns true.
	/// </summary>
	private bool IsInTextFlow(LayoutNode node)
	{
		if (node.iua() is DocPicture)
		{
			DocPicture picture = node.iua() as DocPicture;
			if (picture.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
			{
				return false;
			}
			if (picture.TextWrappingStyle == TextWrappingStyle.Behind)
			{
				return false;
			}
		}
		if (!(node.iua() is Table))
		{
			return true;
		}
		Table table = node.iua() as Table;
		if (!table.IsTextBox)
		{
			return true;
		}
		if (table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
		{
			return false;
		}
		return table.TextBoxFormat.TextWrappingStyle != TextWrappingStyle.Behind;
	}
}
