/*
 * Builds a 3D extruded drawing from 2D path data received through the node callbacks. The sequence
 * runs in order: Attach, then CreateChild, BeginDrawing, AddSegment, and then AddPoints or
 * Animate, UpdateSegments, and finally Draw. Each segment becomes a polyline at depth -layout.ᜃ().
 * It also gets a copy moved by layout.ᜃ()+layout.ᜈ(), plus one two-point connector per point. Draw
 * wraps the group into a drawing and adds it to root.
 */
using System.Drawing;

internal class ExtrusionBuilder : BaseNode
{
	private DashSource dashSource;
	private Layout2 layout;
	private Element2 root;
	private ElementGroup group;
	private bool usePreset;

	internal ExtrusionBuilder(IHost cfg)
	{
		dashSource = new DashSource(ColorConverter.ᜋ, 0.15f);
		layout = new Layout2(cfg);
	}

	internal Element2 Attach(Element2 node, bool _is)
	{
		// Draw reads this flag to pick the preset matrix or the rotation matrix.
		usePreset = _is;
		((IPathNode)node).ᜀ(this);
		return root;
	}

	public override void CreateChild(Element2 A_0)
	{
		root = new Element2();
		base.CreateChild(A_0);
	}

	public override void BeginDrawing(Drawing2 A_0)
	{
		group = new ElementGroup();
		base.BeginDrawing(A_0);
	}

	public override void Draw(Drawing2 A_0)
	{
		ApplyCenteredTransform();

		if (usePreset)
		{
			((Container2)root).ᜁ(CreatePresetDrawing());
		}
		else
		{
			((Container2)root).ᜁ(CreateRotatedDrawing());
		}

		base.Draw(A_0);
	}

	/// <summary>
	/// Shifts by -layout.ᜄ(), applies the ᜇ/ᜅ operation, then shifts back, so that operation acts
	/// about the point layout.ᜄ().
	/// </summary>
	private void ApplyCenteredTransform()
	{
		Matrix widthMatrix = new Matrix();
		widthMatrix.ᜀ(-layout.ᜄ().X, -layout.ᜄ().Y, 0f);
		widthMatrix.ᜀ(layout.ᜇ(), layout.ᜅ());
		widthMatrix.ᜀ(layout.ᜄ().X, layout.ᜄ().Y, 0f);
		group.ᜀ(widthMatrix);
	}

	public override void AddSegment(Segment A_0)
	{
		group.ᜀ(new Polyline3());
		base.AddSegment(A_0);
	}

	public override void UpdateSegments(Segment A_0)
	{
		// Takes the last polyline, the one AddSegment opened and AddPoints or Animate filled.
		Polyline3 childPath = (Polyline3)group.ᜀ(group.ᜀ() - 1);
		Polyline3 euclidPath = (Polyline3)childPath.ᜂ();
		Matrix mBig = new Matrix();
		mBig.ᜀ(0f, 0f, layout.ᜃ() + layout.ᜈ());
		euclidPath.ᜀ(mBig);
		group.ᜀ(euclidPath);

		// Each point in the contour gets its own connector polyline.
		for (int i = 0; i < childPath.ᜀ(); ++i)
		{
			Polyline3 curPath = new Polyline3();
			Point3 p = (Point3)(childPath.ᜀ(i).ᜂ());
			Point3 negE = (Point3)(p.ᜂ());
			negE.ᜂ(layout.ᜈ());
			curPath.ᜀ(p);
			curPath.ᜀ(negE);
			group.ᜀ(curPath);
		}

		base.UpdateSegments(A_0);
	}

	public override void AddPoints(Contour A_0)
	{
		for (int i = 0; i < A_0.ᜀ().Count; ++i)
		{
			System.Drawing.PointF point = (System.Drawing.PointF)(A_0.ᜀ()[i]);
			Point3 p = new Point3(point.X, point.Y, -layout.ᜃ());
			((Polyline3)group.ᜀ(group.ᜀ() - 1)).ᜀ(p);
		}

		base.AddPoints(A_0);
	}

	public override void Animate(AnimationContext A_0)
	{
		// The step shrinks as the value grows. For example, 35 gives (int)3.0+1=4, so 0.0625, and
		// 5 gives 0.25.
		float dist = 0.25f / ((int)((CurveMath.ᜀ(A_0.ᜀ()) - 5d) / 10d) + 1);
		if (dist < 0.05f)
		{
			dist = 0.05f;
		}

		// Starting at 0.25 means the first sample always reaches the threshold and is kept.
		float distSum = 0.25f;
		for (float t = 0f; t <= 1.0f; t += dist)
		{
			double curDist = CurveMath.ᜁ(A_0.ᜀ(), t);
			distSum += dist;
			if (curDist > 0.005 || distSum >= 0.25f || t == 1f)
			{
				System.Drawing.PointF p = CurveMath.ᜀ(A_0.ᜀ(), t);
				Point3 controlP = new Point3(p.X, p.Y, -layout.ᜃ());
				((Polyline3)group.ᜀ(group.ᜀ() - 1)).ᜀ(controlP);
				distSum = 0f;
			}
		}

		base.Animate(A_0);
	}

	private Drawing2 CreatePresetDrawing()
	{
		Matrix preM = Matrix.ᜂ(layout.ᜆ());
		return CreateDrawing(preM);
	}

	private Drawing2 CreateRotatedDrawing()
	{
		Matrix rotM = Matrix.ᜀ(new Point3(layout.ᜉ(), layout.ᜀ(), layout.ᜁ()), layout.ᜂ());
		return CreateDrawing(rotM);
	}

	private Drawing2 CreateDrawing(Matrix A_0)
	{
		// The shape takes the group through the given matrix, then receives the shared dash
		// source.
		ShapeBuilder sp = new ShapeBuilder(A_0);
		((IElement)group).ᜀ((IChild)sp);
		sp.ᜁ().ᜀ(dashSource);
		return sp.ᜁ();
	}
}
