using System.Collections;
using System.Drawing;

/// <summary>Represents a visitor which reverses the direction of a path.</summary>
internal class PathReverser : PathVisitor
{
	// Fields
	private PaintContext context;

	// Methods
	internal static PathInfo Reverse(PathInfo path)
	{
		return new PathReverser().ReverseSegments(path);
	}

	internal PathInfo ReverseSegments(PathInfo path)
	{
		PathInfo result = path.Clone(false);
		for (int index = path.ChildCount - 1; index >= 0; index--)
		{
			PaintContext item = (PaintContext)path.GetChild(index);
			this.context = new PaintContext();
			this.context.SetState(item.GetState());
			((IPaintVisitor)item).Accept(this);
			result.AddChild(this.context);
		}
		return result;
	}

	/// <summary>Visits the specified subpath.</summary>
	/// <param name="subpath">the subpath to visit.</param>
	public override void Visit(CoordinateList subpath)
	{
		ArrayList list = (ArrayList)subpath.GetPoints().Clone();
		list.Reverse();
		CoordinateList reversed = new CoordinateList((PointF[])list.ToArray(typeof(PointF)));
		this.context.InsertChild(0, reversed);
	}

	/// <summary>Visits the specified polygon represented by a closed path.</summary>
	/// <param name="polygon">the polygon.</param>
	public override void Visit(AnimationContext polygon)
	{
		ShapePath shape = polygon.GetShape();
		AnimationContext copy = new AnimationContext(shape.GetPointTypes(), polygon.GetShape().IsClosed(), polygon.GetShape().IsFilled(), polygon.GetShape().GetPathData());
		this.context.InsertChild(0, copy);
	}
}
