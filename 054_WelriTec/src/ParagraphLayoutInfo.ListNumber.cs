// Written from its callers: the list-number drawing state of the paragraph layout data (FontResolver.DrawListNumber/.RenderTextRange, twin DocumentPainter.7) and the renderer's paragraph content top (port of FontResolver.18.3 ComputeBorderOffset).
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class ParagraphLayoutInfo
{
	// Script category of the list text (set by the list initializer, ParagraphLayoutInfo.2), which picks its font.
	internal CharacterCategory ListTextDirection { get; set; }

	// The tab stop after the list number (its leader fills the gap to the text).
	internal TabStopLayout.TabStop ListTabStop { get; set; }

	// Left edge of the drawn list number, kept by the renderer.
	internal float NumberX { get; set; }

	// Names the page renderer reads these under (twin DocumentPainter.7: ListWidth, CharacterCategory, NumberX, Tab).
	internal float pce()
	{
		return TabPosition;
	}

	internal CharacterCategory pcq()
	{
		return ListTextDirection;
	}

	internal void pcn(float x)
	{
		NumberX = x;
	}

	internal TabStopLayout.TabStop pcx()
	{
		return ListTabStop;
	}
}

internal partial class FontResolver
{
	// Top of a paragraph's first inline content, where its borders and shading start (FontResolver.LayoutParagraph/.CalculateParagraphBounds/.DrawParagraphBorder): the
	// LayoutNode port of the out FontResolver.18.3 ComputeBorderOffset(LayoutItem) (itg/itk/itl/iue/ite = itw/iua/iub/iuu/itu;
	// the split text piece TextFragment.mku() = TextSegment.Source; the text widget DocumentElement2 = ITextWidget;
	// the layout data's pbc() = ParagraphLayoutInfo.DrawTopBorder, as ParagraphLayoutFormatter and ParagraphLayoutInfo.2 use them).
	private float emg(LayoutBlock item)
	{
		int stringKey = 16;
		float offset = item.Bounds().Top;
		if (!(item.Owner() is Paragraph))
		{
			return offset;
		}
		if (!(item.Owner() as Paragraph).Format.Borders.NoBorder && !(item.Owner().GetLayoutInfo() as ParagraphLayoutInfo).DrawTopBorder)
		{
			return offset;
		}
		LayoutBlock parent = item;
		item = item.Children().ItemAt(0);
		if (item.Label == BookmarkStart.b("", stringKey) && FloatComparer.taldaren((double)item.Bounds().Width, 0d, 0.005) <= 0)
		{
			offset = item.Bounds().Bottom;
			int index = 1;
			int count = parent.Children().Count;
			while (index < count)
			{
				LayoutBlock sibling = parent.Children().ItemAt(index);
				if (sibling.Label != BookmarkStart.b("", stringKey) || FloatComparer.taldaren((double)item.Bounds().Width, 0d, 0.005) > 0)
				{
					item = sibling;
					break;
				}
				offset = sibling.Bounds().Bottom;
				index++;
			}
		}
		if (item.Children().Count > 0 && item.Children().ItemAt(0).Owner() is ITextWidget)
		{
			offset = item.Children().ItemAt(0).Bounds().Y;
		}
		int childCount = item.Children().Count;
		for (int i = 0; i < childCount; i++)
		{
			IHasIdentity element = (IHasIdentity)item.Children().ItemAt(i).Owner();
			if (element is TextRange || element is Symbol || (element is TextSegment && (element as TextSegment).Source is TextRange) || (element is DocPicture && (element as DocPicture).TextWrappingStyle == TextWrappingStyle.Inline))
			{
				offset = System.Math.Min(offset, item.Children().ItemAt(i).Bounds().Top);
			}
			else if (item.Label == BookmarkStart.b("", stringKey) && item.Bounds().Width <= 0f)
			{
				offset = item.Bounds().Bottom;
			}
		}
		return offset;
	}
}
