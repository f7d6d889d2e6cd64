/*
 * Builds a tree of drawing elements around a current container that new shapes are added to.
 * PushElement, BeginOffsetGroup and CreateGroup add a container as a child of the current one and
 * make it current, saving the parent on a stack. PopElement restores that parent, so each push
 * needs a matching pop. A transform stack adjusts styles and colours, and an origin point shifts
 * coordinates only for values passed through the Offset methods.
 */
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class ContentRenderer
{
	private ElementContainer current;
	private readonly TransformStack transforms = new TransformStack();
	/// <summary>
	/// Holds the parents of the containers pushed so far; its depth equals the number of pushes not
	/// yet popped.
	/// </summary>
	private readonly Stack elements = new Stack();
	/// <summary>
	/// Starts at (0,0), so the Offset methods return their input unchanged until SetOrigin is
	/// called.
	/// </summary>
	private PointF origin = PointF.Empty;

	internal ContentRenderer(ElementContainer container)
	{
		this.current = container;
	}

	internal ElementContainer PushElement(ElementContainer element)
	{
		this.elements.Push(this.current);
		this.current.Add(element);
		this.current = element;
		return this.current;
	}

	internal ElementGroup BeginOffsetGroup(PointF offset)
	{
		ElementGroup group = new ElementGroup();
		group.SetTransform(CreateTranslation(offset));
		this.PushElement(group);
		return group;
	}

	internal PsGroup CreateGroup(PsGroupCategory category)
	{
		PsGroup group = new PsGroup();
		// The default category leaves the group's category as the new group has it.
		if (category != default(PsGroupCategory))
		{
			group.SetCategory(category);
		}
		this.PushElement(group);
		return group;
	}

	private static TransformMatrix CreateTranslation(PointF offset)
	{
		return new TransformMatrix(1f, 0f, 0f, 1f, offset.X, offset.Y);
	}

	internal void PopElement()
	{
		// Stack.Pop throws InvalidOperationException once pops outnumber pushes, because the
		// container given to the constructor is never on the stack.
		this.current = (ElementContainer)this.elements.Pop();
	}

	internal void AddPrimitive(IVisitable primitive)
	{
		this.current.Add(primitive);
	}

	internal void FillRectangle(RectangleF rectangle, ArgbColor color)
	{
		// Coordinates go in as given; callers wanting the origin applied must pass them through
		// OffsetRectangle or OffsetPoint first.
		DrawingElement element = DrawingElement.FromRectangle(rectangle);
		element.SetBrush(new BrushOperation(color));
		this.AddPrimitive(element);
	}

	internal void FillPolygon(PointF[] points, ArgbColor color)
	{
		DrawingElement element = DrawingElement.FromPolygon(points, true);
		element.SetBrush(new BrushOperation(color));
		this.AddPrimitive(element);
	}

	internal void ApplyStyle(GraphicsStyle style)
	{
		this.transforms.Apply(style);
	}

	internal void ResetTransform()
	{
		this.transforms.Reset();
	}

	internal ArgbColor TransformPaint(ArgbColor color)
	{
		return ArgbColor.FromArgb(this.transforms.TransformColor(color.ToArgb()));
	}

	internal void SetOrigin(PointF value)
	{
		this.origin = value;
	}

	internal PointF OffsetPoint(PointF point)
	{
		return new PointF(this.origin.X + point.X, this.origin.Y + point.Y);
	}

	internal RectangleF OffsetRectangle(RectangleF rectangle)
	{
		return new RectangleF(this.OffsetPoint(rectangle.Location), rectangle.Size);
	}

	internal ElementContainer Current
	{
		get
		{
			return this.current;
		}
	}
}
