/*
 * Builds a DrawingElement once per image key from the image bytes at a 1000 by 1000 size. It
 * optionally scales oversized content down, then caches it. Each request wraps a Clone of the
 * cached element in a group that adds the optional crop clip, scaling to adhp() and placement at
 * adhm().
 */
using System.Collections;
internal class ScaledEntryCache
{
	internal const float MaxScale = 32767f;
	private readonly MetafileRenderingOptions options;
	private readonly bool normalize;
	private readonly Hashtable cache = new  Hashtable();
	public ScaledEntryCache(MetafileRenderingOptions renderingOptions, bool normalizeScale)
	{
		options = renderingOptions;
		normalize = normalizeScale;
	}
	public DrawingElement CreateEntry(ImageElement image, LayoutCache layoutCache)
	{
		// The key is a hash of the image bytes, so images producing the same key share one cached
		// element.
		int key = CropMargins.ComputeKeyHash(image.adhs(), null);
		if (!cache.ContainsKey(key))
		{
			byte[] imageBytes = image.adhs();
			System.Drawing.SizeF size = new  System.Drawing.SizeF(1000f, 1000f);
			ImageBuilder builder = ImageBuilder.kmy(imageBytes, layoutCache);
			DrawingElement built = builder.kmx(size, options);
			if (normalize)
			{
				Normalize(built);
			}
			// A null build result is cached as well, so later requests with that key return null
			// without rebuilding.
			cache.Add(key, built);
		}
		DrawingElement cached = (DrawingElement)cache[key];
		if (cached == null)
		{
			return null;
		}
		DrawingElement copy = (DrawingElement)cached.Clone();
		DrawingElement group = new  DrawingElement();
		group.hvf(copy);
		System.Drawing.RectangleF bounds = new  System.Drawing.RectangleF(0f, 0f, 1000f, 1000f);
		if (!CropMargins.IsNullOrZero(image.adhu()))
		{
			bounds = image.adhu().Apply(bounds);
			group.Fill(GraphicsPath2.hvq(bounds));
		}
		// Each step is prepended, so points are first shifted by the negated crop origin, then
		// scaled, then translated. Example: crop (100,0,800,1000) with adhp 400 by 500 scales by
		// 0.5 in both axes, and x=100 lands on adhm().X.
		group.Next(new  TransformMatrix());
		TransformMatrix translation = group.Source();
		System.Drawing.PointF pointF = image.adhm();
		float x = pointF.X;
		pointF = image.adhm();
		translation.agyn(x, pointF.Y, System.Drawing.Drawing2D.MatrixOrder.Prepend);
		TransformMatrix scaling = group.Source();
		System.Drawing.SizeF size2 = image.adhp();
		float scaleX = size2.Width / bounds.Width;
		size2 = image.adhp();
		scaling.agyp(scaleX, size2.Height / bounds.Height, System.Drawing.Drawing2D.MatrixOrder.Prepend);
		group.Source().agyn(0f - bounds.X, 0f - bounds.Y, System.Drawing.Drawing2D.MatrixOrder.Prepend);
		group.Owner(image.adhv());
		return group;
	}
	private static void Normalize(DrawingElement element)
	{
		if (element == null)
		{
			return;
		}
		// A factor of 1 or more leaves the element untouched. Otherwise the content is scaled down
		// and the element's matrix is prepended with the inverse scale, so the drawn size stays
		// the same. Example: a factor of 0.5 halves the content and scales the matrix by 2.
		float scaleFactor = GetScaleFactor(element);
		if (scaleFactor >= 1f)
		{
			return;
		}
		ScalingVisitor visitor = new  ScalingVisitor();
		visitor.Dirty(true);
		visitor.ScaleBy(element, scaleFactor);
		if (TransformMatrix.agyp(element.Source(), null))
		{
			element.Next(new  TransformMatrix());
		}
		element.Source().agyp(1f / scaleFactor, 1f / scaleFactor, System.Drawing.Drawing2D.MatrixOrder.Prepend);
	}
	private static float GetScaleFactor(DrawingElement element)
	{
		BoundsVisitor visitor = new  BoundsVisitor();
		visitor.Measure(element);
		float num = visitor.MaxWidth();
		if (num < 32767f)
		{
			return 1f;
		}
		// Content at least 32767 wide is brought to 32766. Example: a width of 65532 gives a
		// factor of 0.5.
		return 32766f / num;
	}
}
