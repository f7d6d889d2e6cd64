/*
 * Lays out and paints a page's content through a FontResolver, which draws either to a canvas or
 * to a Graphics from eml(). LayoutParagraph measures a paragraph's first word and, with
 * ArrangeWrappedObject, moves a probe rectangle past floating shapes found by FindTopLayoutItem,
 * returning the x offset where text can start. DrawPage paints in a fixed order: background,
 * watermark, page borders, shape sets, then the header, footer and body blocks, setting drawState
 * before each block renders. Separator lines and the two first-page lists come last, and
 * RenderShapes draws one shape list filtered by a behind-text flag.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Rendering;
using WelriTec.Fields;

internal partial class PageLayoutCalculator : IDisposable
{
	/// <summary>
	/// Returns 0 at once while the renderer is running. isWrapped is set only when a wrapping shape
	/// belongs to this paragraph's own items.
	/// </summary>
	internal float LayoutParagraph(Paragraph paragraph, PointF location, FontResolver renderer, PointF limit, ref bool isWrapped, DocumentObject previousItem)
	{
		if (renderer.IsRunning)
		{
			return 0f;
		}
		float offset = 0f;
		TextRange range = paragraph.GetFirstTextRange();
		// A paragraph without a text range gets a fresh range carrying its break formatting, so
		// measuring still has a font.
		if (range == null)
		{
			range = new TextRange(paragraph.Document);
			range.ApplyCharacterFormat(paragraph.BreakCharacterFormat);
		}
		string text = range.Text;
		// Only the first space-separated word is measured, so the probe is the smallest piece that
		// must fit beside a shape; "Hello world" gives "Hello".
		string[] words = text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length > 0)
		{
			text = words[0];
		}
		else
		{
			text = BookmarkStart.b("", 9);
		}
		text = text.Replace(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
		SizeF size;
		if (renderer.IsCanvasOutput())
		{
			size = renderer.MeasureText(text, renderer.GetResolvedFont(range.CharacterFormat), null);
		}
		else
		{
			size = renderer.MeasureFormattedText(text, renderer.GetFont(range.CharacterFormat), null);
		}
		Section section = paragraph.GetOwnerSection();
		float left = section.PageSetup.Margins.Left;
		// right is the last x at which the word still fits. With left margin 72, client width 468
		// and word width 40, right is 500.
		float right = left + section.PageSetup.ClientWidth - size.Width;
		location = new PointF(left, location.Y);
		RectangleF bounds = new RectangleF(location, size);
		WrapShape layout = FindTopLayoutItem(bounds, range);
		// Each pass either moves the probe past a wrapping shape and loops again, or tries the
		// next position at limit.Y.
		while (true)
		{
			bool arrange = false;
			RectangleF layoutBounds = layout.Bounds;
			if (!layoutBounds.IsEmpty)
			{
				TextWrappingStyle wrapping = layout.Format.WrapStyle;
				if (wrapping == TextWrappingStyle.Square || wrapping == TextWrappingStyle.Through || wrapping == TextWrappingStyle.Tight)
				{
					arrange = true;
					object owner = layout.Parent;
					// A shape anchored after previousItem in this paragraph does not push the
					// text, so offset returns to 0.
					if (owner != null && owner is ParagraphBase && paragraph.Items.Contains((DocumentObject)owner))
					{
						isWrapped = true;
						if (previousItem != null && paragraph.Items.InnerList.IndexOf(owner) > paragraph.Items.InnerList.IndexOf(previousItem))
						{
							offset = 0f;
							arrange = false;
						}
					}
				}
			}
			if (arrange)
			{
				RectangleF arranged = ArrangeWrappedObject(layout, location, left, right, size, ref offset);
				// An empty result leaves an empty WrapShape, so the next pass skips arranging and
				// reaches the limit check.
				if (arranged.IsEmpty)
				{
					layout = new WrapShape();
				}
				else
				{
					layout = FindTopLayoutItem(arranged, range);
				}
				continue;
			}
			// Stops when there is no limit or location.Y has reached limit.Y within a 0.05
			// tolerance.
			if (limit.IsEmpty || FloatComparer.Compare(location.Y, limit.Y, 0.05f) >= 0)
			{
				return offset;
			}
			// The probe at limit.Y keeps the current offset as its x; if no shape is found there,
			// that offset is the result.
			RectangleF nextBounds = new RectangleF(new PointF(offset, limit.Y), size);
			layout = FindTopLayoutItem(nextBounds, range);
			RectangleF nextLayoutBounds = layout.Bounds;
			if (nextLayoutBounds.IsEmpty)
			{
				return offset;
			}
			location = nextBounds.Location;
			bounds = nextBounds;
			layout = FindTopLayoutItem(bounds, range);
		}
	}

	private RectangleF ArrangeWrappedObject(WrapShape layout, PointF location, float left, float right, SizeF size, ref float offset)
	{
		// A negative right means the word is wider than the client area, so no position is tried.
		if (right < 0f)
		{
			offset = 0f;
			return default(RectangleF);
		}
		RectangleF bounds = layout.Bounds;
		// If the probe's x lies within the shape's span and the shape ends before right, text
		// moves to the shape's right edge. Example: x 72, shape spanning 60 to 200, right 500
		// gives offset 200.
		if (location.X >= bounds.X && location.X < bounds.Right && bounds.Right < right)
		{
			offset = layout.Bounds.Right;
			return new RectangleF(new PointF(offset, location.Y), size);
		}
		if (offset >= right)
		{
			offset = 0f;
			// location is a copied struct, so only the returned rectangle moves down one line at
			// the left margin; the caller's point is unchanged.
			location.Y += size.Height;
			return new RectangleF(new PointF(left, location.Y), size);
		}
		offset = 0f;
		return default(RectangleF);
	}

	public void DrawPage(FontResolver renderer)
	{
		if (GetPageSetup().Document.ViewSetup.DisplayBackgroundShape)
		{
			if (backgroundImage != null)
			{
				renderer.DrawPageImage(backgroundImage, GetPageSetup());
			}
			SizeF pageSize = GetPageSetup().PageSize;
			int width = (int)pageSize.Width;
			SizeF pageHeight = GetPageSetup().PageSize;
			renderer.FillBackground(backgroundColor, width, (int)pageHeight.Height);
		}
		// A watermark is drawn only when there are more than two blocks.
		if (HeaderFooters.Count > 2)
		{
			renderer.DrawWatermark(CurrentHeaderFooter.Watermark, this);
		}
		// Page borders go under the content unless IsFrontPageBorder is set, in which case they
		// are drawn after all blocks.
		if (!GetPageSetup().IsFrontPageBorder)
		{
			ApplyPageBorders(this, renderer);
		}
		RenderShapes(BorderSetPrimary, renderer, true);
		for (int index = 0; index < HeaderFooters.Count; index++)
		{
			LayoutBlock node = HeaderFooters.ItemAt(index);
			// Index 0 is treated as the header, index 1 as the footer and the rest as body.
			if (index < 1)
			{
				drawState = DrawPageState.DrawHeader;
			}
			else if (index == 1)
			{
				drawState = DrawPageState.DrawFooter;
			}
			else
			{
				drawState = DrawPageState.DrawBody;
			}
			node.Render(renderer);
			// After the footer, behind-text shapes of the even and first sets and front shapes of
			// the primary set are drawn, so they lie over the header and footer but under the body
			// blocks.
			if (index == 1)
			{
				RenderShapes(BorderSetEven, renderer, true);
				RenderShapes(BorderSetFirst, renderer, true);
				RenderShapes(BorderSetPrimary, renderer, false);
			}
		}
		// The remaining front shapes go over every block.
		RenderShapes(BorderSetEven, renderer, false);
		RenderShapes(BorderSetFirst, renderer, false);
		if (GetPageSetup().IsFrontPageBorder)
		{
			ApplyPageBorders(this, renderer);
		}
		DrawHeaderLines(renderer);
		DrawFooterLines(renderer);
	}

	private void DrawHeaderLines(FontResolver renderer)
	{
		if (FirstPageFooters.Count <= 0)
		{
			return;
		}
		RectangleF firstBounds = FirstPageFooters.ItemAt(0).GetBounds();
		float startX = firstBounds.Location.X;
		RectangleF firstTop = FirstPageFooters.ItemAt(0).GetBounds();
		// The line sits 6 units above the first block's top and is 144 units long, or the full
		// client width when that block's owner is a ParagraphHolder.
		PointF start = new PointF(startX, firstTop.Y - 6f);
		PointF end = new PointF(start.X + 144f, start.Y);
		if (FirstPageFooters.ItemAt(0).Owner() is ParagraphHolder)
		{
			end = new PointF(start.X + GetPageSetup().ClientWidth, start.Y);
		}
		if (renderer.IsCanvasOutput())
		{
			using (Pen pen = new Pen(Color.Black, 0.5f))
			{
				renderer.GetCanvas().DrawLine(pen, start, end);
			}
		}
		else
		{
			using (Pen pen = new Pen(Color.Black, 0.5f))
			{
				renderer.eml().DrawLine(pen, start, end);
			}
		}
		foreach (LayoutBlock node in FirstPageFooters)
		{
			node.Render(renderer);
		}
	}

	private void DrawFooterLines(FontResolver renderer)
	{
		if (FirstPageHeaders.Count <= 0)
		{
			return;
		}
		RectangleF firstBounds = FirstPageHeaders.ItemAt(0).GetBounds();
		float startX = firstBounds.Location.X;
		RectangleF firstTop = FirstPageHeaders.ItemAt(0).GetBounds();
		// Same line as above, always 144 units long.
		PointF start = new PointF(startX, firstTop.Y - 6f);
		PointF end = new PointF(start.X + 144f, start.Y);
		if (renderer.IsCanvasOutput())
		{
			using (Pen pen = new Pen(Color.Black, 0.5f))
			{
				renderer.GetCanvas().DrawLine(pen, start, end);
			}
		}
		else
		{
			using (Pen pen = new Pen(Color.Black, 0.5f))
			{
				renderer.eml().DrawLine(pen, start, end);
			}
		}
		foreach (LayoutBlock node in FirstPageHeaders)
		{
			node.Render(renderer);
		}
	}

	internal void RenderShapes(BorderItemList shapes, FontResolver renderer, bool behindText)
	{
		if (shapes.Count <= 0)
		{
			return;
		}
		// The list is sorted in place by z-order, so later entries paint over earlier ones.
		shapes.SortByZOrder();
		int count = shapes.Count;
		for (int index = 0; index < count; index++)
		{
			PictureRecord entry = shapes[index];
			// Entries whose IsDirty differs from behindText are left for the other pass.
			if (entry.IsDirty != behindText)
			{
				continue;
			}
			// Precedence: a picture with an image, then a shape group, then any other picture,
			// then the source block.
			if (entry.Picture != null && entry.Picture.HasImage)
			{
				renderer.RenderPicture(entry.Picture, entry.Source, entry.IsLocked);
				continue;
			}
			if (entry.Picture != null && entry.Picture.ShapeInfo != null && entry.Picture.ShapeInfo is ShapeGroup)
			{
				renderer.RenderShape2((ShapeObject)entry.Picture.ShapeInfo, entry.Source);
				continue;
			}
			if (entry.Picture != null)
			{
				renderer.RenderShape2((ShapeObject)entry.Picture.ShapeInfo, entry.Source);
				continue;
			}
			if (entry.Source == null)
			{
				continue;
			}
			// Blocks not owned by a table render directly; table-owned blocks get saved state,
			// clipping and rotation.
			if (!(entry.Source.Owner() is Table))
			{
				entry.Source.Render(renderer);
				continue;
			}
			Table table = entry.Source.Owner() as Table;
			// IsLastOnLine stays false while the block renders and becomes true afterwards.
			entry.Source.IsLastOnLine = false;
			GraphicsState state = null;
			if (renderer.IsCanvasOutput())
			{
				renderer.GetPsRenderer().SaveState();
			}
			else
			{
				state = renderer.eml().Save();
			}
			RectangleF? clip = entry.Source.ClipRegion;
			if (clip.HasValue)
			{
				if (renderer.IsCanvasOutput())
				{
					ClipController canvas = renderer.GetPsRenderer();
					RectangleF? canvasClip = entry.Source.ClipRegion;
					canvas.SetClip(canvasClip.Value);
				}
				else
				{
					Graphics graphics = renderer.eml();
					RectangleF? graphicsClip = entry.Source.ClipRegion;
					graphics.SetClip(graphicsClip.Value, CombineMode.Intersect);
				}
			}
			// Rotation is applied only on the Graphics path, about the block's centre: translate
			// to the centre, rotate, then translate back.
			if (table.IsTextBox && table.TextBoxFormat.Rotation != 0f && !renderer.IsCanvasOutput())
			{
				RectangleF nodeBounds = entry.Source.GetBounds();
				renderer.eml().TranslateTransform(nodeBounds.X + nodeBounds.Width / 2f, nodeBounds.Y + nodeBounds.Height / 2f);
				renderer.eml().RotateTransform(table.TextBoxFormat.Rotation);
				renderer.eml().TranslateTransform(-(nodeBounds.X + nodeBounds.Width / 2f), -(nodeBounds.Y + nodeBounds.Height / 2f));
			}
			entry.Source.Render(renderer);
			entry.Source.IsLastOnLine = true;
			RectangleF? renderedClip = entry.Source.ClipRegion;
			if (renderedClip.HasValue)
			{
				if (renderer.IsCanvasOutput())
				{
					renderer.GetCanvas().ResetClip();
				}
				else
				{
					renderer.eml().ResetClip();
				}
			}
			// Restoring the saved state undoes the rotation and clip before the next entry.
			if (renderer.IsCanvasOutput())
			{
				renderer.GetPsRenderer().RestoreState();
			}
			else
			{
				renderer.eml().Restore(state);
			}
		}
	}
}
