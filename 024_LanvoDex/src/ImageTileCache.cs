/*
 * Renders image data once into a layout tree at a fixed 1000×1000 size and caches that tree under
 * a key computed from the data. Each call then wraps a deep copy of the cached tree in a new
 * group. The group's transform maps the 1000×1000 space onto the image's location and size, and a
 * crop rectangle is attached when a crop area is set. When normalization is enabled, renders whose
 * extent reaches 32767 are shrunk below it and given a compensating inverse scale.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ImageTileCache {
	internal const float MaxSafeDimension = 32767f;
	private readonly ImageResolver imageResolver;
	private readonly bool normalizeScale;
	private readonly System.Collections.Hashtable cache = new System.Collections.Hashtable();

    public ImageTileCache(ImageResolver resolver, bool normalize) {
		imageResolver = resolver;
		normalizeScale = normalize;
	}

	public LayoutNode CreateTileGraphic(ImageElement2 image, RenderOptions4 options) {
		int num = ColorSpace2.ComputeKey(image.GetData(), null);
		if (!cache.ContainsKey(num)) {
		    SizeF size = new SizeF(1000f, 1000f);
			ImageDecoder2 decoder = ImageDecoder2.Create(image.GetData(), options);
			LayoutNode decoded = decoder.Render(size, imageResolver);
			if (normalizeScale) NormalizeScale(decoded);
			cache.Add(num, decoded);
		}
		LayoutNode cached = (LayoutNode)cache[num];
	    // A null render is cached as well, so later calls with the same key return null without
	    // rendering again.
	    if (cached == null) return null;
        cached = (LayoutNode)cached.DeepCopy();
		LayoutNode group = new LayoutNode();
		group.Add(cached);
		RectangleF rectangleF = new RectangleF(0.0f, 0.0f, 1000f, 1000f);
		if (!ColorSpace2.IsEmpty(image.GetCropArea())) {
		    rectangleF = image.GetCropArea().Transform(rectangleF);
		    group.Sibling(ChartPath.FromRectangle(rectangleF));
		}
	    group.Marker(new TransformMatrix());
	    // With Prepend, a point is translated by minus the crop origin, then scaled, then moved to
	    // the location. For example, crop (100,200,500,500) with size 250×250 at (10,10) maps
	    // (100,200) to (0,0), then (0,0), then (10,10).
	    group.Primary().Translate(image.GetLocation().X, image.GetLocation().Y, MatrixOrder.Prepend);
	    group.Primary().Scale(image.GetSize().Width/rectangleF.Width,
	                          image.GetSize().Height/rectangleF.Height,
	                          MatrixOrder.Prepend);
	    group.Primary().Translate(-rectangleF.X, -rectangleF.Y, MatrixOrder.Prepend);
		group.Box(image.GetBox());
		return group;
	}

	private static void NormalizeScale(LayoutNode node) {
		if (node == null) return;
		float scale = GetScaleFactor(node);
		if (scale >= 1f) return;
		PatternBrush brush = new PatternBrush();
		brush.SetRecursive(true);
		brush.Apply(node, scale);
		if (TransformMatrix.AreEqual(node.Primary(), null)) node.Marker(new TransformMatrix());
		// The inverse scale restores the visual size after the brush pass applied the reduced
		// scale.
		node.Primary().Scale(1f / scale, 1f / scale, MatrixOrder.Prepend);
	}

	private static float GetScaleFactor(LayoutNode node) {
		BoundsCalculator3 calculator = new BoundsCalculator3();
		calculator.Calculate(node);
		float num = calculator.GetMaxDimension();
		// For example, a maximum dimension of 65532 gives 0.5, and anything under 32767 gives 1,
		// which leaves the node untouched.
		return num >= 32767f ? 32766f / num : 1f;
	}
}
