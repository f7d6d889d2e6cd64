/*
 * Lays out a shape's text inside its bounds and rotates the result back into place for vertical
 * text. Layout must run first: it stores the registry and the layout rectangle that the rotation
 * properties and BuildLayout read. For vertical directions the inset rectangle's width and height
 * are swapped before layout, and BuildLayout then rotates the built text and adds any extra style
 * rotation.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class TextBoxLayout
{
	#region "Fields and Constructors"

	private readonly TextLayoutRenderer _renderer;
	private readonly ShapeContext _shapeContext;
	private RectangleF _layoutBounds;
	private RecordRegistry _registry;

	public TextBoxLayout(ShapeContext shapeContext)
	{
		_shapeContext = shapeContext;
		_renderer = new TextLayoutRenderer();
	}

	#endregion

	#region "Properties"

	private bool IsRotated
	{
		get
		{
			if (!IsVerticalClockwise)
			{
				return IsVerticalCounterClockwise;
			}
			return true;
		}
	}

	private bool IsVerticalClockwise
	{
		get
		{
			// Vertical, East Asian vertical and Mongolian vertical all turn clockwise; Vertical270
			// is the only counter-clockwise direction.
			return _registry.GetFactory().TextDirection() == DmlTextVerticalType.Vertical
				|| _registry.GetFactory().TextDirection() == DmlTextVerticalType.EastAsianVertical
				|| _registry.GetFactory().TextDirection() == DmlTextVerticalType.MongolianVertical;
		}
	}

	private bool IsVerticalCounterClockwise
	{
		get
		{
			return _registry.GetFactory().TextDirection() == DmlTextVerticalType.Vertical270;
		}
	}

	#endregion

	#region "Methods"

	public void Layout(RecordRegistry registry, RectangleF bounds)
	{
		_registry = registry;
		_layoutBounds = CalculateLayoutBounds(bounds);
		IContainerInfo source = new MetafileObjectSet(registry, _shapeContext);
		_renderer.Layout(source, _layoutBounds, _shapeContext, false);
	}

	/// <summary>
	/// Relies on Layout having run on this instance, since the transform reads its registry and
	/// bounds.
	/// </summary>
	public PathElement2 BuildLayout()
	{
		DocumentNode node = _renderer.BuildTextRuns();
		ApplyTransform(node);
		return node;
	}

	private RectangleF CalculateLayoutBounds(RectangleF bounds)
	{
		RectangleF result = _registry.GetFactory().Columns().Inset(bounds);
		if (IsRotated)
		{
			// Text flows along the swapped box, e.g. a 200×100 inset area is laid out as 100 wide
			// and 200 tall.
			result = new RectangleF(result.X, result.Y, result.Height, result.Width);
		}
		return result;
	}

	private void ApplyTransform(DocumentNode node)
	{
		if (IsRotated)
		{
			// Defaults are the counter-clockwise case: rotating -90° about the top-left corner
			// lifts the content above it, so it is shifted down by the layout width. The clockwise
			// case rotates 90°, swinging content to the left, and shifts it right by the layout
			// height. With the 100×200 layout, either way the result spans 200 across and 100
			// down, matching the original box.
			float angle = -90f;
			float offsetX = 0f;
			float offsetY = _layoutBounds.Width;
			if (IsVerticalClockwise)
			{
				angle = 90f;
				offsetX = _layoutBounds.Height;
				offsetY = 0f;
			}
			node.GetParent().RotateAt(angle, new PointF(_layoutBounds.X, _layoutBounds.Y), MatrixOrder.Append);
			node.GetParent().Translate(offsetX, offsetY, MatrixOrder.Append);
		}

		// Appended after the vertical rotation and turned about the centre of the layout
		// rectangle, which is the swapped one for vertical text; both transforms go to the node's
		// parent.
		if (_registry.GetFactory().Style().Degrees != 0d)
		{
			node.GetParent().RotateAt((float) _registry.GetFactory().Style().Degrees,
				new PointF(_layoutBounds.X + _layoutBounds.Width / 2f, _layoutBounds.Y + _layoutBounds.Height / 2f),
				MatrixOrder.Append);
		}
	}

	#endregion
}
