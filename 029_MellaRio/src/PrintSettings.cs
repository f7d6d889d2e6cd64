/// <summary>
/// Holds a sheet's page-setup values with defaults and copies them onto a PageSetup2 through
/// WriteTo. ComputeOrientation derives Format from Width and Height, passing them swapped when Mode
/// is 0.
/// </summary>
internal class PrintSettings
{
	internal string Caption;

	internal PaperSize3 Format = (PaperSize3)9;

	internal double Width;

	internal double Height;

	internal int Copies;

	internal FlagKind Mode = (FlagKind)1;

	internal double LeftMargin = 0.7874;

	internal double RightMargin = 0.7874;

	internal double TopMargin = 0.7874;

	internal double BottomMargin = 0.7874;

	internal double HeaderMargin = 0.2953;

	internal double FooterMargin = 0.2953;

	internal double GutterMargin = 0.0984;

	internal double GutterOffset = 0.0984;

	internal int PageIndex = -1;

	internal bool Repeating = true;

	internal bool PrintAll = true;

	internal double Percent = 100.0;

	internal double TopOffset;

	internal double LeftOffset;

	internal bool AutoFit;

	internal bool Centered;

	internal PrintOrder Template;

	internal bool PrintInReverse;

	internal bool Collated;

	internal bool Draft;

	internal bool Enabled;

	internal void ComputeOrientation()
	{
		// With Mode 0, Height is passed as the first dimension and Width as the second.
		if (Mode == 0)
		{
			Format = SpreadsheetUtilities.GetPaperSizeFromDimensions(Height, Width);
		}
		else
		{
			Format = SpreadsheetUtilities.GetPaperSizeFromDimensions(Width, Height);
		}
	}

	internal void WriteTo(PageSetup2 A_0)
	{
		// Percent is truncated to an int for the zoom (e.g. 85.9 becomes 85); otherwise LeftOffset
		// and TopOffset give the fit-to-pages counts.
		if (PrintAll)
		{
			A_0.Zoom((int)Percent);
		}
		else
		{
			A_0.FitToPagesWide = (int)LeftOffset;
			A_0.FitToPagesTall = (int)TopOffset;
		}
		A_0.PaperSize(Format);
		A_0.Orientation(Mode);
		A_0.Order = Template;
		A_0.CenterHorizontally(AutoFit);
		A_0.CenterVertically(Centered);
		A_0.LeftMargin(RightMargin);
		A_0.RightMargin(BottomMargin);
		A_0.HeaderMargin(LeftMargin);
		A_0.FooterMargin(TopMargin);
		// Written as the sum of two fields; with the defaults, 0.7874 + 0.2953 gives 1.0827.
		A_0.TopMargin(LeftMargin + HeaderMargin);
		A_0.BottomMargin(TopMargin + FooterMargin);
		A_0.Draft(Draft);
		// A first page number is written only when Repeating is false.
		if (!Repeating)
		{
			A_0.FirstPageNumber(PageIndex);
		}
		// Enabled true maps to value 0 and false to value 1.
		A_0.PrintComments = (Alignment5)(Enabled ? 0 : 1);
		A_0.PrintGridlines = Collated;
		A_0.PrintHeadings = PrintInReverse;
	}
}
