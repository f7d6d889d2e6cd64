// The formula tokens that stand for a range (area, 3-D, name and error references): the range a token refers to.
using MellaRio.Core;

internal interface IRangeResolver
{
	IXLSRange GetRange(IWorkbook book, IWorksheet sheet);
}
