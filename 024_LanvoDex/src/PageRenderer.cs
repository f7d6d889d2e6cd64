/*
 * Merges page elements whose image boxes overlap or lie within two units of each other into single
 * PNG image boxes. RenderDocument gathers each group through CollectOverlapping and
 * ExpandOverlapping. MergeImages paints the group onto one bitmap placed at GetOrigin's top-left
 * corner. The original elements are detached, the container rearranges its children, and then it
 * takes in the merged boxes.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class PageRenderer
{
	/// <summary>
	/// Distance added on each side of a group's bounds when searching for neighbours.
	/// </summary>
	private const float BoundsMargin = 2f;

	internal static void RenderDocument(PageElementContainer A_0)
	{
		PageElementContainer mergedElements = new PageElementContainer();
		foreach (IPageElement item in A_0)
		{
			RectangleF rectangleF = item.Element().Bounds();
			if (rectangleF.IsEmpty)
			{
				continue;
			}
			// Only groups of two or more are merged; a lone image is left unchanged.
			PageElementList group = CollectOverlapping(item, A_0);
			if (group.Count() <= 1)
			{
				continue;
			}
			BoxSequence mergedImage = MergeImages(group);
			((ElementGroup)mergedElements).AddElement((LayoutElement)mergedImage);
			// Merged members are detached here, so ArrangeChildren below sees only unmerged
			// elements.
			group.DetachAll();
		}
		A_0.ArrangeChildren();
		A_0.MergeFrom(mergedElements);
	}

	private static PageElementList CollectOverlapping(IPageElement A_0, PageElementContainer A_1)
	{
		PageElementList group = new PageElementList();
		// Only BoxSequence elements start a group; any other element yields an empty group, which
		// the count check skips.
		if (!(A_0.Element() is BoxSequence))
		{
			return group;
		}
		group.Add(A_0);
		ExpandOverlapping(group, A_1);
		return group;
	}

	private static void ExpandOverlapping(PageElementList A_0, PageElementContainer A_1)
	{
		RectangleF rectangleF = RectangleF.Inflate(A_0.GetBounds(), BoundsMargin, BoundsMargin);
		// Inflating can push the search area past the top or left edge, so negative coordinates
		// become zero.
		if (rectangleF.X < 0f)
		{
			rectangleF.X = 0f;
		}
		if (rectangleF.Y < 0f)
		{
			rectangleF.Y = 0f;
		}
		PageElementList nearby = A_1.FilterLayout(rectangleF, false);
		if (A_0.ContainsAll(nearby))
		{
			ExpandOverlapping(A_0, A_1);
		}
	}

	private static BoxSequence MergeImages(PageElementList A_0)
	{
		RectangleF A_1 = A_0.GetBounds();
		PointF pointF = GetOrigin(A_0);
		// The canvas is at least 10 by 10 pixels, even for tiny groups.
		int num = Math.Max((int)A_1.Width, 10);
		int num2 = Math.Max((int)A_1.Height, 10);
		Bitmap bitmap = new Bitmap(num, num2);
		bitmap.SetResolution(1f, 1f);
		Graphics graphics = Graphics.FromImage(bitmap);
		try
		{
			foreach (IPageElement element in A_0)
			{
				BoxSequence box = element.Element() as BoxSequence;
				if (box == null)
				{
					continue;
				}
				using (MemoryStream imageStream = new MemoryStream(box.Content()))
				using (Bitmap image = new Bitmap((Stream)imageStream))
				{
					// The canvas and every source image share one resolution, so DrawImage keeps
					// each image's pixel size.
					image.SetResolution(1f, 1f);
					PointF pointF2 = box.Location();
					PointF pointF3 = box.Location();
					// Offsets are floored: with origin (100, 50), a box at (130.7, 62.2) is drawn
					// at (30, 12).
					graphics.DrawImage((Image)image, (float)Math.Floor(pointF2.X - pointF.X) * 1f, (float)Math.Floor(pointF3.Y - pointF.Y) * 1f);
				}
			}
		}
		finally
		{
			((IDisposable)graphics)?.Dispose();
		}
		using (MemoryStream memoryStream = new MemoryStream())
		{
			try
			{
				bitmap.Save((Stream)memoryStream, ImageFormat.Png);
			}
			finally
			{
				bitmap.Dispose();
			}
			return new BoxSequence(new ImageBlock(pointF, new SizeF(A_1.Size.Width * 1f, A_1.Size.Height * 1f), memoryStream.ToArray()));
		}
	}

	private static PointF GetOrigin(PageElementList A_0)
	{
		A_0.SetSortOrder(PageElementSortDimensionEnum.Default);
		PointF result = A_0.GetAt(0).Element().Location();
		// X and Y minima are taken separately, so the origin may match no element's own location.
		foreach (IPageElement current in A_0)
		{
			if (result.X > current.Element().Location().X)
			{
				result.X = current.Element().Location().X;
			}
			if (result.Y > current.Element().Location().Y)
			{
				result.Y = current.Element().Location().Y;
			}
		}
		return result;
	}
}
