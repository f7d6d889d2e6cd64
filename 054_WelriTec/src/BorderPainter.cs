/// <summary>
/// Turns a border's measurements into text and writes it out. MeasureBorders fills TopLine,
/// LeftLine, RightLine and BottomLine from Border or, when there is none, from the first of Width,
/// OuterWidth and OuterExtent that is not NaN. WriteBorderLines then passes those four fields to
/// the writer under names built from a side label, so measuring has to come first. The fields keep
/// their values between calls, and a field that is not set in one pass still holds the old text.
/// </summary>
internal class BorderPainter
{
	internal string LeftLine;

	internal string BottomLine;

	internal string TopLine;

	internal string RightLine;

	internal WelriTec.Formatting.Border Border;

	internal bool IsEnabled;

	internal double Width = double.NaN;
	internal double OuterWidth = double.NaN;
	internal double OuterExtent = double.NaN;

	internal void WriteBorderLines(MarkupWriter writer, string side)
	{
		int key = 10;
		// Each name is a decoded format string with side put into its placeholder; a field left
		// null by MeasureBorders is passed as null.
		writer.pvq(string.Format(WelriTec.BookmarkStart.b("水汮株た吸坻嘷嗶嚸坻唺嬼婾听呀婾坂垄奆噈吊壌奊坊嚌唎嗖坊奌", key), side), TopLine);
		writer.pvq(string.Format(WelriTec.BookmarkStart.b("嚸匀噈封唊一嬮丨嘹嗺唐憲唵䍚嶄怠呂䞸唬嬄䞰嬸呂䞸唬嬄䙜嬸呀一嶀嚌嗺嬼嗖廨嘤一嗌嗺", key), side), LeftLine);
		writer.pvq(string.Format(WelriTec.BookmarkStart.b("嚸匀噈封唊一嬮丨嘹嗺唐憲唵䞸噬唢塠呎噠唬", key), side), RightLine);
		writer.pvq(string.Format(WelriTec.BookmarkStart.b("嚸匀噈封唊一嬮丨嘹嗺唐憲唵仚嶄䜨簘唔一嘨䜔一嘨簘唔三嬬䜀䛸唬嬄䞰嬸呂䞸唬嬄", key), side), BottomLine);
	}

	internal bool MeasureBorders(bool lineOption, bool includeSpacing)
	{
		int key = 13;
		double right;
		// NaN marks top as absent, because NaN fails the later top >= 0.0 test and TopLine is then
		// left untouched.
		double top = includeSpacing ? 0.0 : double.NaN;
		if (Border == null)
		{
			if (!double.IsNaN(Width))
			{
				right = Width;
			}
			else if (!double.IsNaN(OuterWidth))
			{
				right = OuterWidth;
			}
			else
			{
				right = OuterExtent;
			}
		}
		else
		{
			double space = DocumentFormatHelper.ConvertPointsToInches((double)Border.Space);
			if (includeSpacing)
			{
				top = space;
				double lineWidth = DocumentFormatHelper.ConvertPointsToInches((double)Border.LineWidth);
				if (double.IsNaN(OuterExtent))
				{
					right = space - lineWidth;
				}
				else if (!double.IsNaN(Width))
				{
					// With Width 1.0, space 0.1 and lineWidth 0.02 this gives 0.88.
					right = Width - space - lineWidth;
				}
				else if (!double.IsNaN(OuterWidth))
				{
					right = OuterWidth - space - lineWidth;
				}
				else
				{
					right = OuterExtent - space - lineWidth;
				}
				if (IsEnabled)
				{
					// IsEnabled swaps the two results, so the spacing goes to RightLine and the
					// remaining width goes to TopLine.
					double swap = right;
					right = top;
					top = swap;
				}
			}
			else
			{
				double remaining = double.IsNaN(OuterExtent) ? space : OuterExtent - space;
				// A remaining value of zero becomes NaN, so TopLine is not written.
				top = (remaining == 0.0) ? double.NaN : remaining;
				right = OuterExtent;
			}
			if (CharacterCodes.BorderStyleToText(Border.BorderType) == WelriTec.BookmarkStart.b("", key))
			{
				// The spacing is divided by three and put into all three placeholders of
				// BottomLine.
				string text = DocumentFormatHelper.FormatPointsAsInches(DocumentFormatHelper.ComputeBorderSpacing(Border.BorderType, (int)Border.LineWidth) / 3.0);
				BottomLine = string.Format(WelriTec.BookmarkStart.b("嚸匀噈暠听布墌墘堰壚屲", key), (object)text, (object)text, (object)text);
			}
			LeftLine = DocumentFormatHelper.FormatBorderStyle(Border, lineOption);
		}
		if (right >= 0.0)
		{
			RightLine = DocumentFormatHelper.FormatFourDecimals(right);
		}
		if (top >= 0.0)
		{
			TopLine = DocumentFormatHelper.FormatFourDecimals(top);
		}
		// The result is true if any of TopLine, LeftLine or RightLine holds text. BottomLine is
		// not checked.
		if (TopLine != null)
		{
			return true;
		}
		if (LeftLine != null)
		{
			return true;
		}
		return RightLine != null;
	}
}
