/*
 * Renders metafile image data into a LayoutElement2 tree once per hash of the image bytes and
 * caches the result. When the constructor flag is set, that first render is also scaled down if
 * its content extends too far in X. RenderPage then clones the cached tree and wraps it in a new
 * element. The wrapper's matrix maps a 1000 by 1000 box, or that box's transformed bounds when the
 * image has a parent, onto the image's position and size.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Renders metafile images into element trees and caches the rendered content by image data.
/// </summary>
internal class PageRenderer4 {
	internal const float ScaleLimit = 32767f;

	private readonly DocumentSource2 documentSource;
	private readonly bool determineTranslation;
	private readonly System.Collections.Hashtable cache = new System.Collections.Hashtable();

	public PageRenderer4(DocumentSource2 resolution, bool determineTranslation) {
		this.documentSource = resolution;
		this.determineTranslation = determineTranslation;
	}

	/// <summary>
	/// Builds a positioned element tree for the image.
	/// </summary>
	/// <param name="app">The image to render.</param>
	/// <param name="xform">The clip context to use.</param>
	/// <returns>The element holding the rendered image, or null if nothing could be rendered.</returns>
	public LayoutElement2 RenderPage(PaperImage app, ClipContext xform)
	{
		int id = ImageAttributes2.ComputeHash(app.ImageData(), null);
		// A null render is cached too, so later calls with the same hash return null without
		// rendering again.
		if (!cache.ContainsKey(id))
		{
			byte[] data = app.ImageData();
			System.Drawing.SizeF size = new System.Drawing.SizeF(1000, 1000);
			MetafileRenderer piccy = MetafileRenderer.Create(data, xform);
			LayoutElement2 state = piccy.Render(size, documentSource);

			if (determineTranslation)
				NormalizeScale(state);

			cache.Add(id, state);
		}

		LayoutElement2 mf = (LayoutElement2)cache[id];
		if (mf == null)
			return null;

		// Each call wraps its own clone rather than the cached element.
		mf = (LayoutElement2)mf.Clone();

		LayoutElement2 s = new LayoutElement2();
		s.Add3(mf);

		System.Drawing.RectangleF bb = new System.Drawing.RectangleF(0, 0, 1000, 1000);
		if (!ImageAttributes2.IsNull(app.Parent2()))
		{
			bb = app.Parent2().TransformBounds(bb);
			s.SetElementStyle(LineShape.FromRectangle(bb));
		}
		s.SetParentElement(new TransformMatrix2());

		// Because every step is prepended, points are first shifted by the bounds' origin, then
		// scaled, then moved to Position; a 1000-wide box drawn 200 wide scales by 0.2.
		s.Page().Translate(app.Position().X, app.Position().Y, System.Drawing.Drawing2D.MatrixOrder.Prepend);
		s.Page().Scale(
			app.Size().Width / bb.Width, app.Size().Height / bb.Height, System.Drawing.Drawing2D.MatrixOrder.Prepend);
		s.Page().Translate(-bb.X, -bb.Y, System.Drawing.Drawing2D.MatrixOrder.Prepend);
		s.SetPageContext(app.Style());

		return s;
	}

	private static void NormalizeScale(LayoutElement2 state)
	{
		if (state == null)
			return;

		float scale = ComputeScale(state);

		if (scale >= 1)
			return;

		ClipGroup gs = new ClipGroup();
		gs.SetEnabled(true);
		// The content is shrunk by scale and the matrix is enlarged by 1/scale, so drawn size
		// stays the same.
		gs.Apply(state, scale);

		if (TransformMatrix2.AreEqual(state.Page(), null))
			state.SetParentElement(new TransformMatrix2());

		state.Page().Scale(1.0f / scale, 1.0f / scale, MatrixOrder.Prepend);
	}

	private static float ComputeScale(LayoutElement2 state) {
		ElementBoundsVisitor sgm = new ElementBoundsVisitor();
		sgm.MeasureContent(state);
		float mbbsz = sgm.MaxAbsX();

		// For a maximum of 65532, the scale is 32766/65532 = 0.5, giving a matrix factor of 2.
		if (mbbsz < 32767) {
			return 1;
		}
		else {
			return (32766) / mbbsz;
		}
	}
}
