/*
 * Presents one run of EMF+ text as a one-item layout tree. Each container, style and resource
 * accessor returns this same object, so a single instance answers for the block, its style, its
 * content source and its page resources. Alignment values from the text format map onto horizontal
 * alignment and vertical anchoring, and useDefaultAlignment forces left and top. Measuring goes
 * through a ScaledMeasurer built from the format's scale factor.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class TextElement3 : IContainerInfo, ITextAnchor, ElementCollectionBase, ITextLayout, ILabeledItem, IPageResources
{
	private readonly PsBrush brush;

	private readonly ScaledFont fontMetrics;

	private readonly TextFormat format;

	private readonly bool useDefaultAlignment;

	private readonly string text;

	private readonly ScaledMeasurer measurer;

	public TextElement3(string value, TextFormat textFormat, PsBrush textBrush, ScaledFont metrics, bool defaultAlignment)
	{
		text = value;
		format = textFormat;
		brush = textBrush;
		fontMetrics = metrics;
		useDefaultAlignment = defaultAlignment;
		// The scale factor is read from the format once, here, and stored in the measurer.
		measurer = new ScaledMeasurer(textFormat.GetScaleFactor());
	}

	ElementCollectionBase[] IContainerInfo.Data()
	{
		ElementCollectionBase[] items = new ElementCollectionBase[1];
		items[0] = this;
		return items;
	}

	ITextAnchor IContainerInfo.Anchor()
	{
		return this;
	}

	TextAnchoringType ITextAnchor.AnchoringType()
	{
		return ToAnchoringType(format.GetLineAlignment());
	}

	int ITextAnchor.Index()
	{
		return 1;
	}

	double ITextAnchor.Offset()
	{
		return 0.0;
	}

	private TextAnchoringType ToAnchoringType(EmfPlusStringAlignment alignment)
	{
		// When the default flag is set, the format's line alignment is ignored.
		if (useDefaultAlignment)
		{
			return TextAnchoringType.Top;
		}
		switch (alignment)
		{
		case EmfPlusStringAlignment.Near:
			return TextAnchoringType.Top;
		case EmfPlusStringAlignment.Center:
			return TextAnchoringType.Center;
		case EmfPlusStringAlignment.Far:
			return TextAnchoringType.Bottom;
		// Any value other than Near, Center or Far is anchored at the top.
		default:
			return TextAnchoringType.Top;
		}
	}

	IDataSource[] ElementCollectionBase.ContentBlocks()
	{
		IDataSource[] items = new IDataSource[1];
		items[0] = this;
		return items;
	}

	ITextLayout ElementCollectionBase.Style()
	{
		return this;
	}

	TextAlignment ITextLayout.Alignment()
	{
		return ToTextAlignment(format.GetAlignment());
	}

	double ITextLayout.Width()
	{
		return 0.0;
	}

	/// <summary>
	/// The inset is multiplied by the font size, so an inset of 0.5 with a size of 12 gives 6.
	/// </summary>
	double ITextLayout.Height()
	{
		return format.GetLeftInset() * fontMetrics.Size;
	}

	/// <summary>
	/// Uses the same scaling as Height, but with the right inset.
	/// </summary>
	double ITextLayout.Baseline()
	{
		return format.GetRightInset() * fontMetrics.Size;
	}

	TransformBase2 ITextLayout.Outline()
	{
		return new ScalingTransform(1.0);
	}

	TransformBase2 ITextLayout.Underline()
	{
		return new ScalingTransform(0.0);
	}

	TransformBase2 ITextLayout.Background()
	{
		return new ScalingTransform(0.0);
	}

	private TextAlignment ToTextAlignment(EmfPlusStringAlignment alignment)
	{
		// When the default flag is set, the format's alignment is ignored.
		if (useDefaultAlignment)
		{
			return TextAlignment.Left;
		}
		switch (alignment)
		{
		case EmfPlusStringAlignment.Near:
			return TextAlignment.Left;
		case EmfPlusStringAlignment.Center:
			return TextAlignment.Center;
		case EmfPlusStringAlignment.Far:
			return TextAlignment.Right;
		// Any value other than Near, Center or Far aligns left, like the Top fallback in the
		// anchoring mapping.
		default:
			return TextAlignment.Left;
		}
	}

	IPageResources IDataSource.Data()
	{
		return this;
	}

	string ILabeledItem.Label()
	{
		return text;
	}

	IMeasurable IPageResources.Index()
	{
		return measurer;
	}

	ArgbColor IPageResources.TextColor()
	{
		// Only a solid brush supplies its own color. Any other brush type falls back to a fixed
		// color constant.
		if (!(brush is SolidPaintBrush))
		{
			return ArgbColor.ArgbMinus16777216;
		}
		return ((SolidPaintBrush)brush).Pattern();
	}

	ArgbColor IPageResources.BackgroundColor()
	{
		return ArgbColor.ArgbZero;
	}

	ScaledFont IPageResources.Alignment()
	{
		return fontMetrics;
	}
}
