/*
 * Keeps an optional parent and a sink for subclasses; CanRender defers up the parent chain, and
 * static helpers either pass a sink the Y that element.ᜧ().ᜂ gives for the bottom-right of ᜇ(), or
 * build a collection of one empty font-size-1 text run.
 */
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal abstract class sprᴍ
{
	protected readonly sprᴍ parent;

	protected readonly sprᾰ sink;

	internal sprᴍ(sprᴍ parent, sprᾰ sink)
	{
		this.parent = parent;
		this.sink = sink;
	}

	internal static void SetBottomEdge(spr⃖ element, sprᾰ target)
	{
		PointF pointF = element.ᜧ().ᜂ(new PointF(element.ᜇ().Right, element.ᜇ().Bottom));
		target.ᜀ(pointF.Y);
	}

	internal virtual bool CanRender(spr⃖ element)
	{
		bool result = false;
		// At the root of the chain the answer is false unless a subclass overrides this.
		if (parent != null)
		{
			result = parent.CanRender(element);
		}
		return result;
	}

	internal static PageElement2 CreateDefaultElement()
	{
		ElementCollection collection = new ElementCollection(new FormatAttributes());
		FormatAttributes attributes = new FormatAttributes();
		attributes.ᜀ(FormatAttributeEnum.FontSize, 1f);
		collection.ᜀ(new TextRun("", PageElement.SuperscriptStateEnum.Regular, attributes, 0));
		return collection;
	}
}
