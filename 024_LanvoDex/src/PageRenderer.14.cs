/*
 * Renders a page by decoding its content, building a canvas, then applying resources, layout
 * clipping and margins, optional rotation and scale flips, in that order. Codec, Margins and
 * Resources are created on first access, so Render works on a new instance without setup. Copy
 * carries Capacity and IsEnabled and clones the codec, transformation and margins when present,
 * but not the resources.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PageRenderer : RendererBase
{
	private ImageCodec codec;

	private Padding margins;

	private ResourceDictionary resources;

	private BoundsTransform transformation;

	private uint capacity;

	private bool isEnabled;

	public ImageCodec Codec
	{
		get
		{
			if (codec == null)
			{
				codec = new ImageCodec();
			}
			return codec;
		}
		set
		{
			codec = value;
		}
	}

	public uint Capacity
	{
		get
		{
			return capacity;
		}
		set
		{
			capacity = value;
		}
	}

	public bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set
		{
			isEnabled = value;
		}
	}

	public BoundsTransform Transformation
	{
		get
		{
			if (transformation == null)
			{
				transformation = new BoundsTransform();
			}
			return transformation;
		}
		set
		{
			transformation = value;
		}
	}

	public Padding Margins
	{
		get
		{
			if (margins == null)
			{
				margins = new Layout();
			}
			return margins;
		}
		set
		{
			margins = value;
		}
	}

	internal ResourceDictionary Resources
	{
		get
		{
			if (resources == null)
			{
				resources = new DefaultResourceDictionary();
			}
			return resources;
		}
		set
		{
			resources = value;
		}
	}

	public override PageResult Render(Page page)
	{
		byte[] array = Codec.Decode(page.GetContent());
		// When decoding yields null, no canvas is built and none of the later steps run.
		if (array == null)
		{
			return new EmptyPageResult(ColorValue.Empty);
		}
		Canvas canvas = new Canvas(array);
		Resources.Apply(canvas, page, Codec.GetOptions());
		ApplyLayout(canvas, page, array);
		// Rotation and flip are appended to the canvas transform, so the flip is applied after the
		// rotation.
		ApplyRotation(canvas, page);
		ApplyFlip(canvas, page);
		return canvas;
	}

	public override void ApplyState(Brush brush)
	{
	}

	public override RendererBase Copy()
	{
		PageRenderer copy = new PageRenderer();
		copy.Capacity = Capacity;
		copy.IsEnabled = IsEnabled;
		if (transformation != null)
		{
			copy.Transformation = transformation.Clone();
		}
		if (margins != null)
		{
			copy.Margins = margins.Clone();
		}
		if (codec != null)
		{
			copy.Codec = codec.Clone();
		}
		return copy;
	}

	/// <summary>
	/// Returns ColorValue.Default whatever the page is.
	/// </summary>
	public override ColorValue GetBackground(Page page)
	{
		return ColorValue.Default;
	}

	/// <summary>
	/// Maps the full area through Transformation, then intersects the result with that area, so the
	/// clip never reaches outside it. For example, width 100 and height 50 mapped to (-10, 0, 100,
	/// 50) clip to (0, 0, 90, 50); with no overlap the result is empty.
	/// </summary>
	internal RectangleF ClipToBounds(float width, float height)
	{
		RectangleF rect = new RectangleF(0f, 0f, width, height);
		RectangleF layoutRenderingBounds = Transformation.TransformBounds(rect);
		layoutRenderingBounds = RectangleF.Intersect(layoutRenderingBounds, rect);
		return layoutRenderingBounds;
	}

	private void ApplyLayout(Canvas canvas, Page page, byte[] data)
	{
		AffineTransform transform = TransformParser.Parse(data);
		transform = ScaleTransform(transform);
		canvas.SetClip(ClipToBounds((float)transform.GetWidth(), (float)transform.GetHeight()));
		Margins.Apply(canvas, page, transform);
	}

	/// <summary>
	/// Capacity 0 leaves the transform unchanged. Otherwise the four matrix entries are kept and
	/// the last two Create arguments both become Capacity, so Capacity 5 gives 5 and 5.
	/// </summary>
	private AffineTransform ScaleTransform(AffineTransform transform)
	{
		if (Capacity == 0)
		{
			return transform;
		}
		return AffineTransform.Create(transform.GetM11(), transform.GetM12(), transform.GetM21(), transform.GetM22(), (double)Capacity, (double)Capacity);
	}

	private void ApplyRotation(Canvas canvas, Page page)
	{
		// Rotation is skipped entirely unless IsEnabled is set; the rotation centre is the middle
		// of the page bounds.
		if (!IsEnabled)
		{
			return;
		}
		RectangleF rectangleF = page.GetBounds();
		PointF pointF = new PointF(rectangleF.Width / 2f, page.GetBounds().Height / 2f);
		TransformMatrix matrix = MatrixHelper.CreateRotation(page, pointF);
		canvas.GetTransform().Multiply(matrix, MatrixOrder.Append);
	}

	private void ApplyFlip(Canvas canvas, Page page)
	{
		// A negative scale mirrors the content, so the page extent is added to move it back. With
		// scaleX -1 and width 200, x maps to 200 - x, so 0 becomes 200 and 200 becomes 0.
		float offsetX = (page.GetScaleX() < 0.0) ? page.GetBounds().Width : 0f;
		float offsetY = (page.GetScaleY() < 0.0) ? page.GetBounds().Height : 0f;
		TransformMatrix matrix = new TransformMatrix((float)page.GetScaleX(), 0f, 0f, (float)page.GetScaleY(), offsetX, offsetY);
		canvas.GetTransform().Multiply(matrix, MatrixOrder.Append);
	}

	public PageRenderer()
	{
		// Transformation starts non-null, so Copy clones it unless a caller later set it to null.
		transformation = new BoundsTransform();
	}
}
