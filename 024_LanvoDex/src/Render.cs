/*
 * Render turns drawing calls for text, lines, polylines, polygons, rectangles, shapes given by
 * bounds plus start and end points, and images into a tree of elements under the root group held
 * in transformMatrix. Each element passes through AddElement, which wraps it in a group carrying
 * the state's poo() value before appending it to that root. Between BeginPath and the end-path
 * override, most shape calls add points to currentPath instead of drawing. Closing a figure moves
 * currentPath into pendingPath, and the fill or stroke overrides then attach paint or pen and
 * flush it, while the region override hands it to the state. The isClipped flag, read from the
 * document, picks between paired PathRecorder and PathFactory routines in the shape methods.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

internal partial class Render : RenderBase
{
	internal Render(Page2 owner, SizeF size, bool option, Document document)
		: base(owner, option)
	{
		// owner and size are stored before InitTransform runs, because InitTransform reads
		// owner.aezu().
		this.owner = owner;
		this.size = size;
		// isClipped is set here from document.anxr() and chooses between the paired PathRecorder
		// and PathFactory routines in the shape methods below.
		this.isClipped = document.anxr();
		this.InitTransform();
	}

	/// <summary>
	/// Origin is the current position kept through iaa(). Line-to uses it as the segment start,
	/// text with UpdateCP reads and advances it, and a clipped PathRecorder is seeded from it.
	/// </summary>
	internal PointF Origin
	{
		get
		{
			return base.iaa().poz();
		}
		set
		{
			base.iaa().ppa(value);
		}
	}

	/// <summary>
	/// Scales the root so the owner.aezu() rectangle maps onto size, with the (-X, -Y) offset
	/// applied with MatrixOrder.Prepend. For example, size 200×100 and aezu 400×50 give scale
	/// factors 0.5 and 2.
	/// </summary>
	internal ElementGroup2 FitTransform()
	{
		float width = this.size.Width / this.owner.aezu().Width;
		float height = this.size.Height / this.owner.aezu().Height;
		this.transformMatrix.aevf(new AffineMatrix(width, 0f, 0f, height, 0f, 0f));
		this.transformMatrix.aevf().ahbt(-this.owner.aezu().X, -this.owner.aezu().Y, MatrixOrder.Prepend);
		return this.transformMatrix;
	}

	/// <summary>
	/// Only the root group's matrix is cleared; elements already added stay in place.
	/// </summary>
	internal ElementGroup2 ResetTransform()
	{
		this.transformMatrix.aevf((AffineMatrix)null);
		return this.transformMatrix;
	}

	/// <summary>
	/// Replaces the whole root group, so every element added so far is dropped.
	/// </summary>
	public void Reset()
	{
		this.InitTransform();
	}

	private void InitTransform()
	{
		// A new root group is created and given a path built from the owner.aezu() rectangle
		// through aevf.
		this.transformMatrix = new ElementGroup2();
		this.transformMatrix.aevf(ElementKey.hxe(this.owner.aezu()));
	}

	internal override void __n5feceb66ffc86f38d952786c(PointF position, string text, SizeF[] advances, GdiGraphicsMode graphicsMode, float exScale, float eyScale)
	{
		// Text pipeline: sanitise the text, measure it if no advances are given, total the
		// advances, add the extra height, build the text matrix from the state, then add the
		// background before the text so it sits earlier in the tree.
		GraphicsState2 state = this.iaa().ppa();
		// The flag is true when the state's alignment has the UpdateCP bit set.
		bool updatePosition = !((state.poa() & GdiTextAlign.UpdateCP) == GdiTextAlign.Default);
		text = this.ReplaceUnprintable(text);
		if (advances == null)
		{
			// Measured advances carry width only, so the total height is 0 until AddDescent adds
			// to it.
			advances = this.MeasureCharacters(text);
		}
		SizeF width = this.SumSizes(advances);
		SizeF boxSize = this.AddDescent(width);
		if (updatePosition)
		{
			// With UpdateCP the position argument is ignored. Text starts at the current position,
			// and the current position moves by the summed width.
			position = this.iaa().poz();
			this.iaa().ppa(PointMath.yku(position, width));
		}
		AffineMatrix textMatrix = state.pny(position, boxSize, graphicsMode, exScale, eyScale);
		this.DrawTextBackground(boxSize, textMatrix);
		this.DrawTextElement(text, advances, textMatrix, graphicsMode, exScale, eyScale);
	}

	/// <summary>
	/// Each code point from CharSequence in the ranges 0–31 or 128–159 becomes "?", and every other
	/// code goes through CharMapper.abxb. For example, a tab (9) becomes "?".
	/// </summary>
	private string ReplaceUnprintable(string text)
	{
		StringBuilder stringBuilder = new StringBuilder();
		foreach (int code in new CharSequence(text))
		{
			stringBuilder.Append(this.IsUnprintable(code) ? "?" : CharMapper.abxb(code));
		}
		return stringBuilder.ToString();
	}

	private bool IsUnprintable(int code)
	{
		return (code >= 0 && code <= 31) || (code >= 128 && code <= 159);
	}

	/// <summary>
	/// Gives one entry per code from CharSequence, with the width from the state's pny on the
	/// mapped character and a height of 0.
	/// </summary>
	private SizeF[] MeasureCharacters(string text)
	{
		ArrayList arrayList = new ArrayList();
		foreach (int code in new CharSequence(text))
		{
			arrayList.Add(new SizeF(this.iaa().ppa().pny(CharMapper.abxb(code)).Width, 0f));
		}
		return (SizeF[])arrayList.ToArray(typeof(SizeF));
	}

	private SizeF SumSizes(SizeF[] sizes)
	{
		// An empty array yields (0, 0).
		SizeF result = new SizeF(0f, 0f);
		for (int i = 0; i < sizes.Length; i++)
		{
			result += sizes[i];
		}
		return result;
	}

	private SizeF AddDescent(SizeF textSize)
	{
		// Only the height changes: the state's pnu().whf() is added to it.
		return new SizeF(textSize.Width, textSize.Height + this.iaa().ppa().pnu().whf());
	}

	private void DrawTextElement(string text, SizeF[] advances, AffineMatrix textMatrix, GdiGraphicsMode graphicsMode, float exScale, float eyScale)
	{
		GraphicsState2 state = this.iaa().ppa();
		ElementGroup2 group = new ElementGroup2();
		group.aevf(textMatrix);
		// The text is placed at the origin, so its position comes entirely from textMatrix on the
		// enclosing group.
		TextElement textElement = new TextElement(state.pnu(), state.pnz(), BrushColor.ycs, default(PointF), text, 0f);
		group.hwt(textElement);
		this.AddElement(group);
	}

	private void DrawTextBackground(SizeF boxSize, AffineMatrix textMatrix)
	{
		// No background is added when the state's pnv().ycu() is 0.
		if (this.iaa().ppa().pnv().ycu() == 0)
		{
			return;
		}
		ElementKey bounds = this.CreateTextBounds(default(PointF), boxSize);
		bounds.hxc(new SolidBrush2(this.iaa().ppa().pnv()));
		bounds.hxc(textMatrix.ahcd());
		this.AddElement(bounds);
	}

	private ElementKey CreateTextBounds(PointF location, SizeF boxSize)
	{
		// The box top is raised by pnu().whd() above the location's Y, and the box keeps the full
		// boxSize.
		return ElementKey.hxe(new RectangleF(new PointF(location.X, location.Y - this.iaa().ppa().pnu().whd()), boxSize));
	}

	internal override void __n5feceb66ffc86f38d952786c(PointF point, BrushColor color)
	{
		ElementKey pixel = ElementKey.__n6b86b273ff34fce19d6b804e(point, point);
		pixel.hxc(new Pen3(color));
		this.DrawPath(pixel, false, false);
	}

	internal override void __n5feceb66ffc86f38d952786c(PointF point)
	{
		// While recording, the segment from the current position to point is added to the current
		// figure; otherwise it is drawn at once with stroke only.
		if (this.isRecording)
		{
			this.EnsureCurrentPath();
			PointF[] array = new PointF[]
			{
				this.iaa().poz(),
				point
			};
			if (this.isClipped)
			{
				PathRecorder.nan(ref this.currentPath, array);
			}
			else
			{
				this.currentPath.naq(array);
			}
		}
		else
		{
			ElementKey line = ElementKey.__n6b86b273ff34fce19d6b804e(this.iaa().poz(), point);
			this.DrawPath(line, true, false);
		}
	}

	/// <summary>
	/// Drawn with both stroke and fill.
	/// </summary>
	internal override void __nd4735e3a265e16eee03f5971(RectangleF rectangle)
	{
		ElementKey path = ElementKey.hxe(rectangle);
		this.DrawPath(path, true, true);
	}

	/// <summary>
	/// Drawn with fill only.
	/// </summary>
	internal override void ably(RectangleF rectangle)
	{
		ElementKey path = ElementKey.hxe(rectangle);
		this.DrawPath(path, false, true);
	}

	/// <summary>
	/// Drawn with fill only, replacing the state's paint with a solid brush of pnv().
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c(RectangleF rectangle)
	{
		ElementKey path = ElementKey.hxe(rectangle);
		this.DrawPath(path, false, true, true);
	}

	internal override void __n5feceb66ffc86f38d952786c(PathList rectangles, Pen3 pen, Paint2 paint)
	{
		// Each rectangle of rectangles.aexd() becomes a sub-path of one path, painted with the
		// given pen and paint. Nothing is added when both are null.
		ElementKey path = new ElementKey();
		for (int i = 0; i < rectangles.aexd().Count; i++)
		{
			path.hwt(PathRecorder.nao((RectangleF)rectangles.aexd()[i]));
		}
		this.ApplyPaint(path, pen, paint);
	}

	internal override void __nd4735e3a265e16eee03f5971(PointF[] points)
	{
		// An empty point array does nothing, both while recording and while drawing.
		if (points.Length <= 0)
		{
			return;
		}
		if (this.isRecording)
		{
			this.EnsureCurrentPath();
			if (this.isClipped)
			{
				PathRecorder.nan(ref this.currentPath, points);
			}
			else
			{
				this.currentPath.naq(points);
			}
			return;
		}
		ElementKey item;
		if (this.isClipped)
		{
			item = PathFactory.xrw(points, false);
		}
		else
		{
			item = PathFactory.xrv(points, false);
		}
		this.DrawPath(item, true, false);
	}

	internal override void __n5feceb66ffc86f38d952786c(PointF[] points)
	{
		if (points.Length > 0)
		{
			if (this.isRecording)
			{
				if (this.isClipped)
				{
					// Origin is set before EnsureCurrentPath so a newly created clipped recorder
					// starts at points[0]. An existing currentPath is kept as it is.
					this.Origin = points[0];
					this.EnsureCurrentPath();
					PathRecorder.nao(ref this.currentPath, points);
				}
				else
				{
					this.EnsureCurrentPath();
					this.currentPath.nap(points);
				}
			}
			else
			{
				ElementKey path;
				if (this.isClipped)
				{
					path = PathFactory.xrw(points);
				}
				else
				{
					path = PathFactory.xrv(points);
				}
				this.DrawPath(path, true, false);
			}
		}
	}

	/// <summary>
	/// There is no empty check here, so an empty array still reaches PathFactory when not
	/// recording.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c(PointF[][] polylines)
	{
		if (this.isRecording)
		{
			if (this.isClipped)
			{
				// When clipped, every polyline is added to one current figure. When unclipped,
				// each polyline becomes its own open figure moved into pendingPath.
				this.EnsureCurrentPath();
				for (int i = 0; i < polylines.GetLength(0); i++)
				{
					PathRecorder.nan(ref this.currentPath, polylines[i]);
				}
			}
			else
			{
				for (int j = 0; j < polylines.Length; j++)
				{
					this.EnsureCurrentPath();
					this.currentPath.naq(polylines[j]);
					this.__n5feceb66ffc86f38d952786c(false);
				}
			}
			return;
		}
		ElementKey path;
		if (this.isClipped)
		{
			path = PathFactory.xrw(polylines, false);
		}
		else
		{
			path = PathFactory.xrv(polylines, false);
		}
		this.DrawPath(path, true, false);
	}

	internal override void ably(PointF[] points)
	{
		if (points.Length <= 0)
		{
			return;
		}
		// Only the unclipped case records. A clipped polygon is built and drawn at once even while
		// recording.
		if (this.isRecording && !this.isClipped)
		{
			this.EnsureCurrentPath();
			this.currentPath.naq(points);
			// The polygon figure is closed (true) before being moved into pendingPath.
			this.__n5feceb66ffc86f38d952786c(true);
			return;
		}
		ElementKey path;
		if (this.isClipped)
		{
			path = PathFactory.xrw(points, true);
		}
		else
		{
			path = PathFactory.xrv(points, true);
		}
		if (this.isClipped)
		{
			// In the clipped case, the first child of the built path becomes currentPath.
			this.currentPath = (PathRecorder)path.hwr(0);
		}
		this.DrawPath(path, true, true);
	}

	internal override void ably(PointF[][] polygons)
	{
		if (polygons.Length <= 0)
		{
			return;
		}
		// Each polygon is recorded as a separate closed figure.
		if (this.isRecording && !this.isClipped)
		{
			for (int i = 0; i < polygons.Length; i++)
			{
				this.EnsureCurrentPath();
				this.currentPath.naq(polygons[i]);
				this.__n5feceb66ffc86f38d952786c(true);
			}
			return;
		}
		ElementKey path;
		if (this.isClipped)
		{
			path = PathFactory.xrw(polygons, true);
		}
		else
		{
			path = PathFactory.xrv(polygons, true);
		}
		this.DrawPath(path, true, true);
	}

	internal override void __nd4735e3a265e16eee03f5971(RectangleF bounds, PointF start, PointF end)
	{
		// Empty bounds are ignored. This variant strokes only, while the next two stroke and fill.
		if (!bounds.IsEmpty)
		{
			ElementKey path;
			if (this.isClipped)
			{
				path = PathFactory.xry(bounds, start, end);
			}
			else
			{
				path = PathFactory.xrx(bounds, start, end);
			}
			this.DrawPath(path, true, false);
		}
	}

	internal override void __n4e07408562bedb8b60ce05c1(RectangleF bounds)
	{
		if (!bounds.IsEmpty)
		{
			ElementKey path;
			if (this.isClipped)
			{
				path = PathFactory.xrw(bounds);
			}
			else
			{
				path = PathFactory.xrv(bounds);
			}
			this.DrawPath(path, true, true);
		}
	}

	internal override void ably(RectangleF bounds, PointF start, PointF end)
	{
		if (!bounds.IsEmpty)
		{
			ElementKey path;
			if (this.isClipped)
			{
				path = PathFactory.xsb(bounds, start, end);
			}
			else
			{
				path = PathFactory.xsa(bounds, start, end);
			}
			this.DrawPath(path, true, true);
		}
	}

	/// <summary>
	/// Unlike the three methods above, this one and the next have no empty-bounds check.
	/// </summary>
	internal override void __n5feceb66ffc86f38d952786c(RectangleF bounds, PointF start, PointF end)
	{
		ElementKey path;
		if (this.isClipped)
		{
			path = PathFactory.xrw(bounds, start, end);
		}
		else
		{
			path = PathFactory.xrv(bounds, start, end);
		}
		this.DrawPath(path, true, true);
	}

	internal override void __n5feceb66ffc86f38d952786c(RectangleF bounds, SizeF corner)
	{
		ElementKey path;
		if (this.isClipped)
		{
			path = PathFactory.xrw(bounds, corner);
		}
		else
		{
			path = PathFactory.xrv(bounds, corner);
		}
		this.DrawPath(path, true, true);
	}

	internal override void __n5feceb66ffc86f38d952786c(RectangleF bounds, RectangleF imageBounds, byte[] imageBytes)
	{
		ElementGroup2 group = new ElementGroup2();
		PointF location = new PointF(imageBounds.Left, imageBounds.Top);
		SizeF size = new SizeF(imageBounds.Width, imageBounds.Height);
		ImageData image = new ImageData(location, size, imageBytes);
		group.hwt(image);
		// The image group takes its matrix from the state's pno().nej().ahcd(), and the image is
		// placed by imageBounds.
		group.aevf(this.iaa().ppa().pno().nej().ahcd());
		this.AddElement(group);
	}

	internal override void __n5feceb66ffc86f38d952786c(RectangleF bounds, RectangleF imageBounds, AffineMatrix imageMatrix, byte[] imageBytes)
	{
		ElementGroup2 group = new ElementGroup2();
		PointF location = new PointF(imageBounds.Left, imageBounds.Top);
		SizeF size = new SizeF(imageBounds.Width, imageBounds.Height);
		ImageData image = new ImageData(location, size, imageBytes);
		group.hwt(image);
		group.aevf(this.iaa().ppa().pno().nej().ahcd());
		// imageMatrix is prepended, so it is applied before the state matrix.
		group.aevf().ahbt(imageMatrix, MatrixOrder.Prepend);
		this.AddElement(group);
	}

	private void DrawPath(ElementKey path, bool stroke, bool fill)
	{
		this.DrawPath(path, stroke, fill, false);
	}

	/// <summary>
	/// Stroke uses a clone of the state's pnr() so the element holds its own Pen3. solidFill
	/// replaces the paint only when fill is requested and the state's pns() is non-null.
	/// </summary>
	private void DrawPath(ElementKey path, bool stroke, bool fill, bool solidFill)
	{
		GraphicsState2 state = this.iaa().ppa();
		Pen3 pen = stroke ? ClonePen(state.pnr()) : null;
		Paint2 paint = fill ? state.pns() : null;
		if (solidFill && paint != null)
		{
			paint = new SolidBrush2(state.pnv());
		}
		this.ApplyPaint(path, pen, paint);
	}

	/// <summary>
	/// A null pen gives null. The constructor is chosen by wfr, then properties are copied over.
	/// Any exception is caught, so the result is null if construction failed, or otherwise a partly
	/// copied pen.
	/// </summary>
	public static Pen3 ClonePen(Pen3 pen)
	{
		Pen3 result = null;
		if (pen != null)
		{
			try
			{
				if ((int)pen.wfr != 0)
				{
					result = new Pen3(pen.wgd(), pen.wfw());
				}
				else
				{
					result = new Pen3(pen.wgc(), pen.wfw());
				}
				if (pen.wgd() != null)
				{
					result.wfw(pen.wgd());
				}
				result.wfw(pen.wfz());
				result.wfz(pen.wga());
				result.wfw(pen.wgf());
				result.wfz(pen.wfy());
				// wgh is copied only when the source's wgg is non-zero, and this happens before
				// wgg itself is copied.
				if ((int)pen.wgg() != 0)
				{
					result.wfz(pen.wgh());
				}
				result.wfw(pen.wgg());
				result.wfw(pen.wgb());
				result.wfw(pen.wge());
				result.wfr = pen.wfr;
			}
			catch
			{
			}
		}
		return result;
	}

	private void ApplyPaint(ElementKey path, Pen3 pen, Paint2 paint)
	{
		// When both pen and paint are null nothing is added. Otherwise the path gets both (either
		// may be null), the state's pob() clip rule, and the state matrix.
		if (pen != null || paint != null)
		{
			GraphicsState2 state = this.iaa().ppa();
			path.hxc(pen);
			path.hxc(paint);
			path.hxc(ClipRule.alfw(state.pob()));
			path.hxc(state.pno().nej().ahcd());
			this.AddElement(path);
		}
	}

	internal override void __n5feceb66ffc86f38d952786c(GdiFillMode fillMode)
	{
		// Only while recording, pendingPath takes its ClipRule from the state's pob().
		if (this.isRecording)
		{
			this.pendingPath.hxc(ClipRule.alfw(this.iaa().ppa().pob()));
		}
	}

	private void EnsureCurrentPath()
	{
		if (this.currentPath == null)
		{
			// A clipped recorder is seeded with Origin, and an unclipped one starts empty.
			this.currentPath = (this.isClipped ? new PathRecorder(this.Origin) : new PathRecorder());
		}
	}

	internal override void __n4e07408562bedb8b60ce05c1()
	{
		this.__n5feceb66ffc86f38d952786c(true);
	}

	internal override void BeginPath()
	{
		// Recording starts with an empty pendingPath and no open figure.
		this.isRecording = true;
		this.pendingPath = new ElementKey();
		this.currentPath = null;
	}

	internal override void __nef2d127de37b942baad06145()
	{
		// Any open figure is moved into pendingPath unclosed, and the transform is captured before
		// recording stops. pendingPath is kept for a later fill, stroke or region call.
		this.__n5feceb66ffc86f38d952786c(false);
		this.ApplyPendingTransform();
		this.isRecording = false;
	}

	internal override void __n5feceb66ffc86f38d952786c()
	{
		this.ApplyPendingTransform();
	}

	private void ApplyPendingTransform()
	{
		// The state matrix is attached only while recording and when AffineMatrix.ahbv, given
		// pendingPath's current matrix and null, returns true, so a matrix that is already set is
		// kept.
		if (this.isRecording && AffineMatrix.ahbv(this.pendingPath.__n5feceb66ffc86f38d952786c(), (AffineMatrix)null))
		{
			this.pendingPath.hxc(this.iaa().ppa().pno().nej().ahcd());
		}
	}

	public override void __n5feceb66ffc86f38d952786c(bool closeFigure)
	{
		if (this.currentPath != null)
		{
			// The figure is closed or left open as requested, moved into pendingPath, and cleared
			// so the next shape starts a new figure. A new pendingPath is created here only when
			// clipped.
			this.currentPath.nao(closeFigure);
			if (this.pendingPath == null && this.isClipped)
			{
				this.pendingPath = new ElementKey();
			}
			this.pendingPath.hwt(this.currentPath);
			this.currentPath = null;
		}
	}

	internal override void __nd4735e3a265e16eee03f5971()
	{
		// Closes the figure, attaches the state's paint and flushes. Nothing happens without a
		// pendingPath or a paint.
		Paint2 paint = this.iaa().ppa().pns();
		if (this.pendingPath != null && paint != null)
		{
			this.__n5feceb66ffc86f38d952786c(true);
			this.pendingPath.hxc(paint);
			this.FlushPendingPath();
		}
	}

	internal override void __ne7f6c011776e8db7cd330b54()
	{
		Pen3 pen = this.iaa().ppa().pnr();
		if (this.pendingPath != null && pen != null)
		{
			// Stroke leaves the last figure open, unlike fill.
			this.__n5feceb66ffc86f38d952786c(false);
			this.pendingPath.hxc(pen);
			this.FlushPendingPath();
		}
	}

	internal override void __n4b227777d4dd1fc61c6f884f()
	{
		Paint2 paint = this.iaa().ppa().pns();
		Pen3 pen = this.iaa().ppa().pnr();
		if (this.pendingPath != null && (paint != null || pen != null))
		{
			this.__n5feceb66ffc86f38d952786c(false);
			this.pendingPath.hxc(paint);
			this.pendingPath.hxc(pen);
			this.FlushPendingPath();
		}
	}

	/// <summary>
	/// After a flush pendingPath is null, so a second fill or stroke does nothing until BeginPath
	/// runs again.
	/// </summary>
	private void FlushPendingPath()
	{
		if (this.pendingPath != null)
		{
			this.AddElement(this.pendingPath);
			this.pendingPath = null;
		}
	}

	internal override void __n5feceb66ffc86f38d952786c(GdiRegionMode regionMode)
	{
		// The figure is closed, and pendingPath is passed to the state's pny with the region mode
		// and then discarded without being drawn.
		if (this.pendingPath != null)
		{
			this.__n5feceb66ffc86f38d952786c(true);
			this.iaa().ppa().pny(this.pendingPath, regionMode);
			this.pendingPath = null;
		}
	}

	private void AddElement(Element element)
	{
		// Every element is wrapped in a group carrying the state's poo() before it is appended to
		// the root.
		ElementGroup2 group = new ElementGroup2();
		group.aevf(this.iaa().ppa().poo());
		group.hwt(element);
		this.transformMatrix.hwt(group);
	}
}
