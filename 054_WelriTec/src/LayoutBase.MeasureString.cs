// Written from its callers: the renderer a layouter measures with and places floating items through (the FontResolver the section layouter holds), one accessor for the names the layouter pieces read it by.
internal abstract partial class LayoutBase
{
	/// <summary>
	/// The renderer of the layout pass: SectionLayouter.LayoutContent hands it to the section layouter (Painter), which
	/// is the context every layouter of the pass is made with. ColumnBalancer and PictureLayouter read it as eje(),
	/// DocumentLayoutHelper and TableLayoutEngine as eiq().
	/// </summary>
	internal FontResolver eje()
	{
		SectionLayouter section = m_context as SectionLayouter;
		return section == null ? null : section.Painter;
	}

	internal FontResolver eiq()
	{
		return eje();
	}
}

internal partial class FontResolver
{
	/// <summary>
	/// Text measurement under the name the layouters call it by (BodyLayouter.8, ColumnBalancer.ComputeWrappedRectangle/.ArrangeFrame): the numbered
	/// MeasureString overloads of FontResolver.MeasureString.
	/// </summary>
	internal System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, System.Drawing.StringFormat format)
	{
		return MeasureString7(text, font, format);
	}

	internal System.Drawing.SizeF MeasureString(string text, System.Drawing.Font font, System.Drawing.StringFormat format, bool smallCaps)
	{
		return MeasureString6(text, font, format, smallCaps);
	}
}
