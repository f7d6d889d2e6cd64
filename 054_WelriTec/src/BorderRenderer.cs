using WelriTec;
using WelriTec.Formatting;

internal class BorderRenderer
{
#if WELRITEC_BORDERRENDERER_WRITEBORDERVALUES_UNUSED // called only by BorderFormat.WriteBorders (under #if, called by nothing built); its writer MarkupWriter2 is constructed only by files not built
	internal void WriteBorderValues(MarkupWriter2 writer, string prefix)
	{
		int @int = 4;
		writer.WriteStringValue(string.Format(BookmarkStart.b("᭨搳䭹剪ⵟ㩚Ᵽ㕾/ᩀ䥂歄椆ੈ䅊", @int), prefix), this.topBorderText);
		writer.WriteStringValue(string.Format(BookmarkStart.b("᭨搳䭹剪ⵟ㩚Ᵽ㕾/ᩀ䥂歄椆ੈ䅊", @int), prefix), this.leftBorderText);
		writer.WriteStringValue(string.Format(BookmarkStart.b("᭨搳䭹剪ⵟ㩚Ᵽ㕾/ᩀ䥂歄椆ੈ䅊", @int), prefix), this.bottomBorderText);
		writer.WriteStringValue(string.Format(BookmarkStart.b("᭨搳䭹剪ⵟ㩚Ᵽ㕾/ᩀ䥂歄椆ੈ䅊", @int), prefix), this.rightBorderText);
	}
#endif

	internal bool NeedsBorderLayout(bool formatOption, bool useBorderSpacing)
	{
		double bottomOffset;
		double topOffset = useBorderSpacing ? 0.0 : double.NaN;
		double space = 0.0;
		if (this.borderFormat != null)
		{
			space = (double)DocumentFormatHelper.ConvertPointsToInches((double)this.borderFormat.Space);
			if (!useBorderSpacing)
			{
				if (!double.IsNaN(this.paragraphPosition))
				{
					if (this.paragraphPosition - space == 0.0)
					{
						topOffset = double.NaN;
					}
					else
					{
						topOffset = this.paragraphPosition - space;
					}
				}
				else if (space == 0.0)
				{
					topOffset = double.NaN;
				}
				else
				{
					topOffset = space;
				}
				bottomOffset = this.paragraphPosition;
			}
			else
			{
				topOffset = space;
				double lineWidth = (double)DocumentFormatHelper.ConvertPointsToInches((double)this.borderFormat.LineWidth);
				if (double.IsNaN(this.paragraphPosition))
				{
					bottomOffset = space - lineWidth;
				}
				else if (!double.IsNaN(this.bottomPosition))
				{
					bottomOffset = this.bottomPosition - space - lineWidth;
				}
				else if (!double.IsNaN(this.topPosition))
				{
					bottomOffset = this.topPosition - space - lineWidth;
				}
				else
				{
					bottomOffset = this.paragraphPosition - space - lineWidth;
				}
				if (this.useCustomSpacing)
				{
					double swap = bottomOffset;
					bottomOffset = topOffset;
					topOffset = swap;
				}
			}
			if (DocEnumConverter.BorderStyleToName(this.borderFormat.BorderType) == BookmarkStart.b("ᨂ搥䭇田ⵉ㩌Ᵹ㕲耾ᩄ䥆歈椊ੌ䅎姐", 10))
			{
				string str = DocumentFormatHelper.FormatPointsAsInches(DocumentFormatHelper.ComputeBorderSpacing(this.borderFormat.BorderType, (int)this.borderFormat.LineWidth) / 3.0);
				this.rightBorderText = string.Format(BookmarkStart.b("ѝ帑晗㙭䵯剱ⵓ㩕ᵻ㕷耹ᨻ䥽歿棁", 10), new object[]
				{
					str,
					str,
					str
				});
			}
			this.leftBorderText = DocumentFormatHelper.FormatBorderStyle(this.borderFormat, formatOption);
		}
		else if (!double.IsNaN(this.bottomPosition))
		{
			bottomOffset = this.bottomPosition;
		}
		else if (!double.IsNaN(this.topPosition))
		{
			bottomOffset = this.topPosition;
		}
		else
		{
			bottomOffset = this.paragraphPosition;
		}
		if (!double.IsNaN(bottomOffset) && bottomOffset >= 0.0)
		{
			this.bottomBorderText = DocumentFormatHelper.FormatFourDecimals(bottomOffset);
		}
		if (!double.IsNaN(topOffset) && topOffset >= 0.0)
		{
			this.topBorderText = DocumentFormatHelper.FormatFourDecimals(topOffset);
		}
		return this.topBorderText != null || this.leftBorderText != null || this.bottomBorderText != null;
	}

	internal string leftBorderText;

	internal string rightBorderText;

	internal string topBorderText;

	internal string bottomBorderText;

	internal double bottomPosition = double.NaN;

	internal double topPosition = double.NaN;

	internal double paragraphPosition = double.NaN;

	internal Border borderFormat;

	internal bool useCustomSpacing;
}
