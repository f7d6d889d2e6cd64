/*
 * Replays metafile drawing calls as PDF elements. Each GdiDevice override turns a text, shape,
 * image or path call into a GraphicsPath3, PdfText or ImageElement and styles it from the GDI
 * context read through jeo().rpu(). AddElement then wraps the element in its own PdfAnnotation
 * group and appends it to one shared canvas. Between BeginPath and EndPath the isRecording flag
 * diverts line, polyline, Bezier and polygon calls into currentPath; CommitPath moves that path
 * into currentShape, which StrokeAndFillPath, ClipCurrent, SetClipPath or CombineClip later emit
 * or hand over. The hasCurrentPosition flag, fixed at construction from the layout options, picks
 * between two builder variants throughout.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class PdfMetafileRenderer2 : GdiDevice
{
	#region PdfMetafileRenderer2 Constructors

	internal PdfMetafileRenderer2(MetafileSource source, SizeF pageSize, bool useEmf,
		LayoutOptions options) : base(source, useEmf)
	{
		this.source = source;
		this.pageSize = pageSize;
		// Read once here, so every later call in this instance uses the same builder variant.
		this.hasCurrentPosition = options.atct();
		this.InitializePlay();
	}

	#endregion

	#region PdfMetafileRenderer2 Properties

	internal PointF CurrentPoint
	{
		get { return jeo().rpt(); }
		set { jeo().rpt(value); }
	}

	internal PdfAnnotation PageCanvas
	{
		get
		{
			// Scale maps source bounds onto the page; for example, a page width of 600 and a
			// source width of 300 give scaleX = 2.
			float scaleX = this.pageSize.Width / this.source.aiwz().Width;
			float scaleY = this.pageSize.Height / this.source.aiwz().Height;

			this.canvas.SetDictionary(new AffineMatrix3(scaleX, 0f, 0f, scaleY, 0f, 0f));
			// The prepended translation runs before the scale, so a source X of 50 lands at page X
			// 0, then gets scaled.
			this.canvas.Root().aliq(-this.source.aiwz().X, -this.source.aiwz().Y,
				MatrixOrder.Prepend);

			return this.canvas;
		}
	}

	internal PdfAnnotation UnscaledCanvas
	{
		get
		{
			// This is the same canvas object PageCanvas returns, so reading either property resets
			// the transform that the other one set.
			this.canvas.SetDictionary((AffineMatrix3) null);
			return this.canvas;
		}
	}

	#endregion

	#region PdfMetafileRenderer2 Methods

	public void Reset()
	{
		// Starts a new canvas, which drops every element added so far.
		this.InitializePlay();
	}

	void InitializePlay()
	{
		this.canvas = new PdfAnnotation();
		this.canvas.SetAppearance(GraphicsPath3.__n1253e9373e781b7500266caa(this.source.aiwz()));
	}

	internal override void DrawString(PointF ptReference, string cText,
		SizeF[] charSpacing, GdiGraphicsMode fMode, float XScale, float YScale)
	{
		// Text alignment, font and colours are read from the context as it is at the time of the
		// call.
		GdiContext context = jeo().rpu();
		bool updateCp = (context.rou() & GdiTextAlign.UpdateCP) != 0;

		// Cleaning happens before measuring, so the widths and the emitted text both come from the
		// same string.
		cText = RemoveNonPrintableChars(cText);

		if (charSpacing == null)
		{
			// Without explicit spacing, each character gets its measured width and zero height.
			charSpacing = this.ConvertTextToDistance(cText);
		}

		SizeF sz = this.GetWidth(charSpacing);
		SizeF textSize = this.ConvertUnits(sz);

		// With UpdateCP set, the caller's reference point is ignored; text starts at the current
		// point, which is then advanced by the unscaled total size sz.
		if (updateCp)
		{
			ptReference = jeo().rpt();
			jeo().rpt(FontNameHelper.abqi(ptReference, sz));
		}

		AffineMatrix3 xform = context.roq(ptReference, textSize, fMode, XScale, YScale);

		// The background rectangle is added before the text, so it comes first in canvas order.
		this.CheckEmfTextOutInternalString(textSize, xform);
		this.EmfTextOutInternal(cText, charSpacing, xform, fMode, XScale, YScale);
	}

	private string RemoveNonPrintableChars(string val)
	{
		StringBuilder sb = new StringBuilder();

		foreach (int ch in new CharEnumerable(val))
		{
			// Each C0 or C1 control code is replaced by the value that PdfNamedAction.b returns;
			// every other code passes through CharCodeConverter.afke.
			sb.Append(IsNonPrintableChar(ch) ? PdfNamedAction.b("⨉", 17) : CharCodeConverter.afke(ch));
		}

		return sb.ToString();
	}

	private bool IsNonPrintableChar(int ch)
	{
		// Tab (9) and code 150 count as non-printable, while 127 and 160 do not.
		return (0 <= ch && ch <= 31) || (128 <= ch && ch <= 159);
	}

	// Convert string to char space
	private SizeF[] ConvertTextToDistance(string txt)
	{
		ArrayList arrlst = new ArrayList();

		foreach (int i in new CharEnumerable(txt))
		{
			SizeF sz = jeo().rpu().roq(CharCodeConverter.afke(i));

			arrlst.Add(new SizeF(sz.Width, 0f));
		}

		// Returns one entry per enumerated character, so the array lines up with the string it was
		// measured from.
		return (SizeF[]) arrlst.ToArray(typeof (SizeF));
	}

	// Count All Characters space
	private SizeF GetWidth(SizeF[] charSpacing)
	{
		// Sums widths and heights together; an empty array gives (0, 0).
		SizeF totalWidth = new SizeF(0, 0);

		for (int i = 0; i < charSpacing.Length; i++)
		{
			totalWidth += charSpacing[i];
		}

		return totalWidth;
	}

	// Include charpacter descent space
	private SizeF ConvertUnits(SizeF size)
	{
		// Adds roo().zbn() to the height; for example, (40, 0) with zbn 3 becomes (40, 3).
		return new SizeF(size.Width, size.Height + jeo().rpu().roo().zbn());
	}

	private void EmfTextOutInternal(string cText, SizeF[] charSpacing,
		AffineMatrix3 syncTransform, GdiGraphicsMode fMode, float XScale, float YScale)
	{
		GdiContext context = jeo().rpu();

		PdfAnnotation group = new PdfAnnotation();
		group.SetDictionary(syncTransform);

		// The text sits at the origin; its place on the page comes only from the group's
		// transform.
		PdfText text = new PdfText(context.roo(), context.ros(), ActionValue.abif, default(PointF), cText, 0f);
		group.__n454f63ac30c8322997ef025e(text);

		this.AddElement(group);
	}

	private void CheckEmfTextOutInternalString(SizeF size, AffineMatrix3 syncTransform)
	{
		// When rop().abih() is 0, no background is drawn.
		if (jeo().rpu().rop().abih() == 0)
		{
			return;
		}

		GraphicsPath3 textArea = this.CreateTextArea(default(PointF), size);
		textArea.jbm((BrushStyle) new EmfSolidBrush(jeo().rpu().rop()));
		textArea.jbq(syncTransform.alja());

		this.AddElement(textArea);
	}

	private GraphicsPath3 CreateTextArea(PointF offset, SizeF size)
	{
		// The rectangle's top moves up by roo().zbl(); for example, with offset (0,0), zbl 10 and
		// size (40,13) it spans y = -10 to 3.
		return GraphicsPath3.__n1253e9373e781b7500266caa(
			new RectangleF(new PointF(offset.X, offset.Y - jeo().rpu().roo().zbl()), size));
	}

	internal override void DrawPoint(PointF p, ActionValue color)
	{
		// A zero-length path from p to p, stroked with a pen in the given colour and left
		// unfilled.
		GraphicsPath3 path = GraphicsPath3.jbq(p, p);
		ColorBrush pen = new ColorBrush(color);

		this.ApplyStyle(path, pen, (BrushStyle) null);
	}

	internal override void LineTo(PointF p)
	{
		// While recording, the segment from the current point to p joins the open path; otherwise
		// it is stroked at once as a separate element.
		if (this.isRecording)
		{
			this.EnsureCurrentPath();

			PointF[] points = new PointF[2];
			points[0] = jeo().rpt();
			points[1] = p;

			if (this.hasCurrentPosition)
			{
				BezierSegment2.omn(ref this.currentPath, points);
			}
			else
			{
				this.currentPath.oml(points);
			}

			return;
		}

		GraphicsPath3 line = GraphicsPath3.jbq(jeo().rpt(), p);
		this.DrawShape(line, true, false);
	}

	internal override void FillRectangle(RectangleF r)
	{
		GraphicsPath3 gr = GraphicsPath3.__n1253e9373e781b7500266caa(r);

		this.DrawShape(gr, true, true);
	}

	internal override void DrawRectangle(RectangleF r)
	{
		GraphicsPath3 gr = GraphicsPath3.__n1253e9373e781b7500266caa(r);

		this.DrawShape(gr, false, true);
	}

	internal override void ClipRectangle(RectangleF r)
	{
		GraphicsPath3 gr = GraphicsPath3.__n1253e9373e781b7500266caa(r);

		this.DrawShape(gr, false, true, true);
	}

	internal override void FillRegion(GdiObject region, ColorBrush pen, BrushStyle brush)
	{
		GraphicsPath3 gr = new GraphicsPath3();

		for (int i = 0; i < region.aiui().Count; i++)
		{
			gr.__n454f63ac30c8322997ef025e(BezierSegment2.omm((RectangleF) region.aiui()[i]));
		}

		this.ApplyStyle(gr, pen, brush);
	}

	internal override void DrawPolyline(PointF[] p)
	{
		if (p.Length <= 0)
		{
			return;
		}

		if (this.isRecording)
		{
			this.EnsureCurrentPath();

			if (this.hasCurrentPosition)
			{
				BezierSegment2.omn(ref this.currentPath, p);
			}
			else
			{
				this.currentPath.oml(p);
			}

			return;
		}

		GraphicsPath3 path = this.hasCurrentPosition ? ShapeFactory.aave(p, false) : ShapeFactory.aavd(p, false);
		this.DrawShape(path, true, false);
	}

	internal override void DrawBeziers(PointF[] p)
	{
		if (p.Length <= 0)
		{
			return;
		}

		if (this.isRecording)
		{
			if (this.hasCurrentPosition)
			{
				// The current point is moved first, so a newly created segment starts at the first
				// Bezier point.
				this.CurrentPoint = p[0];
				this.EnsureCurrentPath();
				BezierSegment2.omm(ref this.currentPath, p);
			}
			else
			{
				this.EnsureCurrentPath();
				this.currentPath.omo(p);
			}

			return;
		}

		GraphicsPath3 path = this.hasCurrentPosition ? ShapeFactory.aave(p) : ShapeFactory.aavd(p);
		this.DrawShape(path, true, false);
	}

	internal override void DrawPolyPolygon(PointF[][] p)
	{
		if (this.isRecording)
		{
			// With a current position, all polygons go into one segment and nothing is committed;
			// otherwise each polygon becomes its own open subpath.
			if (this.hasCurrentPosition)
			{
				this.EnsureCurrentPath();

				for (int i = 0; i < p.Length; i++)
				{
					BezierSegment2.omn(ref this.currentPath, p[i]);
				}
			}
			else
			{
				foreach (PointF[] polygon in p)
				{
					this.EnsureCurrentPath();
					this.currentPath.oml(polygon);
					this.CommitPath(false);
				}
			}

			return;
		}

		GraphicsPath3 path = this.hasCurrentPosition ? ShapeFactory.aave(p, false) : ShapeFactory.aavd(p, false);
		this.DrawShape(path, true, false);
	}

	internal override void FillPolygon(PointF[] p)
	{
		if (p.Length <= 0)
		{
			return;
		}

		// Recording only captures the polygon when hasCurrentPosition is false; otherwise it is
		// drawn immediately, and the first figure of the built path becomes currentPath.
		if (this.isRecording && !this.hasCurrentPosition)
		{
			this.EnsureCurrentPath();
			this.currentPath.oml(p);
			this.CommitPath(true);
			return;
		}

		GraphicsPath3 path = this.hasCurrentPosition ? ShapeFactory.aave(p, true) : ShapeFactory.aavd(p, true);

		if (this.hasCurrentPosition)
		{
			this.currentPath = (BezierSegment2) path.jbb(0);
		}

		this.DrawShape(path, true, true);
	}

	internal override void ClipPolyPolygon(PointF[][] p)
	{
		if (p.Length <= 0)
		{
			return;
		}

		if (this.isRecording && !this.hasCurrentPosition)
		{
			foreach (PointF[] polygon in p)
			{
				this.EnsureCurrentPath();
				this.currentPath.oml(polygon);
				this.CommitPath(true);
			}

			return;
		}

		GraphicsPath3 path = this.hasCurrentPosition ? ShapeFactory.aave(p, true) : ShapeFactory.aavd(p, true);
		this.DrawShape(path, true, true);
	}

	internal override void DrawArc(RectangleF r, PointF start, PointF end)
	{
		// Empty rectangles are skipped; an arc is stroked but never filled.
		if (r.IsEmpty)
		{
			return;
		}

		GraphicsPath3 path = this.hasCurrentPosition ? ShapeFactory.aavg(r, start, end) : ShapeFactory.aavf(r, start, end);
		this.DrawShape(path, true, false);
	}

	internal override void DrawEllipse(RectangleF r)
	{
		if (r.IsEmpty)
		{
			return;
		}

		GraphicsPath3 path = this.hasCurrentPosition ? ShapeFactory.aave(r) : ShapeFactory.aavd(r);
		this.DrawShape(path, true, true);
	}

	internal override void FillPie(RectangleF r, PointF start, PointF end)
	{
		if (r.IsEmpty)
		{
			return;
		}

		GraphicsPath3 path = this.hasCurrentPosition ? ShapeFactory.aavj(r, start, end) : ShapeFactory.aavi(r, start, end);
		this.DrawShape(path, true, true);
	}

	internal override void ClipPie(RectangleF r, PointF start, PointF end)
	{
		GraphicsPath3 path = this.hasCurrentPosition ? ShapeFactory.aave(r, start, end) : ShapeFactory.aavd(r, start, end);
		this.DrawShape(path, true, true);
	}

	internal override void DrawRoundRect(RectangleF r, SizeF corner)
	{
		GraphicsPath3 path = this.hasCurrentPosition ? ShapeFactory.aave(r, corner) : ShapeFactory.aavd(r, corner);
		this.DrawShape(path, true, true);
	}

	internal override void DrawImage(RectangleF srcRect, RectangleF destRect, byte[] data)
	{
		PdfAnnotation group = new PdfAnnotation();
		PointF location = new PointF(destRect.Left, destRect.Top);
		SizeF size = new SizeF(destRect.Width, destRect.Height);
		ImageElement image = new ImageElement(location, size, data);

		group.__n454f63ac30c8322997ef025e(image);
		// The image group takes the world transform from roh().oqi().alja().
		group.SetDictionary(jeo().rpu().roh().oqi().alja());

		this.AddElement(group);
	}

	internal override void DrawImageTransformed(RectangleF srcRect, RectangleF destRect, AffineMatrix3 xform, byte[] data)
	{
		PdfAnnotation group = new PdfAnnotation();
		PointF location = new PointF(destRect.Left, destRect.Top);
		SizeF size = new SizeF(destRect.Width, destRect.Height);
		ImageElement image = new ImageElement(location, size, data);

		group.__n454f63ac30c8322997ef025e(image);
		group.SetDictionary(jeo().rpu().roh().oqi().alja());
		// Prepending xform makes it act before the world transform.
		group.Root().aliq(xform, MatrixOrder.Prepend);

		this.AddElement(group);
	}

	private void DrawShape(GraphicsPath3 path, bool stroke, bool fill)
	{
		this.DrawShape(path, stroke, fill, false);
	}

	private void DrawShape(GraphicsPath3 path, bool stroke, bool fill, bool useBackground)
	{
		GdiContext context = jeo().rpu();

		ColorBrush pen = stroke ? ClonePen(context.rol()) : null;
		BrushStyle brush = fill ? context.rom() : null;

		// Applies only when a fill was requested; ClipRectangle uses it to paint with a solid
		// brush in the rop() colour instead of the context brush.
		if (useBackground && brush != null)
		{
			brush = new EmfSolidBrush(context.rop());
		}

		this.ApplyStyle(path, pen, brush);
	}

	/// <summary>
	/// Returns null for null. If the constructor or any setter throws, the exception is swallowed
	/// and clone is returned as it stands: null if construction failed, otherwise a partly copied
	/// pen.
	/// </summary>
	public static ColorBrush ClonePen(ColorBrush pen)
	{
		if (pen == null)
		{
			return null;
		}

		ColorBrush clone = null;

		try
		{
			// A non-zero yzz builds the pen from zal(), otherwise from zak(); yzz itself is copied
			// at the end.
			if (pen.yzz != 0)
			{
				clone = new ColorBrush(pen.zal(), pen.zaf());
			}
			else
			{
				clone = new ColorBrush(pen.zak(), pen.zaf());
			}

			if (pen.zal() != null)
			{
				clone.zad(pen.zal());
			}

			clone.zad(pen.zah());
			clone.zag(pen.zai());
			clone.zad(pen.zag());
			clone.zao(pen.zan());

			if (pen.zap() != 0)
			{
				clone.zag(pen.zaq());
			}

			clone.zad(pen.zap());
			clone.zad(pen.zaj());
			clone.zad(pen.zam());
			clone.yzz = pen.yzz;
		}
		catch
		{
		}

		return clone;
	}

	private void ApplyStyle(GraphicsPath3 path, ColorBrush pen, BrushStyle brush)
	{
		// A path with neither pen nor brush produces no element.
		if (pen == null && brush == null)
		{
			return;
		}

		path.jbm(pen);
		path.jbm(brush);

		GdiContext context = jeo().rpu();
		path.jbm(PdfFillStyle.aqfy(context.rov()));
		path.jbq(context.roh().oqi().alja());

		this.AddElement(path);
	}

	internal override void SetFillMode(GdiFillMode fMode)
	{
		if (this.isRecording)
		{
			// Only takes effect while recording, and reads the mode from the context rov().
			this.currentShape.jbm(PdfFillStyle.aqfy(jeo().rpu().rov()));
		}
	}

	private void EnsureCurrentPath()
	{
		if (this.currentPath == null)
		{
			// Lazily creates the segment, starting at the current point when a current position is
			// tracked.
			this.currentPath = this.hasCurrentPosition ? new BezierSegment2(this.CurrentPoint) : new BezierSegment2();
		}
	}

	internal override void CloseGroup()
	{
		this.CommitPath(true);
	}

	/// <summary>
	/// Any path left pending from an earlier recording is discarded, not committed.
	/// </summary>
	internal override void BeginPath()
	{
		this.isRecording = true;
		this.currentShape = new GraphicsPath3();
		this.currentPath = null;
	}

	/// <summary>
	/// The order matters: ApplyPathTransform does nothing unless isRecording is still true. The
	/// shape stays alive after this, so a later stroke, fill or clip call can use it.
	/// </summary>
	internal override void EndPath()
	{
		this.CommitPath(false);
		this.ApplyPathTransform();
		this.isRecording = false;
	}

	internal override void FlushPath()
	{
		this.ApplyPathTransform();
	}

	private void ApplyPathTransform()
	{
		if (!this.isRecording)
		{
			return;
		}

		// The world transform is set only when AffineMatrix3.alis reports the shape's Root() equal
		// to null.
		if (AffineMatrix3.alis(this.currentShape.Root(), (AffineMatrix3) null))
		{
			this.currentShape.jbq(jeo().rpu().roh().oqi().alja());
		}
	}

	public override void CommitPath(bool close)
	{
		if (this.currentPath == null)
		{
			return;
		}

		this.currentPath.omm(close);

		// Without a current position, currentShape must already exist from BeginPath.
		if (this.currentShape == null && this.hasCurrentPosition)
		{
			this.currentShape = new GraphicsPath3();
		}

		this.currentShape.__n454f63ac30c8322997ef025e(this.currentPath);
		this.currentPath = null;
	}

	internal override void ClipCurrent()
	{
		BrushStyle brush = jeo().rpu().rom();

		// Nothing happens without a recorded shape or a context brush; the shape is closed and
		// filled.
		if (this.currentShape == null || brush == null)
		{
			return;
		}

		this.CommitPath(true);
		this.currentShape.jbm(brush);
		this.AddCurrentShape();
	}

	internal override void SetClipPath()
	{
		ColorBrush pen = jeo().rpu().rol();

		if (this.currentShape == null || pen == null)
		{
			return;
		}

		// The shape is left open and gets only the context pen.
		this.CommitPath(false);
		this.currentShape.jbm(pen);
		this.AddCurrentShape();
	}

	internal override void StrokeAndFillPath()
	{
		BrushStyle brush = jeo().rpu().rom();
		ColorBrush pen = jeo().rpu().rol();

		if (this.currentShape == null)
		{
			return;
		}

		// The shape is kept when both pen and brush are missing, so a later call can still use it.
		if (brush == null && pen == null)
		{
			return;
		}

		this.CommitPath(false);
		this.currentShape.jbm(brush);
		this.currentShape.jbm(pen);
		this.AddCurrentShape();
	}

	private void AddCurrentShape()
	{
		this.AddElement(this.currentShape);
		// Clearing the shape makes later fill or stroke calls no-zalnenor until a new path begins.
		this.currentShape = null;
	}

	internal override void CombineClip(GdiRegionMode fMode)
	{
		if (this.currentShape == null)
		{
			return;
		}

		this.CommitPath(true);
		// The closed shape goes to the context through roq with the region mode, and the renderer
		// lets go of it.
		jeo().rpu().roq(this.currentShape, fMode);
		this.currentShape = null;
	}

	private void AddElement(PdfElement2 element)
	{
		PdfAnnotation group = new PdfAnnotation();
		// Every element gets its own group, whose appearance comes from the context rpk().
		group.SetAppearance(jeo().rpu().rpk());
		group.__n454f63ac30c8322997ef025e(element);

		this.canvas.__n454f63ac30c8322997ef025e(group);
	}

	#endregion

	private SizeF pageSize;

	private MetafileSource source;

	/// <summary>
	/// True between BeginPath and EndPath; routes path-building calls into currentPath.
	/// </summary>
	private bool isRecording;

	private PdfAnnotation canvas;

	/// <summary>
	/// The open subpath being built; null when no subpath is pending.
	/// </summary>
	private BezierSegment2 currentPath;

	/// <summary>
	/// Collects committed subpaths until a stroke, fill or clip call consumes it.
	/// </summary>
	private GraphicsPath3 currentShape;

	private bool hasCurrentPosition;
}
