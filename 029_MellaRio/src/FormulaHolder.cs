// The formula tokens that stand for a range with bounds (area, cell and name references): their bounds and the same token over other bounds.
using System.Drawing;
using MellaRio.Core.Parser.Biff_Records.Formula;

internal interface IBoundsProvider
{
	Rectangle GetBounds();
}

internal interface FormulaHolder : IRangeResolver, IBoundsProvider
{
	Ptg CreatePtg(Rectangle bounds);
	Ptg CreatePtg();
}
