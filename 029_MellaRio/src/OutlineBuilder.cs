/*
 * Builds the list of filled regions and strokes used to paint a rectangle with a two-colour
 * gradient, and holds the flags and tables of a property container. BuildOutline picks a layout
 * from the orientation and variant. It splits the bounds into one rectangle, two halves, two
 * triangles or four triangles. Each piece is a ClipPath that gets its own brush: a ColoredSegment
 * gradient, or a DashedPen for the diagonal split line. PropertyBag's constructors decide whether
 * LocalTable exists, based on the detached flag.
 */
using System;
using System.Collections;
using System.Drawing;
internal class OutlineBuilder
{
	/// <summary>
	/// Returns the pieces in the order they were added, so later entries come after earlier ones in
	/// the list. For diagonal and linear orientations, variants 1 and 2 fill the whole bounds and
	/// differ only in which end of the gradient gets startColor. A variant other than 1, 2 or 3, or
	/// an unmatched orientation, yields an empty list.
	/// </summary>
	internal static ArrayList BuildOutline(Color startColor, Color endColor, RectangleF bounds, Orientation3 orientation, int variant)
	{
		ArrayList arrayList = new ArrayList();
		ColoredSegment segment = null;
		ClipPath path = null;
		switch (orientation)
		{
		case Orientation3.DiagonalUp:
			switch (variant)
			{
			case 1:
				segment = new ColoredSegment(new PointF(bounds.Right, bounds.Top), new PointF(bounds.Left, bounds.Bottom), startColor, endColor, 1f);
				path = ClipPath.CreateRectangle(bounds);
				path.SetBrush(segment);
				arrayList.Add(path);
				break;
			case 2:
				segment = new ColoredSegment(new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Top), startColor, endColor, 1f);
				path = ClipPath.CreateRectangle(bounds);
				path.SetBrush(segment);
				arrayList.Add(path);
				break;
			case 3:
			{
				// The offsets place the gradient's end point at the foot of the perpendicular from
				// the top-right corner onto the bottom-right-to-top-left diagonal, so the colour
				// reaches endColor exactly on the split line. For example, with bounds (0,0,4,3):
				// angle=atan(0.75), sin²=0.36, offsetX=1.44, offsetY=1.08. The end point is then
				// (2.56,1.92), which lies on the diagonal, and (-1.44,1.92)·(4,3)=0 confirms the
				// gradient is perpendicular to it.
				double angle = Math.Atan2(bounds.Height, bounds.Width);
				float offsetX = (float)((double)bounds.Width * Math.Sin(angle) * Math.Sin(angle));
				float offsetY = (float)((double)offsetX * Math.Tan(angle));
				segment = new ColoredSegment(new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right - offsetX, bounds.Bottom - offsetY), startColor, endColor, 1f);
				path = ClipPath.CreatePolygon(bounds.Location, new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right, bounds.Bottom));
				path.SetBrush(segment);
				arrayList.Add(path);
				// A dashed endColor stroke is drawn along the shared diagonal, between the two
				// triangle fills in list order.
				path = ClipPath.CreateLine(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Left, bounds.Top));
				path.SetBrush(new DashedPen(endColor));
				arrayList.Add(path);
				// Mirror of the first triangle: (Left+offsetX, Top+offsetY) is the foot of the
				// perpendicular from the bottom-left corner. With the 4×3 example that point is
				// (1.44,1.08).
				segment = new ColoredSegment(new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Left + offsetX, bounds.Top + offsetY), startColor, endColor, 1f);
				path = ClipPath.CreatePolygon(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Left, bounds.Bottom), bounds.Location);
				path.SetBrush(segment);
				arrayList.Add(path);
				break;
			}
			}
			break;
		case Orientation3.DiagonalDown:
			switch (variant)
			{
			case 1:
				segment = new ColoredSegment(bounds.Location, new PointF(bounds.Right, bounds.Bottom), startColor, endColor, 1f);
				path = ClipPath.CreateRectangle(bounds);
				path.SetBrush(segment);
				arrayList.Add(path);
				break;
			case 2:
				segment = new ColoredSegment(new PointF(bounds.Right, bounds.Bottom), bounds.Location, startColor, endColor, 1f);
				path = ClipPath.CreateRectangle(bounds);
				path.SetBrush(segment);
				arrayList.Add(path);
				break;
			case 3:
			{
				// Same offsets as the DiagonalUp case, measured against the
				// bottom-left-to-top-right diagonal. For bounds (0,0,4,3) the first end point is
				// (1.44,1.92), and (1.44,1.92)·(4,-3)=0.
				double angle = Math.Atan2(bounds.Height, bounds.Width);
				float offsetX = (float)((double)bounds.Width * Math.Sin(angle) * Math.Sin(angle));
				float offsetY = (float)((double)offsetX * Math.Tan(angle));
				segment = new ColoredSegment(bounds.Location, new PointF(bounds.Left + offsetX, bounds.Bottom - offsetY), startColor, endColor, 1f);
				path = ClipPath.CreatePolygon(bounds.Location, new PointF(bounds.Right, bounds.Top), new PointF(bounds.Left, bounds.Bottom));
				path.SetBrush(segment);
				arrayList.Add(path);
				path = ClipPath.CreateLine(new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Right, bounds.Top));
				path.SetBrush(new DashedPen(endColor));
				arrayList.Add(path);
				segment = new ColoredSegment(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Right - offsetX, bounds.Top + offsetY), startColor, endColor, 1f);
				path = ClipPath.CreatePolygon(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Right, bounds.Top), new PointF(bounds.Left, bounds.Bottom));
				path.SetBrush(segment);
				arrayList.Add(path);
				break;
			}
			}
			break;
		// Ignores variant. Four triangles meet at the centre, and each gradient runs from its
		// outer edge toward the centre with the colours swapped: endColor at the edge, startColor
		// at the centre.
		case Orientation3.FromCenter:
		{
			PointF center = new PointF((bounds.Left + bounds.Right) / 2f, (bounds.Top + bounds.Bottom) / 2f);
			PointF topLeft = new PointF(bounds.Left, bounds.Top);
			PointF topRight = new PointF(bounds.Right, bounds.Top);
			PointF bottomRight = new PointF(bounds.Right, bounds.Bottom);
			PointF bottomLeft = new PointF(bounds.Left, bounds.Bottom);
			// The left triangle shades horizontally from the left edge to center.X. The top
			// triangle that follows shades vertically to center.Y.
			segment = new ColoredSegment(new PointF(bounds.Left, bounds.Top), new PointF(center.X, bounds.Top), endColor, startColor, 1f);
			path = ClipPath.CreatePolygon(topLeft, center, bottomLeft);
			path.SetBrush(segment);
			arrayList.Add(path);
			segment = new ColoredSegment(new PointF(bounds.Left, bounds.Top), new PointF(bounds.Left, center.Y), endColor, startColor, 1f);
			path = ClipPath.CreatePolygon(topLeft, center, topRight);
			path.SetBrush(segment);
			arrayList.Add(path);
			segment = new ColoredSegment(new PointF(bounds.Right, bounds.Top), new PointF(center.X, bounds.Top), endColor, startColor, 1f);
			path = ClipPath.CreatePolygon(topRight, center, bottomRight);
			path.SetBrush(segment);
			arrayList.Add(path);
			segment = new ColoredSegment(new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Right, center.Y), endColor, startColor, 1f);
			path = ClipPath.CreatePolygon(bottomRight, center, bottomLeft);
			path.SetBrush(segment);
			arrayList.Add(path);
			break;
		}
		case Orientation3.Horizontal:
			switch (variant)
			{
			case 1:
				// The gradient runs from the top edge down to the bottom edge at the same X, so
				// colour changes only with Y.
				segment = new ColoredSegment(bounds.Location, new PointF(bounds.Left, bounds.Bottom), startColor, endColor, 1f);
				path = ClipPath.CreateRectangle(bounds);
				path.SetBrush(segment);
				arrayList.Add(path);
				break;
			case 2:
				segment = new ColoredSegment(new PointF(bounds.Left, bounds.Bottom), bounds.Location, startColor, endColor, 1f);
				path = ClipPath.CreateRectangle(bounds);
				path.SetBrush(segment);
				arrayList.Add(path);
				break;
			// Two stacked halves, each shading from its outer edge (top or bottom) to the
			// horizontal midline. The result is startColor at both edges and endColor in the
			// middle.
			case 3:
				segment = new ColoredSegment(bounds.Location, new PointF(bounds.Left, bounds.Top + bounds.Height / 2f), startColor, endColor, 1f);
				path = ClipPath.CreateRectangle(new RectangleF(bounds.Location, new SizeF(bounds.Width, bounds.Height / 2f)));
				path.SetBrush(segment);
				arrayList.Add(path);
				segment = new ColoredSegment(new PointF(bounds.Left, bounds.Bottom), new PointF(bounds.Left, bounds.Top + bounds.Height / 2f), startColor, endColor, 1f);
				path = ClipPath.CreateRectangle(new RectangleF(bounds.Left, bounds.Top + bounds.Height / 2f, bounds.Width, bounds.Height / 2f));
				path.SetBrush(segment);
				arrayList.Add(path);
				break;
			}
			break;
		case Orientation3.Vertical:
			switch (variant)
			{
			case 1:
				// The gradient runs from the left edge to the right edge at the same Y, so colour
				// changes only with X.
				segment = new ColoredSegment(bounds.Location, new PointF(bounds.Right, bounds.Top), startColor, endColor, 1f);
				path = ClipPath.CreateRectangle(bounds);
				path.SetBrush(segment);
				arrayList.Add(path);
				break;
			case 2:
				segment = new ColoredSegment(new PointF(bounds.Right, bounds.Top), bounds.Location, startColor, endColor, 1f);
				path = ClipPath.CreateRectangle(bounds);
				path.SetBrush(segment);
				arrayList.Add(path);
				break;
			case 3:
				// Two side-by-side halves, each shading from its outer edge to the vertical
				// midline, where both reach endColor.
				segment = new ColoredSegment(bounds.Location, new PointF(bounds.Right - bounds.Width / 2f, bounds.Top), startColor, endColor, 1f);
				path = ClipPath.CreateRectangle(new RectangleF(bounds.Left, bounds.Top, bounds.Width / 2f, bounds.Height));
				path.SetBrush(segment);
				arrayList.Add(path);
				segment = new ColoredSegment(new PointF(bounds.Right, bounds.Top), new PointF(bounds.Right - bounds.Width / 2f, bounds.Top), startColor, endColor, 1f);
				path = ClipPath.CreateRectangle(new RectangleF(bounds.Left + bounds.Width / 2f, bounds.Top, bounds.Width / 2f, bounds.Height));
				path.SetBrush(segment);
				arrayList.Add(path);
				break;
			}
			break;
		}
		return arrayList;
	}
}
internal partial class PropertyBag
{
	/// <summary>
	/// When true, the constructors skip creating LocalTable, so it stays null.
	/// </summary>
	internal bool IsDetached;

	internal Hashtable LocalTable;

	internal CopyFlag DefaultTarget;

	/// <summary>
	/// The constructors here leave Registry, Bindings, Observers, Lookup and Cache null. Callers
	/// must assign them before use.
	/// </summary>
	internal Hashtable Registry;

	internal bool IsLocked;

	private bool isVisible;

	internal Hashtable Bindings;

	internal Hashtable Observers;

	private bool isEnabled;

	internal Hashtable Lookup;

	internal Hashtable Cache;

	private bool isReadOnly;

	/// <summary>
	/// The only flag that starts true; isVisible, isEnabled and isReadOnly start false.
	/// </summary>
	private bool isActive = true;

	public bool GetIsEnabled()
	{
		return isEnabled;
	}

	public void SetIsEnabled(bool value)
	{
		isEnabled = value;
	}

	public bool GetIsVisible()
	{
		return isVisible;
	}

	public void SetIsVisible(bool value)
	{
		isVisible = value;
	}

	public bool GetIsReadOnly()
	{
		return isReadOnly;
	}

	public void SetIsReadOnly(bool value)
	{
		isReadOnly = value;
	}

	internal bool GetIsActive()
	{
		return isActive;
	}

	internal void SetIsActive(bool value)
	{
		isActive = value;
	}

	/// <summary>
	/// Produces the same state as PropertyBag(false).
	/// </summary>
	public PropertyBag()
	{
		IsDetached = false;
		LocalTable = new Hashtable();
		DefaultTarget = CopyFlag.None;
	}

	/// <summary>
	/// Both branches set DefaultTarget to CopyFlag.None; only the non-detached branch creates
	/// LocalTable.
	/// </summary>
	internal PropertyBag(bool detached)
	{
		IsDetached = detached;
		if (!detached)
		{
			LocalTable = new Hashtable();
			DefaultTarget = CopyFlag.None;
		}
		else
		{
			DefaultTarget = CopyFlag.None;
		}
	}

	/// <summary>
	/// Unlike the other constructors, the caller chooses DefaultTarget here. LocalTable is still
	/// created only when not detached.
	/// </summary>
	internal PropertyBag(bool detached, CopyFlag defaultTarget)
	{
		IsDetached = detached;
		DefaultTarget = defaultTarget;
		if (!detached)
		{
			LocalTable = new Hashtable();
		}
	}
}
