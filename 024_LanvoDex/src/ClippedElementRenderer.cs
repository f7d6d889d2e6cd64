/*
 * Renders an element with an optional clip. The renderer's geometry is pushed on the context's
 * state stack, an element is created through the transform, then clipped, given effects and built
 * onto the target. The stack is popped in finally, even if a step throws.
 */
using System.Drawing;

internal class ClippedElementRenderer : ElementRenderer
{
	private ClipSource clip;

	public ClipSource Clip
	{
		get
		{
			return this.clip;
		}
		set
		{
			this.clip = value;
		}
	}

	public ClippedElementRenderer()
	{
	}

	public override RenderResult Render(RenderContext context)
	{
		RenderResult result;
		context.GetStateStack().Push(this.GetGeometry());
		try
		{
			Transform transform = this.CreateTransform(context);
			VisualElement element = this.GetSource().CreateElement(transform);
			if (this.Clip != null)
			{
				RectangleF rectangleF = this.GetGeometry().GetBounds();
				RectangleF rectangleF2 = new RectangleF(0f, 0f, rectangleF.Width, rectangleF.Height);
				RectangleF rectangleF3 = this.Clip.GetGeometry().GetBounds();
				if (!rectangleF3.IsEmpty)
				{
					// The clip rectangle is made relative to the element's origin. A clip at
					// (50,30) over an element at (40,10) becomes (10,20), keeping the clip's size.
					// An empty clip keeps the full element size at 0,0.
					rectangleF2 = new RectangleF(rectangleF3.X - rectangleF.X, rectangleF3.Y - rectangleF.Y, rectangleF3.Width, rectangleF3.Height);
				}
				element.SetClip(this.Clip.CreateClip(context, rectangleF2, transform, true));
			}
			this.ApplyEffects(context.GetStateStack(), element);
			result = this.GetBuilder().Build(element, context.GetTarget());
		}
		finally
		{
			context.GetStateStack().Pop();
		}
		return result;
	}

	protected override bool IsDefaultName()
	{
		int num = 17;
		return this.GetSource().GetName() == LanvoDex.Actions.PdfNamedAction.DecodeString("", num);
	}
}
