// Written from its callers (PageImageExporter.ApplyLabelTexts, the link areas ImageRenderer puts on a page): the
// internal links of the workbook-to-PDF canvas. Each link area drawn on a page becomes a named run; once every page is
// drawn the exporter names where each run leads (Anchors: page index and point, PDF space from the page bottom) and the
// canvas writes the runs as link annotations through LanvoDex's public API (PdfActionAnnotation running a PdfGoToAction).
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class PdfDocument
{
	private readonly LinkCatalog catalog = new LinkCatalog();

	// The link runs and their targets of this document.
	public LinkCatalog GetCatalog()
	{
		return catalog;
	}

	// A link area on the page being drawn: its bounds in page coordinates (under its groups' transform).
	private void AddLinkRun(ChartLayoutItem link)
	{
		RectangleF bounds = link.GetBounds();
		PointF[] corners = new PointF[]
		{
			new PointF(bounds.Left, bounds.Top), new PointF(bounds.Right, bounds.Top),
			new PointF(bounds.Right, bounds.Bottom), new PointF(bounds.Left, bounds.Bottom)
		};
		transform.TransformPoints(corners);
		float left = corners[0].X, top = corners[0].Y, right = corners[0].X, bottom = corners[0].Y;
		foreach (PointF corner in corners)
		{
			left = System.Math.Min(left, corner.X);
			top = System.Math.Min(top, corner.Y);
			right = System.Math.Max(right, corner.X);
			bottom = System.Math.Max(bottom, corner.Y);
		}
		catalog.TextRuns.Add(new LinkRun(link.GetName(), document.Pages.Count - 1, RectangleF.FromLTRB(left, top, right, bottom)));
	}

	// Every run whose target was named becomes a go-to link on its page.
	private void AddLinkAnnotations()
	{
		foreach (LinkRun run in catalog.TextRuns)
		{
			ImageAnchor anchor = catalog.Anchors[run.GetName()] as ImageAnchor;
			if (anchor == null || run.GetPageIndex() < 0 || run.GetPageIndex() >= document.Pages.Count
				|| anchor.GetPageIndex() < 0 || anchor.GetPageIndex() >= document.Pages.Count)
			{
				continue;
			}
			LanvoDex.PdfPageBase target = document.Pages[anchor.GetPageIndex()];
			// the anchor's y counts from the page bottom; the destination takes it from the top
			PointF location = new PointF(anchor.GetLocation().X, target.Size.Height - anchor.GetLocation().Y);
			LanvoDex.Actions.PdfGoToAction action = new LanvoDex.Actions.PdfGoToAction(new LanvoDex.General.PdfDestination(target, location));
			document.Pages[run.GetPageIndex()].Annotations.Add(new LanvoDex.Annotations.PdfActionAnnotation(run.GetBounds(), action));
		}
	}
}

// The link runs drawn on the pages (TextRuns, in drawing order; LinkRun, not TextRun: CellTextLayout2 names a text run so) and the targets named for them (Anchors, by run name).
internal class LinkCatalog
{
	public readonly ArrayList TextRuns = new ArrayList();
	public readonly Hashtable Anchors = new Hashtable();
}

// A named link area of a page and the text naming its target.
internal class LinkRun
{
	private readonly string name;
	private readonly int pageIndex;
	private readonly RectangleF bounds;
	private string text;

	public LinkRun(string name, int pageIndex, RectangleF bounds)
	{
		this.name = name;
		this.pageIndex = pageIndex;
		this.bounds = bounds;
	}

	public string GetName()
	{
		return name;
	}

	public int GetPageIndex()
	{
		return pageIndex;
	}

	public RectangleF GetBounds()
	{
		return bounds;
	}

	public string GetText()
	{
		return text;
	}

	public void SetText(string value)
	{
		text = value;
	}
}

// Where a link leads: a page index of the document and a point on it (PDF space, y from the page bottom).
internal class ImageAnchor
{
	private readonly int pageIndex;
	private readonly PointF location;

	public ImageAnchor(int pageIndex, PointF location)
	{
		this.pageIndex = pageIndex;
		this.location = location;
	}

	public int GetPageIndex()
	{
		return pageIndex;
	}

	public PointF GetLocation()
	{
		return location;
	}
}

// The link area's target text (the exporter sets it with the run's).
internal partial class ChartLayoutItem
{
	private string text;

	public string GetText()
	{
		return text;
	}

	public void SetText(string value)
	{
		text = value;
	}
}
