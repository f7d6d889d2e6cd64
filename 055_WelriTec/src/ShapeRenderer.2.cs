/*
 * Flattens a BorderSet tree into one Geometry, either by adding every polygon or, for
 * MeasureBounds, by folding each into the result with Include. Run resets the state and visits the
 * source. BeginSource and CompleteSource push and pop a SourceFrame holding that source's
 * transform and optional clip polygon, so the frame list mirrors nesting depth. Each emitted
 * shape, image block or polyline is clipped by the innermost frame and transformed by the matrix
 * of every frame on the stack.
 */
using System.Drawing;

internal class ShapeRenderer : ShapeVisitor
{
	private bool measureOnly;

	private Geometry result;

	private RectangleF bounds;

	private System.Collections.ArrayList frames;

	internal static Geometry Render(BorderSet source, RectangleF area)
	{
		ShapeRenderer renderer = new ShapeRenderer();
		return renderer.Run(source, area);
	}

	internal static RectangleF MeasureBounds(BorderSet source)
	{
		return new ShapeRenderer
		{
			measureOnly = true
		}.Run(source, RectangleF.Empty).Bounds();
	}

	public override void BeginSource(BorderSet source)
	{
		SourceFrame frame = new SourceFrame(source.Transform());
		if (source.ClipShape() != null)
		{
			ShapeCloner cloner = new ShapeCloner();
			Shape2 clipShape = cloner.CreatePair(source.ClipShape(), false, false);
			clipShape.SetStroke(new ArcParams(ArgbColor.Black));
			// The clone is given a stroke so the outline builder takes its stroke-offset path
			// rather than working from a fill.
			clipShape.Stroke().SetOpacity(0f);
			Geometry clip = ShapeOutlineBuilder.Build(clipShape);
			frame.Context((clip.Count() > 0) ? clip.Get(0) : null);
		}
		frames.Add(frame);
	}

	public override void CompleteSource(BorderSet source)
	{
		// An empty source still counts when measuring, as a single point at the origin before the
		// frame transforms are applied.
		if (measureOnly && ((Collection)source).Count() == 0)
		{
			Emit(new Geometry(new Polygon(new PointF[1] { PointF.Empty })));
		}
		frames.RemoveAt(frames.Count - 1);
	}

	public override void EmitShape(Shape2 shape)
	{
		Geometry geometry = GetShapeGeometry(shape);
		Emit(geometry);
	}

	public override void EmitRange(ImageBlock block)
	{
		Geometry geometry = FromImageBlock(block);
		Emit(geometry);
	}

	public override void EmitPolyline(Polyline polyline)
	{
		Geometry geometry = new Geometry(new Polygon(polyline.Points()));
		Emit(geometry);
	}

	private void Emit(Geometry geometry)
	{
		ApplyClip(geometry);
		for (int i = 0; i < geometry.Count(); i++)
		{
			// Frames are walked from last to first, so the innermost transform is applied first
			// and the outermost last.
			ApplyTransforms(geometry.Get(i));
			if (measureOnly)
			{
				result.Include(geometry.Get(i));
			}
			else
			{
				result.Add(geometry.Get(i));
			}
		}
	}

	private Geometry Run(BorderSet source, RectangleF area)
	{
		bounds = area;
		result = new Geometry();
		frames = new System.Collections.ArrayList();
		((IAcceptable)source).Accept(this);
		return result;
	}

	private Geometry GetShapeGeometry(Shape2 shape)
	{
		Geometry geometry = null;
		if (!measureOnly)
		{
			// Picture fills are only mapped to the render area when rendering; when measuring,
			// every shape uses its outline.
			geometry = GetPictureGeometry(shape);
		}
		if (geometry == null)
		{
			geometry = ShapeOutlineBuilder.Build(shape);
		}
		return geometry;
	}

	private Geometry GetPictureGeometry(Shape2 shape)
	{
		// A stroked shape never takes the picture path, even when its fill is a Reference.
		if (shape.Stroke() != null)
		{
			return null;
		}
		Reference picture = shape.Fill() as Reference;
		if (picture != null)
		{
			return GeometryFactory.FromImage(picture.Image(), bounds);
		}
		return null;
	}

	private void ApplyClip(Geometry geometry)
	{
		SourceFrame frame = (SourceFrame)frames[frames.Count - 1];
		if (frame.Context() != null)
		{
			geometry.SetClip(frame.Context());
		}
	}

	private void ApplyTransforms(Polygon polygon)
	{
		for (int i = frames.Count - 1; i >= 0; i--)
		{
			SourceFrame frame = (SourceFrame)frames[i];
			Matrix2D matrix = frame.Owner();
			if (matrix != null)
			{
				polygon.Transform(matrix);
			}
		}
	}

	private static Geometry FromImageBlock(ImageBlock block)
	{
		return GeometryFactory.FromImage(block.Image(), block.Bounds());
	}
}
