// Written from its callers: members of PictureLayouter that only its out constructor piece
// PictureLayouter.cs declares (the built constructor stands in LayoutBase.LayouterFactory.cs, beside the layouter factory LayoutBase.ejl).
// MarkerPattern: the pattern PictureLayouter.CanFitTextRange (CanFitTextRange) tests trimmed text against before taking the paragraph's
// right padding off its width (PictureLayouter.cs splitPattern; twin DocumentLayoutHelper udd).
// Target: the column balancer that runs this layouter (ColumnBalancer.LayoutFrameElements ProcessLayouter hands itself over; PictureLayouter.FitTextToLine
// reads its block and item index, .10 its relayout flag); PictureLayouter.cs keeps it as the Target property over columnBalancer.
using System.Text.RegularExpressions;
using Spire.CompoundFile.Doc;

internal partial class PictureLayouter
{
	private readonly Regex MarkerPattern = new Regex(ClipboardData.b("", 15));

	private ColumnBalancer columnBalancer;

	internal ColumnBalancer Target()
	{
		return columnBalancer;
	}

	internal void Target(ColumnBalancer value)
	{
		columnBalancer = value;
	}
}
