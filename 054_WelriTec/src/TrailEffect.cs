/*
 * Builds a new ContainerBlock from a visited one by walking it as a ShapeVisitor. EnterNode
 * creates the result root, EnterPass starts a fresh trailGroup, and RenderPass adds a start or end
 * pass to the root depending on the flag VisitNode stored. Path points and sampled curve points
 * become vertices at depth minus motion.ᜃ() in the last SpriteGroup of trailGroup, and ExtendTrail
 * duplicates that group with a depth offset and adds one two-vertex segment per vertex.
 */
using System;
using System.Drawing;

internal partial class TrailEffect : ShapeVisitor
{
	internal TrailEffect(RenderContext context)
	{
		// Each pass made by AddPass gets this same smoother.
		this.smoother = new PatternSpec(FilterDefaults.ᜋ, 0.15f);
		this.motion = new MotionSource(context);
	}

	internal ContainerBlock VisitNode(ContainerBlock node, bool leading)
	{
		// Must be set before traversal, because RenderPass reads it to choose between the end pass
		// and the start pass.
		this.isLeading = leading;
		((IPathElement)node).ᜀ((ShapeVisitor)this);
		return this.rootNode;
	}

	public override void EnterNode(ContainerBlock node)
	{
		this.rootNode = new ContainerBlock();
		base.EnterNode(node);
	}

	public override void EnterPass(IRenderPass pass)
	{
		this.trailGroup = new GroupNode();
		base.EnterPass(pass);
	}

	public override void RenderPass(IRenderPass pass)
	{
		this.PushTransform();
		if (this.isLeading)
		{
			((spr᫈)this.rootNode).ᜁ((IPathElement)this.CreateEndPass());
		}
		else
		{
			((spr᫈)this.rootNode).ᜁ((IPathElement)this.CreateStartPass());
		}
		base.RenderPass(pass);
	}

	private void PushTransform()
	{
		Transform transform = new Transform();
		// The first and third calls use minus and then plus motion.ᜄ(), so the middle call acts
		// about that point.
		transform.ᜀ(-this.motion.ᜄ().X, -this.motion.ᜄ().Y, 0f);
		transform.ᜀ(this.motion.ᜇ(), this.motion.ᜅ());
		transform.ᜀ(this.motion.ᜄ().X, this.motion.ᜄ().Y, 0f);
		((IChildList)this.trailGroup).ᜀ(transform);
	}

	public override void ExitPass(IEffectVisitor visitor)
	{
		((IChildList)this.trailGroup).ᜀ((spr᷿)new SpriteGroup());
		base.ExitPass(visitor);
	}

	public override void ExtendTrail(IEffectVisitor visitor)
	{
		SpriteGroup last = (SpriteGroup)(object)((IChildList)this.trailGroup).ᜀ(((IChildList)this.trailGroup).ᜀ() - 1);
		SpriteGroup copy = (SpriteGroup)(object)((spr᷿)last).ᜂ();
		Transform offset = new Transform();
		// The copy is shifted by ᜃ() plus ᜈ() in the third component.
		offset.ᜀ(0f, 0f, this.motion.ᜃ() + this.motion.ᜈ());
		((IChildList)copy).ᜀ(offset);
		((IChildList)this.trailGroup).ᜀ((spr᷿)copy);
		for (int i = 0; i < ((IChildList)last).ᜀ(); i++)
		{
			SpriteGroup segment = new SpriteGroup();
			Vertex start = (Vertex)(object)((IChildList)last).ᜀ(i).ᜂ();
			Vertex end = (Vertex)(object)((spr᷿)start).ᜂ();
			end.ᜂ(this.motion.ᜈ());
			((IChildList)segment).ᜀ((spr᷿)start);
			((IChildList)segment).ᜀ((spr᷿)end);
			((IChildList)this.trailGroup).ᜀ((spr᷿)segment);
		}
		base.ExtendTrail(visitor);
	}

	public override void AddPathPoints(ILineSet lines)
	{
		for (int i = 0; i < lines.ᜀ().Count; i++)
		{
			PointF point = (PointF)lines.ᜀ()[i];
			// Same depth as the curve samples in RenderCurve, so all of a group's points share one
			// layer.
			Vertex vertex = new Vertex(point.X, point.Y, -this.motion.ᜃ());
			((IChildList)(SpriteGroup)(object)((IChildList)this.trailGroup).ᜀ(((IChildList)this.trailGroup).ᜀ() - 1)).ᜀ((spr᷿)vertex);
		}
		base.AddPathPoints(lines);
	}

	public override void RenderCurve(sprỠ curve)
	{
		// The step shrinks as the value grows. For 30: (30-5)/10 truncates to 2, so the step is
		// 0.25/3, about 0.083, and the count is 12; values under 15 give a step of 0.25.
		float step = 0.25f / ((int)((PathMath.ᜀ(curve.ᜀ()) - 5d) / 10d) + 1);
		if (step < 0.05f)
		{
			step = 0.05f;
		}
		// Starting at 0.25 guarantees the point at t=0 is emitted.
		float sinceLast = 0.25f;
		int count = (int)Math.Round(1f / step);
		for (int n = 0; n <= count; n++)
		{
			// Uses exactly 1 on the last sample, so rounding in n*step cannot miss the curve's
			// end.
			float t = n == count ? 1f : n * step;
			double bend = PathMath.ᜁ(curve.ᜀ(), t);
			sinceLast += step;
			// Emits a point where bend exceeds 0.005, after 0.25 of t without one, or at the end.
			if (bend > 0.005 || sinceLast >= 0.25f || t == 1f)
			{
				PointF point = PathMath.ᜀ(curve.ᜀ(), t);
				Vertex vertex = new Vertex(point.X, point.Y, -this.motion.ᜃ());
				((IChildList)(SpriteGroup)(object)((IChildList)this.trailGroup).ᜀ(((IChildList)this.trailGroup).ᜀ() - 1)).ᜀ((spr᷿)vertex);
				sinceLast = 0f;
			}
		}
		base.RenderCurve(curve);
	}

	private IRenderPass CreateEndPass()
	{
		Transform transform = Transform.ᜂ(this.motion.ᜆ());
		return this.AddPass(transform);
	}

	private IRenderPass CreateStartPass()
	{
		Transform transform = Transform.ᜀ(new Vertex(this.motion.ᜉ(), this.motion.ᜀ(), this.motion.ᜁ()), this.motion.ᜂ());
		return this.AddPass(transform);
	}

	private IRenderPass AddPass(Transform transform)
	{
		// The new pass node is attached under trailGroup and its ᜁ() is what callers receive.
		spr⃯ pass = new spr⃯(transform);
		((spr᷿)this.trailGroup).ᜀ((INodeChild)pass);
		pass.ᜁ().ᜀ(this.smoother);
		return pass.ᜁ();
	}
}
