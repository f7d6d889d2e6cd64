/*
 * Merges clusters of nearby image elements on a page into single PNG images. RenderParagraphs
 * starts a cluster at each image with non-empty bounds. CollectImages grows the cluster through
 * ExpandGroup, which keeps pulling in placements within 2 units of its bounds. Clusters of two or
 * more are drawn by MergeImages onto one bitmap placed at GetOrigin's point. The page is reflowed
 * and then takes the merged elements through CopyFrom.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal class PageRenderer2
{
	private const float InflateSize = 2f;

	internal static void RenderParagraphs(PageContent tables)
	{
		PageContent merged = new PageContent();
		IEnumerator enumerator = tables.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutItem item = (LayoutItem)enumerator.Current;
				RectangleF bounds = item.Element().Bounds();
				if (bounds.IsEmpty)
				{
					continue;
				}
				PageElementList list = CollectImages(item, tables);
				// Non-image items give an empty list and a lone image gives one item, so neither
				// is merged.
				if (list.Count() <= 1)
				{
					continue;
				}
				ImageLayout image = MergeImages(list);
				((ElementGroup2)merged).AddElement(image);
				list.RefreshAll();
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
		tables.Reflow();
		tables.CopyFrom(merged);
	}

	private static PageElementList CollectImages(LayoutItem startTable, PageContent pgTables)
	{
		PageElementList list = new PageElementList();
		ImageLayout image = startTable.Element() as ImageLayout;
		if (image == null)
		{
			return list;
		}
		list.AddElement(startTable);
		ExpandGroup(list, pgTables);
		return list;
	}

	private static void ExpandGroup(PageElementList tableStaff, PageContent pgTables)
	{
		// Bounds of (1, 5, 20, 10) inflate to (-1, 3, 24, 14). Clamping X keeps the width, so the
		// search rectangle becomes (0, 3, 24, 14) and its right edge moves out by one.
		RectangleF rect = RectangleF.Inflate(tableStaff.GetBounds(), InflateSize, InflateSize);
		if (rect.X < 0f)
		{
			rect.X = 0f;
		}
		if (rect.Y < 0f)
		{
			rect.Y = 0f;
		}
		PageElementList nearby = pgTables.ClipPlacements(rect, false);
		// Recurses while UnionWith returns true, searching around the grown bounds each time.
		if (!tableStaff.UnionWith(nearby))
		{
			return;
		}
		ExpandGroup(tableStaff, pgTables);
	}

	private static ImageLayout MergeImages(PageElementList table)
	{
		RectangleF rectangleF = table.GetBounds();
		PointF point = GetOrigin(table);
		// The canvas is at least 10 by 10 pixels, but the returned element keeps the group's real
		// size, so a 4 by 3 group is stored as 4 by 3.
		Bitmap bitmap = new Bitmap(Math.Max((int)rectangleF.Width, 10), Math.Max((int)rectangleF.Height, 10));
		// Canvas and sources get the same resolution, so DrawImage at a point, which scales by the
		// DPI ratio, copies pixels one to one.
		bitmap.SetResolution(1f, 1f);
		Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
		try
		{
			IEnumerator enumerator = table.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					LayoutItem item = (LayoutItem)enumerator.Current;
					ImageLayout source = item.Element() as ImageLayout;
					if (source == null)
					{
						continue;
					}
					Bitmap image = new Bitmap(new MemoryStream(source.ImageData()));
					image.SetResolution(1f, 1f);
					// Offsets are floored, so an image at 12.7 with an origin of 10 lands at pixel
					// 2.
					graphics.DrawImage(image, (float)Math.Floor((double)(source.Location().X - point.X)) * 1f, (float)Math.Floor((double)(source.Location().Y - point.Y)) * 1f);
				}
			}
			finally
			{
				if (enumerator is IDisposable disposable)
				{
					disposable.Dispose();
				}
			}
		}
		finally
		{
			if (graphics != null)
			{
				((System.IDisposable)graphics).Dispose();
			}
		}
		MemoryStream memoryStream = new MemoryStream();
		bitmap.Save(memoryStream, ImageFormat.Png);
		return new ImageLayout(new ImageElement(point, new SizeF(rectangleF.Size.Width * 1f, rectangleF.Size.Height * 1f), memoryStream.ToArray()));
	}

	/// <summary>
	/// Needs a non-empty list. Takes the X and Y minimums separately, so elements at (10, 40) and
	/// (30, 5) give (10, 5), which may match no element.
	/// </summary>
	private static PointF GetOrigin(PageElementList table)
	{
		table.SetSortDimension(PageElementSortDimensionEnum.Default);
		PointF point = table.GetAt(0).Element().Location();
		IEnumerator enumerator = table.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				LayoutItem item = (LayoutItem)enumerator.Current;
				if (point.X > item.Element().Location().X)
				{
					point.X = item.Element().Location().X;
				}
				if (point.Y > item.Element().Location().Y)
				{
					point.Y = item.Element().Location().Y;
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
		return point;
	}
}
