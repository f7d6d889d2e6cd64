using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Builds a set of SegmentCursor groups from a source image. First come one group per outline found
/// by thresholding. Then come one group per region reported by BitmapAnalyzer, each filled with
/// evenly spaced scan lines.
/// </summary>
internal class ContourExtractor
	: SegmentMerger
{
	/// <summary>
	/// Holds the result of a shape search. bounds has one axis-aligned box per region, while
	/// outlines may hold several shapes per region.
	/// </summary>
	private class ScanResult
	{
		public BoundsShape[] outlines;

		public Rectangle[] bounds;
	}

	/// <summary>
	/// Walks the segments of one group in order and carries the rectangle that group covers. A new
	/// cursor sits before the first item, so MoveNext must be called before reading.
	/// </summary>
	internal class SegmentCursor : IEdgeEnumerator
	{
		private Rectangle bounds;

		private ShapeList2 segments;

		/// <summary>
		/// -1 means before the first item. MoveNext increments before comparing, so its first call
		/// lands on index 0.
		/// </summary>
		private int position = -1;

		public Rectangle Bounds
		{
			get
			{
				return bounds;
			}
		}

		internal SegmentCursor(Rectangle area, ShapeList2 items)
		{
			position = -1;
			bounds = area;
			// A null list is replaced with an empty one, so MoveNext just returns false.
			if (items != null)
			{
				segments = items;
			}
			else
			{
				segments = new ShapeList2();
			}
		}

		public bool MoveNext()
		{
			return (position = position + 1) < segments.Count;
		}

		public void Reset()
		{
			position = -1;
		}

		/// <summary>
		/// Any exception from GetItem, such as reading before MoveNext or past the end, yields null
		/// here. The non-generic Current property has no such guard.
		/// </summary>
		public Document2 GetSegment()
		{
			try
			{
				return segments.GetItem(position);
			}
			catch
			{
				return null;
			}
		}

		Document2 IEdgeEnumerator.CurrentSegment()
		{
			return GetSegment();
		}

		object System.Collections.IEnumerator.Current
		{
			get
			{
				return segments.GetItem(position);
			}
		}
	}

	/// <summary>
	/// Pixel budget for detection: larger images are shrunk before BitmapAnalyzer runs.
	/// ComputeScaleFactor repeats this value as a literal.
	/// </summary>
	private const int MaxPixelCount = 1500000;

	private SegmentCursor[] groups;

	internal SegmentCursor[] Groups()
	{
		return groups;
	}

	/// <summary>
	/// Spacing in pixels between neighbouring scan lines laid across each detected area.
	/// </summary>
	private int step = ScanDefaults.PrimaryMode;

	internal ContourExtractor(sprᤠ source)
		: base(source)
	{
		// Copies the image into a matrix indexed (x, y), with x running over the width.
		int width = source.GetWidth();
		int height = source.GetHeight();
		ByteMatrix matrix = new ByteMatrix(width, height);
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				matrix.SetCell(i, j, source.GetPixel(i, j));
			}
		}
		BitmapAnalyzer analyzer = new BitmapAnalyzer();
		Rectangle[] areas = new Rectangle[0];
		// Example: a 3000 x 2000 image has 6,000,000 pixels, so the factor is round(sqrt(4)) = 2.
		// Detection then runs on a half-size copy, and the rectangles are scaled back up by 2.
		if (matrix.Rows() * matrix.Columns() > MaxPixelCount)
		{
			double factor = ComputeScaleFactor(matrix.Rows(), matrix.Columns());
			ByteMatrix reduced = ImageBinarizer.Resize(matrix, 1.0 / factor);
			areas = analyzer.Detect(reduced);
			areas = ScaleRectangles(areas, factor);
		}
		else
		{
			areas = analyzer.Detect(matrix);
		}
		// Trims any area whose right or bottom edge reaches the matrix limit so that it ends
		// exactly at that limit.
		for (int l = 0; l < areas.Length; l++)
		{
			if (areas[l].Right >= matrix.Rows())
			{
				areas[l].Width = matrix.Rows() - areas[l].X;
			}
			if (areas[l].Bottom >= matrix.Columns())
			{
				areas[l].Height = matrix.Columns() - areas[l].Y;
			}
		}
		ScanResult result = FindOutlines(matrix, source);
		BoundsShape[] outlines = result.outlines;
		// Outline groups fill the front of the array, and area groups follow at index
		// outlines.Length + k.
		groups = new SegmentCursor[areas.Length + outlines.Length];
		if (outlines != null)
		{
			for (int m = 0; m < outlines.Length; m++)
			{
				ShapeList2 shapes = new ShapeList2();
				shapes.Add(outlines[m]);
				// FindShapes stores corners left-right swapped, so BottomRight holds the region's
				// bottom-left point. The rectangle's left edge is therefore BottomRight.X, and its
				// width runs inclusively to BottomLeft.X.
				Rectangle rect = new Rectangle(outlines[m].BottomRight.X, outlines[m].TopLeft.Y, outlines[m].BottomLeft.X - outlines[m].BottomRight.X + 1, outlines[m].BottomRight.Y - outlines[m].TopLeft.Y + 1);
				groups[m] = new SegmentCursor(rect, shapes);
			}
		}
		for (int k = 0; k < areas.Length; k++)
		{
			Rectangle area = areas[k];
			ShapeList2 lines = new ShapeList2();
			int left = area.X;
			// Lays vertical lines at x = left+1, left+1+step and so on while the offset is below
			// Width, each spanning Top to Bottom. The next loop lays horizontal lines the same
			// way, so the left and top edges themselves get no line.
			for (int offset = 1; offset < area.Width; offset += step)
			{
				lines.Add(new ShapeElement(left + offset, area.Top, left + offset, area.Bottom, source, new EntryMerger(ObjectTable), this));
			}
			int top = area.Y;
			for (int offset = 1; offset < area.Height; offset += step)
			{
				lines.Add(new ShapeElement(area.Left, top + offset, area.Right, top + offset, source, new EntryMerger(ObjectTable), this));
			}
			groups[outlines.Length + k] = new SegmentCursor(area, lines);
		}
	}

	/// <summary>
	/// Binarizes the whole image and finds shapes on it. It then re-examines each region at up to
	/// three thresholds around that region's local threshold and appends any shapes found there.
	/// The result keeps the first-pass bounds, with the first-pass outlines followed by the extra
	/// ones.
	/// </summary>
	private ScanResult FindOutlines(ByteMatrix matrix, sprᤠ source)
	{
		ByteMatrix binary = ImageBinarizer.Binarize(matrix);
		byte[,] cells = new byte[matrix.Rows(), matrix.Columns()];
		for (int x = 0; x < binary.Rows(); x++)
		{
			for (int y = 0; y < binary.Columns(); y++)
			{
				cells[x, y] = binary.GetCell(x, y);
			}
		}
		Grid grid = new Grid(cells, matrix.Rows(), matrix.Columns());
		ScanResult result = FindShapes(grid, source);
		ArrayList found = new ArrayList();
		for (int i = 0; i < result.bounds.Length; i++)
		{
			Rectangle bound = result.bounds[i];
			// Each region box is widened by a quarter of its size on every side, then clipped to
			// the matrix. Example: X=40 with Width 20 becomes X=35 with Width 30.
			float margin = 0.25f;
			Rectangle area = default(Rectangle);
			area.X = bound.X - (int)(bound.Width * margin);
			if (area.X < 0)
			{
				area.X = 0;
			}
			area.Y = bound.Y - (int)(bound.Height * margin);
			if (area.Y < 0)
			{
				area.Y = 0;
			}
			area.Width = bound.Width + (int)(bound.Width * margin * 2.0);
			if (area.X + area.Width >= matrix.Rows())
			{
				area.Width = matrix.Rows() - area.X;
			}
			area.Height = bound.Height + (int)(bound.Height * margin * 2.0);
			if (area.Y + area.Height >= matrix.Columns())
			{
				area.Height = matrix.Columns() - area.Y;
			}
			ByteMatrix crop = ImageBinarizer.Crop(matrix, area);
			byte threshold = ImageBinarizer.ComputeThreshold(crop);
			ArrayList balances = new ArrayList();
			int levelStep = 50;
			byte[,] levels = new byte[crop.Rows(), crop.Columns()];
			// Tries the local threshold, then that threshold minus 50 and plus 50; levels outside
			// 1..254 are skipped.
			for (int shift = -1; shift <= 1; shift++)
			{
				int level = threshold + levelStep * shift;
				if (level < 1 || level >= 255)
				{
					continue;
				}
				int mismatches = 0;
				int dark = 0;
				int light = 0;
				for (int x = 0; x < crop.Rows(); x++)
				{
					for (int y = 0; y < crop.Columns(); y++)
					{
						if (crop.GetCell(x, y) >= level)
						{
							levels[x, y] = 255;
						}
						else
						{
							levels[x, y] = 0;
						}
						int sourceX = x + area.X;
						int sourceY = y + area.Y;
						// The whole crop, margin included, is thresholded into levels. Only cells
						// inside the original region box are compared with the global binary image
						// and counted as dark or light.
						if (sourceX < bound.X || sourceY < bound.Y || sourceX >= bound.Right || sourceY >= bound.Bottom)
						{
							continue;
						}
						if (cells[sourceX, sourceY] != levels[x, y])
						{
							mismatches++;
						}
						if (crop.GetCell(x, y) >= level)
						{
							light++;
						}
						else
						{
							dark++;
						}
					}
				}
				// A level is kept only when it differs from the global binary image in at least
				// columns/4 cells. For example, with 40 columns, fewer than 10 mismatches skips
				// the level.
				if (mismatches * 4 < crop.Columns())
				{
					continue;
				}
				int[] balance = new int[2];
				balance[0] = dark;
				balance[1] = light;
				bool similar = false;
				// A level counts as a duplicate when its summed dark and light differences from an
				// earlier accepted level are below columns/4.
				for (int j = 0; j < balances.Count; j++)
				{
					int[] previous = (int[])balances[j];
					int distance = Math.Abs(previous[0] - balance[0]);
					distance += Math.Abs(previous[1] - balance[1]);
					if (distance * 4 < crop.Columns())
					{
						similar = true;
						break;
					}
				}
				if (similar)
				{
					continue;
				}
				balances.Add(balance);
				Grid levelGrid = new Grid(levels, crop.Rows(), crop.Columns());
				// The offsets map shapes found in the crop back into full-image coordinates.
				ScanResult nested = FindShapes(levelGrid, source, area.X, area.Y);
				if (nested.outlines == null)
				{
					continue;
				}
				BoundsShape[] nestedOutlines = nested.outlines;
				for (int k = 0; k < nestedOutlines.Length; k++)
				{
					BoundsShape shape = nestedOutlines[k];
					// Tags each nested shape with its first-pass region index plus one, replacing
					// the tag set by FindShapes.
					shape.Scale = i + 1;
					found.Add(shape);
				}
			}
		}
		BoundsShape[] all = new BoundsShape[result.outlines.Length + found.Count];
		for (int r = 0; r < result.outlines.Length; r++)
		{
			all[r] = result.outlines[r];
		}
		for (int s = 0; s < found.Count; s++)
		{
			all[s + result.outlines.Length] = (BoundsShape)found[s];
		}
		result.outlines = all;
		return result;
	}

	private ScanResult FindShapes(Grid grid, sprᤠ source)
	{
		return FindShapes(grid, source, 0, 0);
	}

	/// <summary>
	/// Records each RegionMap region's bounding box. It then turns each LineSolver alternative into
	/// a BoundsShape running between the midpoints of the region's left and right sides, shifted by
	/// offsetX and offsetY.
	/// </summary>
	private ScanResult FindShapes(Grid grid, sprᤠ source, int offsetX, int offsetY)
	{
		RegionMap map = new RegionMap(grid);
		ArrayList shapes = new ArrayList();
		Rectangle[] bounds = new Rectangle[map.ShapeCount];
		for (int i = 0; i < map.ShapeCount; i++)
		{
			LineSolver solver = new LineSolver();
			ArrayList alternatives = solver.CollectAlternatives(map.GetRegion(i));
			IndexRange range = EdgeSolver.Rasterize(map.GetRegion(i), grid);
			int left = Math.Min(map.GetRegion(i).BottomLeft.X, map.GetRegion(i).TopLeft.X);
			int right = Math.Max(map.GetRegion(i).BottomRight.X, map.GetRegion(i).TopRight.X);
			int top = Math.Min(map.GetRegion(i).TopLeft.Y, map.GetRegion(i).TopRight.Y);
			int bottom = Math.Max(map.GetRegion(i).BottomLeft.Y, map.GetRegion(i).BottomRight.Y);
			bounds[i] = new Rectangle(left, top, right - left + 1, bottom - top + 1);
			for (int j = 0; j < alternatives.Count; j++)
			{
				int[] line = (int[])alternatives[j];
				int x1 = (map.GetRegion(i).BottomLeft.X + map.GetRegion(i).TopLeft.X) / 2;
				int y1 = (map.GetRegion(i).BottomLeft.Y + map.GetRegion(i).TopLeft.Y) / 2;
				int x2 = (map.GetRegion(i).BottomRight.X + map.GetRegion(i).TopRight.X) / 2;
				int y2 = (map.GetRegion(i).BottomRight.Y + map.GetRegion(i).TopRight.Y) / 2;
				// The second half of the alternatives runs right to left: with 4 alternatives, j =
				// 2 and 3 get swapped endpoints.
				if (j * 2 >= alternatives.Count)
				{
					int swap = x1;
					x1 = x2;
					x2 = swap;
					swap = y1;
					y1 = y2;
					y2 = swap;
				}
				// The line's samples are padded with 255, using range.Start cells before them and
				// range.End cells after.
				int[] values = new int[line.Length + range.Start + range.End];
				for (int k = 0; k < range.Start; k++)
				{
					values[k] = 255;
				}
				for (int k = 0; k < line.Length; k++)
				{
					values[range.Start + k] = line[k];
				}
				for (int k = 0; k < range.End; k++)
				{
					values[range.Start + line.Length + k] = 255;
				}
				BoundsShape shape = new BoundsShape(x1 + offsetX, y1 + offsetY, x2 + offsetX, y2 + offsetY, source, new EntryMerger(ObjectTable), this, values);
				shape.Scale = i + 1;
				// BottomRight and BottomLeft receive the region's bottom-left and bottom-right
				// points respectively, while the top corners keep their own sides. The
				// constructor's group rectangle depends on this.
				shape.BottomRight = Translate(map.GetRegion(i).BottomLeft, offsetX, offsetY);
				shape.BottomLeft = Translate(map.GetRegion(i).BottomRight, offsetX, offsetY);
				shape.TopLeft = Translate(map.GetRegion(i).TopLeft, offsetX, offsetY);
				shape.TopRight = Translate(map.GetRegion(i).TopRight, offsetX, offsetY);
				shapes.Add(shape);
			}
		}
		BoundsShape[] outlines = new BoundsShape[shapes.Count];
		for (int m = 0; m < shapes.Count; m++)
		{
			outlines[m] = (BoundsShape)shapes[m];
		}
		return new ScanResult
		{
			outlines = outlines,
			bounds = bounds
		};
	}

	private static Point Translate(Point point, int dx, int dy)
	{
		return new Point(point.X + dx, point.Y + dy);
	}

	/// <summary>
	/// Returns sqrt(pixels / 1,500,000) rounded to the nearest integer as a linear shrink factor.
	/// Just above the budget this rounds to 1, so no shrinking happens.
	/// </summary>
	private double ComputeScaleFactor(int rows, int columns)
	{
		int num = rows * columns;
		double num2 = Math.Sqrt(num / 1500000.0);
		return Math.Round(num2);
	}

	/// <summary>
	/// Scales each edge separately and truncates it, so width and height are differences of
	/// truncated edges. Example: Left 3 and Right 10 with factor 2 give X 6 and Width 14.
	/// </summary>
	private Rectangle[] ScaleRectangles(Rectangle[] rectangles, double factor)
	{
		Rectangle[] array = new Rectangle[rectangles.Length];
		for (int i = 0; i < rectangles.Length; i++)
		{
			Rectangle rectangle = rectangles[i];
			Rectangle rectangle2 = new Rectangle((int)((double)rectangle.Left * factor), (int)((double)rectangle.Top * factor), (int)((double)rectangle.Right * factor) - (int)((double)rectangle.Left * factor), (int)((double)rectangle.Bottom * factor) - (int)((double)rectangle.Top * factor));
			array[i] = rectangle2;
		}
		return array;
	}
}
