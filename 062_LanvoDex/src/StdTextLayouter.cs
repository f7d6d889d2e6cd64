/*
 * Lays out a paragraph's text in two stages. Fit measures the runs with a layout visitor and
 * breaks them into lines no wider than the given width. Render then places those lines on a target
 * between space-before and space-after values, applying the left and first-line indents. Fit must
 * run first, because Render, EnumerateRuns and ApplyAlignment2 read the line list it fills; before
 * Fit, FittedRuns is null and the line list is empty.
 */
using System.Collections;

using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal class StdTextLayouter : ILayouter
{
	#region Fields
	readonly ColorSource layoutInfo;
	readonly IListProvider lineBreakerProvider;
	ArrayList formattedRuns = null;
	ArrayList positionedLines = new ArrayList();
	#endregion

	#region Construction
	public StdTextLayouter(ColorSource layoutInfo, IListProvider lineBreakerProvider)
	{
		this.layoutInfo = layoutInfo;
		this.lineBreakerProvider = lineBreakerProvider;
	}
	#endregion

	#region Properties
	public ArrayList FittedRuns
	{
		get
		{
			return this.formattedRuns;
		}
	}

	public ArrayList PositionedLines
	{
		get
		{
			return this.positionedLines;
		}
	}

	public ColorSource Settings
	{
		get
		{
			return this.layoutInfo;
		}
	}
	#endregion

	#region ILayouter Realization
	/// <summary>
	/// Each call replaces both the measured runs and the line list, so repeating Fit with a new
	/// width discards the earlier layout.
	/// </summary>
	public void Fit(double maxLineWidth)
	{
		PdfLayoutVisitor visitor = new PdfLayoutVisitor();
		this.formattedRuns = visitor.Layout(this.Settings);

		IListTransform lineBreaker = this.lineBreakerProvider.List();
		ILinePlacement placement = new LabelPlacement(this.Settings.GetOwner(), maxLineWidth);
		this.positionedLines = lineBreaker.Transform(this.formattedRuns, placement);
	}

	public void Render(ILayoutItem target)
	{
		double spaceBefore = this.Settings.GetOwner().SpaceBefore().Measure(this.Settings);
		target.SetCurrentScaleX(spaceBefore);

		for (int i = 0; i < this.positionedLines.Count; i++)
		{
			ITextLayout line = (ITextLayout)this.positionedLines[i];
			target.VisitNodes(line, this.Settings.GetOwner().LineSpacing());
			// Every line, the first included, gets LeftIndent added to its Top; the first-line
			// rule is applied once after the loop.
			line.Indent(line.Top() + this.Settings.GetOwner().LeftIndent());
		}

		this.ApplyFirstLineIndent();

		double spaceAfter = this.Settings.GetOwner().SpaceAfter().Measure(this.Settings);
		target.SetCurrentScaleY(spaceAfter);
	}

	/// <summary>
	/// Gathers the metrics of each line that does not report Wrapped into a new node, in line
	/// order.
	/// </summary>
	public ContentNode EnumerateRuns()
	{
		DocumentNode succ = new DocumentNode();
		foreach (ITextLayout line in this.positionedLines)
		{
			if (!line.Wrapped())
				succ.Add3(line.Metrics());
		}
		return succ;
	}

	void ILayouter.ApplyAlignment()
	{
		this.ApplyAlignment2();
	}

	ColorSource ILayouter.GetSettings()
	{
		return this.Settings;
	}
	#endregion

	#region Line position/alignment
	public void ApplyAlignment2()
	{
		foreach (ITextLayout line in this.positionedLines)
			line.Alignment(this.Settings.GetOwner().Alignment());

		// For justified text the last line is reset to left, e.g. three justified lines leave the
		// first two justified and the third left-aligned.
		if (this.positionedLines.Count > 0 && this.Settings.GetOwner().Alignment() == TextAlignment.Justified)
			((ITextLayout)this.positionedLines[this.positionedLines.Count - 1]).Alignment(TextAlignment.Left);
	}

	void ApplyFirstLineIndent()
	{
		if (this.positionedLines.Count == 0)
			return;

		ITextLayout firstLine = (ITextLayout)this.positionedLines[0];
		// A negative FirstLineIndent subtracts LeftIndent instead of applying its own value;
		// otherwise the indent is added, e.g. Top 10 with FirstLineIndent 5 calls Indent(15).
		if (this.Settings.GetOwner().FirstLineIndent() < 0d)
		{
			firstLine.Indent(firstLine.Top() - this.Settings.GetOwner().LeftIndent());
			return;
		}
		firstLine.Indent(firstLine.Top() + this.Settings.GetOwner().FirstLineIndent());
	}
	#endregion
}
