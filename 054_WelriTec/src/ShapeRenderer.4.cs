/// <summary>
/// Renders a single ShapeBase. The constructor wraps it in a ShapeBaseAdapter, builds its GroupNode
/// through ShapeLayoutFactory.ewq, and makes the adapter the frame whose bounds give the shape's
/// size. Measuring and fitting each use a new ShapeGeometry per call. Saving writes the group as a
/// PNG to a file or stream.
/// </summary>
internal class ShapeRenderer
{
	private IShapeFrame frame;

	private readonly GroupNode group;

	private PictureNode placeholder;

	public ShapeRenderer(WelriTec.Fields.Shape.ShapeBase shape)
	{
		if (shape == null)
		{
			throw new System.ArgumentNullException(WelriTec.BookmarkStart.b((string)null, 12));
		}
		ShapeBaseAdapter adapter = new ShapeBaseAdapter(shape);
		group = ShapeLayoutFactory.ewq(adapter, null);
		InitializeFrame(adapter);
	}

	public System.Drawing.SizeF Size()
	{
		return frame.__n5feceb66ffc86f38d952786c().Size;
	}

	public System.Drawing.Size GetScaledSize(float scale, float resolution)
	{
		return MathUtil2.__n5feceb66ffc86f38d952786c(Size(), scale, (double)resolution);
	}

	public System.Drawing.SizeF MeasureShape(System.Drawing.Graphics graphics, float x, float y, float scale)
	{
		ShapeGeometry geometry = new ShapeGeometry();
		return geometry.MeasureScaledSize(group, Size(), graphics, x, y, scale);
	}

	public float RenderShape(System.Drawing.Graphics graphics, float x, float y, float width, float height)
	{
		ShapeGeometry geometry = new ShapeGeometry();
		return geometry.CalculateFitScale(group, Size(), graphics, x, y, width, height);
	}

	public void SaveToFile(string fileName)
	{
		LongMath.__nd4735e3a265e16eee03f5971(fileName, WelriTec.BookmarkStart.b((string)null, 8));
		using (System.IO.Stream stream = System.IO.File.Create(fileName))
		{
			WriteToStream(stream);
		}
	}

	public void WriteToStream(System.IO.Stream stream)
	{
		if (stream == null)
		{
			throw new System.ArgumentNullException(WelriTec.BookmarkStart.b((string)null, 2));
		}
		DrawingContext context = new DrawingContext();
		System.Drawing.SizeF sizeF = Size();
		// An empty size with nothing to draw, shown by the group's __n85daaf6f7055cd5736287fae()
		// returning zero, gets a 32 by 32 picture added once. Later calls still take this branch
		// because placeholder is no longer null, and they reuse that picture.
		if (sizeF == System.Drawing.SizeF.Empty && (placeholder != null || ((ElementContainer)group).__n85daaf6f7055cd5736287fae() == 0))
		{
			if (placeholder == null)
			{
				placeholder = new PictureNode(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF(32f, 32f), LongMath.__nd4735e3a265e16eee03f5971());
				((ElementContainer)group).__n454f63ac30c8322997ef025e((IPathItem)placeholder);
			}
			sizeF = placeholder.__ne5b861a6d8a966dfca7e7341();
		}
		ShapeImageExporter.ixk(group, sizeF, stream, ImageFormat.Png, context);
	}

	private void InitializeFrame(IShapeFrame shapeFrame)
	{
		frame = shapeFrame;
		// The translation moves the frame's top-left corner to the origin: bounds at Left 10, Top
		// 5 give an offset of -10, -5. The group must already exist, so this runs after ewq.
		group.__n454f63ac30c8322997ef025e(new TransformMatrix(1f, 0f, 0f, 1f, -frame.__n5feceb66ffc86f38d952786c().Left, -frame.__n5feceb66ffc86f38d952786c().Top));
	}
}
