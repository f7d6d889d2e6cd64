/*
 * Lays out an image as a label element. When acja() is set and an ImageDataBuffer over hnr()
 * yields bytes, a fresh element built from them by hns does the layout; otherwise base.hnr does.
 */
using System.Drawing;
using LanvoDex.Exporting.XPS;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class FaxFilterImageFactory : ImageElementBase
{
	public FaxFilterImageFactory(ElementContext A_0, ElementOptions A_1)
		: base(A_0, A_1)
	{
	}

	public override LabelElement BuildElement(SizeF A_0, LayoutOptions A_1)
	{
		if (A_1.acja())
		{
			ImageDataBuffer buffer = new ImageDataBuffer(hnr());
			byte[] array = buffer.hnm();
			// A null byte array falls through to the base.hnr call below.
			if (array != null)
			{
				ImageElementBase element = ImageElementBase.hns(array, hnp);
				return element.hnr(A_0, A_1);
			}
		}
		return base.hnr(A_0, A_1);
	}

	protected override LabelElement __n5feceb66ffc86f38d952786c(SizeF A_0, LayoutOptions A_1)
	{
		// The builder gets the size and only the acjb() part of the options.
		ImageLayoutBuilder builder = new ImageLayoutBuilder(hnr(), hnp);
		return builder.hlx(A_0, A_1.acjb());
	}
}
