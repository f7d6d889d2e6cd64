/*
 * Rebuilds each page of shapes into a new tree by walking it with a visitor, adjusting transforms,
 * snapping font sizes and rasterising embedded images into bitmaps sized to their on-page extent,
 * then feeds the results to a layout that can write them out. RenderItems drives the loop and
 * raises a progress event per item. RenderItem wraps one visitor pass and, on out-of-memory or
 * argument errors, asks the exception mapper from oxv() for a substitute item and retries. Inside
 * the visitor, an element stack tracks the container that receives new children, and a transform
 * stack holds series effects that are combined for text and images. Image failures clear the
 * source image data before rethrowing, so the outer retry loop sees the same exception types it
 * handles.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;

internal class DocumentRenderer
{
	/// <summary>
	/// Multicast progress handler, changed only through the compare-and-exchange loops below and
	/// invoked with the 1-based item index and the item count.
	/// </summary>
	private EventCallback renderProgress;

	internal DocumentRenderer()
	{
		// Sets a static flag, so it affects all code reading ElementFlow.AllowEdit, not just this
		// instance.
		ElementFlow.AllowEdit = true;
	}

	/// <summary>
	/// Runs one visitor pass over item. A failing call whose attempts is below zero rethrows, so
	/// starting at 5 allows six retries and seven passes in total, each on the mapper's replacement
	/// for the same index.
	/// </summary>
	private SizedShape RenderItem(SizedShape item, int index, ConversionOptionsStore options, int attempts)
	{
		SizedShape result;
		try
		{
			RenderVisitor visitor = new RenderVisitor();
			visitor.options = options;
			// Bitmap shrinking inside the visitor is enabled only when no mapper is configured;
			// with a mapper, allocation failures propagate here instead.
			visitor.retryOnFailure = options.oxv() == null;
			result = visitor.ProcessNode(item);
		}
		catch (Exception ex)
		{
			// Only OutOfMemoryException and ArgumentException are retried, and only when oxv()
			// yields a mapper; anything else, or exhausted attempts, rethrows with the original
			// stack.
			if (attempts < 0 || options.oxv() == null || !(ex is OutOfMemoryException || ex is ArgumentException))
			{
				throw;
			}
			// The mapper receives the 1-based item index and the exception and returns the item to
			// try next; the cast throws if it returns a non-null object that is not a SizedShape.
			SizedShape replacement = (SizedShape)((IExceptionMapper)options.oxv()).__n5feceb66ffc86f38d952786c(index, ex);
			result = RenderItem(replacement, index, options, --attempts);
		}
		return result;
	}

	/// <summary>
	/// Feeds every item to the layout in order and reports progress after each one. Items pass
	/// through unchanged unless oxq() is true. When writer is null nothing is written, but the
	/// layout check still runs.
	/// </summary>
	public void RenderItems(ArrayList items, IDocumentWriter writer, ConversionOptionsStore options)
	{
		LayoutFactory2 layout = new LayoutFactory2(options);
		int index = 0;
		foreach (SizedShape item in items)
		{
			// Incremented before use, so indices and progress values are 1-based: the third of ten
			// items reports (3, 10).
			index++;
			SizedShape rendered = item;
			if (options.oxq())
			{
				rendered = RenderItem(item, index, options, 5);
			}
			layout.anoz(rendered);
			OnRenderProgress(index, items.Count);
		}
		// If the layout's anoz() result is still null after all items, the run fails instead of
		// writing.
		if (layout.anoz() == null)
		{
			throw new InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 19));
		}
		if (writer != null)
		{
			layout.anoz().__n5feceb66ffc86f38d952786c(writer);
		}
	}

	/// <summary>
	/// Handlers run synchronously on the thread calling RenderItems, so a slow handler delays the
	/// next item.
	/// </summary>
	private void OnRenderProgress(int current, int total)
	{
		if (renderProgress != null)
		{
			renderProgress(this, new SizeChangedEventArgs(current, total));
		}
	}

	/// <summary>
	/// Lock-free add. It builds a combined delegate from a snapshot and publishes it only if the
	/// field still holds that snapshot. If another thread changed the field in the meantime,
	/// CompareExchange returns the new value and the loop recombines from it, so no concurrent add
	/// or remove is lost.
	/// </summary>
	public void AddRenderProgressHandler(EventCallback handler)
	{
		EventCallback current = renderProgress;
		EventCallback previous;
		do
		{
			previous = current;
			EventCallback combined = (EventCallback)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref renderProgress, combined, previous);
		}
		while ((object)current != (object)previous);
	}

	/// <summary>
	/// Same lock-free loop as AddRenderProgressHandler, using Delegate.Remove; removing a handler
	/// that is not subscribed leaves the list unchanged.
	/// </summary>
	public void RemoveRenderProgressHandler(EventCallback handler)
	{
		EventCallback current = renderProgress;
		EventCallback previous;
		do
		{
			previous = current;
			EventCallback reduced = (EventCallback)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref renderProgress, reduced, previous);
		}
		while ((object)current != (object)previous);
	}

	/// <summary>
	/// Copies a shape tree while visiting it. Visit calls for container elements add a copy to the
	/// current container and push it, and the matching Process call pops it. While the visits stay
	/// balanced, the top of elementStack is the container for the next child and its bottom is the
	/// page root.
	/// </summary>
	internal class RenderVisitor : Dispatcher
	{
		/// <summary>
		/// Each failed bitmap allocation shrinks both sides to two thirds, truncated to an integer.
		/// </summary>
		private const float ShrinkFactor = 0.6666667f;

		/// <summary>
		/// Set from the visited page; used as the translation of the vertical flips applied when
		/// oxp() is true.
		/// </summary>
		private float pageHeight;

		internal ConversionOptionsStore options;

		private SizedShape root;

		private Stack elementStack = new Stack();

		/// <summary>
		/// Holds one entry per open ChartSeriesElement; GetCombinedTransform merges them for text
		/// and images.
		/// </summary>
		private Stack transformStack = new Stack();

		/// <summary>
		/// When false, CreateBitmap rethrows allocation failures instead of shrinking.
		/// </summary>
		internal bool retryOnFailure = true;

		public RenderVisitor()
		{
		}

		/// <summary>
		/// Accept drives the Visit and Process calls. Process(SizedShape) does not pop, so the page
		/// root is still on the stack after traversal and is popped here. If the top is not a
		/// SizedShape, an ArgumentException is thrown, which RenderItem treats as retryable.
		/// </summary>
		public SizedShape ProcessNode(SizedShape node)
		{
			node.Accept(this);
			SizedShape result = elementStack.Pop() as SizedShape;
			if (result == null)
			{
				throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 12));
			}
			return result;
		}

		public override void Visit(SizedShape page)
		{
			// Only the size is taken from the source page; children are added again by the later
			// visits.
			root = new SizedShape(page.Width, page.Height);
			elementStack.Push(root);
			pageHeight = page.Height;
		}

		public override void Process(SizedShape page)
		{
		}

		public override void Visit(ChartSeriesElement series)
		{
			TransformMatrix transform;
			// A series without an Effect pushes an identity matrix, so Process can always pop one
			// entry per series.
			if (series.Effect != null)
			{
				transform = series.Effect;
			}
			else
			{
				transform = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
			}
			transformStack.Push(transform);
			ChartSeriesElement copy = new ChartSeriesElement();
			copy.Data = series.Effect;
			copy.Format = series.__n4e07408562bedb8b60ce05c1();
			((ChartElement)elementStack.Peek()).hvi((PathElement2)copy);
			elementStack.Push(copy);
		}

		public override void Process(ChartSeriesElement series)
		{
			if (transformStack.Count > 0)
			{
				transformStack.Pop();
			}
			elementStack.Pop();
		}

		/// <summary>
		/// Iterating a Stack yields the most recently pushed entry first, so the innermost series
		/// transform is combined first and the outermost last, each through ahbe with
		/// MatrixOrder.Append. An empty stack leaves identity.
		/// </summary>
		private TransformMatrix GetCombinedTransform()
		{
			TransformMatrix combined = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
			foreach (TransformMatrix transform in transformStack)
			{
				combined.ahbe(transform, MatrixOrder.Append);
			}
			return combined;
		}

		/// <summary>
		/// Always adds the text to the root, whatever container is current, after fixing its
		/// transform, snapping its font size and recomputing its width.
		/// </summary>
		public override void Visit(TextElement5 text)
		{
			if (text.Effect == null)
			{
				if (options.oxp())
				{
					text.Transform = new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight);
				}
				else
				{
					text.Transform = GetCombinedTransform();
				}
			}
			else
			{
				// An existing effect first gets a y flip prepended, then either the page flip or
				// the combined series transform appended.
				text.Effect.ahbe(new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f), MatrixOrder.Prepend);
				if (options.oxp())
				{
					text.Effect.ahbe(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight), MatrixOrder.Append);
				}
				else
				{
					text.Effect.ahbe(GetCombinedTransform(), MatrixOrder.Append);
				}
			}
			TransformMatrix matrix = text.Effect;
			PointF location = text.Effect.ahbe(text.Location);
			// The scale is the mean of the absolute ahax and ahba values times the base size: ahax
			// 2, ahba -2 and size 12 give 24.
			float fontSize = (Math.Abs(matrix.ahax()) + Math.Abs(matrix.ahba())) / 2f * text.Page.Size;
			FontMetrics font;
			// With oxw() and a typeface present, the font is built directly from the typeface;
			// otherwise FontResolver looks it up by name, size and style.
			if (options.oxw() && text.Page.Typeface != null)
			{
				font = new FontMetrics(fontSize, text.Page.Style, text.Page.Typeface);
			}
			else
			{
				font = FontResolver.GetInstance().__n5feceb66ffc86f38d952786c(text.Page.FontName, fontSize, text.Page.Style);
			}
			float whole = (float)Math.Floor(font.Size);
			float originalSize = font.Size;
			float fraction = font.Size - whole;
			// A zero size adds nothing for this text element.
			if (font.Size == 0f)
			{
				return;
			}
			// Snaps to a half point with fixed cut-offs: 10.2 becomes 10, 10.3 and 10.75 become
			// 10.5, and 10.8 becomes 11.
			if (fraction <= 0.25)
			{
				font.Size = whole;
			}
			else if (fraction <= 0.75)
			{
				font.Size = whole + 0.5f;
			}
			else
			{
				font.Size = whole + 1f;
			}
			// With a container, the width is summed character by character. hxv() must not exceed
			// the text length, because each index also reads text.Text.
			if (text.Container != null)
			{
				ElementContainer2.ReportBase container = new ElementContainer2.ReportBase(text.Container);
				float totalWidth = 0f;
				for (int index = 0; index < container.hxv(); index++)
				{
					float charWidth = 0f;
					float fixedWidth = container.hxw(index);
					// A positive hxw value takes precedence over measuring the single character
					// with the page font.
					if (fixedWidth > 0f)
					{
						charWidth = fixedWidth;
					}
					else
					{
						charWidth = text.Page.MeasureSize(text.Text[index].ToString()).Width;
					}
					float offset = container.hxx(index);
					// A non-zero hxx offset on the first character moves the start right by the
					// offset times |ahax|; on the last character it widens that character.
					if (offset != 0f)
					{
						if (index == 0)
						{
							location = new PointF(location.X + Math.Abs(matrix.ahax() * offset), location.Y);
						}
						if (index == container.hxv() - 1)
						{
							charWidth += offset;
						}
					}
					totalWidth += charWidth;
				}
				// Ratio from the snap: 10.3 snapped to 10.5 gives 1 - (-0.2 / 10.5), about 1.019,
				// stretching the width by about 2%.
				float ratio = 1f - (originalSize - font.Size) / font.Size;
				text.Size = new SizeF(Math.Abs(matrix.ahax() * totalWidth * ratio), text.Size.Height);
			}
			else
			{
				SizeF measured = font.MeasureSize(text.Text);
				// The measured size replaces the stored one if either stored side is zero or the
				// measured width is more than double. A height over double replaces only the
				// height. For example, stored 50x10 and measured 120x12 gives 2.4, so both sides
				// are replaced.
				if (text.Size.Width == 0f || text.Size.Height == 0f)
				{
					text.Size = measured;
				}
				else if (measured.Width / text.Size.Width > 2f)
				{
					text.Size = measured;
				}
				else if (measured.Height / text.Size.Height > 2f)
				{
					text.Size = new SizeF(text.Size.Width, measured.Height);
				}
			}
			TextElement5 copy = new TextElement5(font, text.FillColor, text.BorderColor, location, text.Text, text.Size, text.Thickness);
			// Text directly under a series takes that series' format as its font.
			ChartSeriesElement series = elementStack.Peek() as ChartSeriesElement;
			if (series != null)
			{
				copy.Font = series.__n4e07408562bedb8b60ce05c1();
			}
			root.hvi((PathElement2)copy);
		}

		public override void Visit(PathGeometry2 path)
		{
			PathGeometry2 copy = new PathGeometry2(path.Matrix);
			copy.FillRule = path.FillRule;
			copy.Style = path.Style;
			copy.Outline = path.__n4e07408562bedb8b60ce05c1();
			copy.Effect = path.Effect;
			// A missing effect becomes identity, so the page flip below has a matrix to append to.
			if (copy.Effect == null)
			{
				copy.Effect = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
			}
			if (options.oxp())
			{
				copy.Effect.ahbe(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight), MatrixOrder.Append);
			}
			((ChartElement)elementStack.Peek()).hvi((PathElement2)copy);
			elementStack.Push(copy);
		}

		public override void Process(PathGeometry2 path)
		{
			elementStack.Pop();
		}

		public override void Visit(PathBuilder4 path)
		{
			// Only IsClosed is copied; the segments arrive as children through later visits.
			PathBuilder4 copy = new PathBuilder4();
			copy.IsClosed = path.IsClosed;
			((ChartElement)elementStack.Peek()).hvi((PathElement2)copy);
			elementStack.Push(copy);
		}

		public override void Process(PathBuilder4 path)
		{
			elementStack.Pop();
		}

		public override void Visit(PointListElement element)
		{
			((ChartElement)elementStack.Peek()).hvi((PathElement2)element);
		}

		public override void Visit(QuadrilateralShape element)
		{
			((ChartElement)elementStack.Peek()).hvi((PathElement2)element);
		}

		/// <summary>
		/// Allocates through the shrinking overload. If that overload had to shrink, the
		/// actual/requested ratios are passed to scale through ahbg: asking for 3000x2000 and
		/// getting 2000x1333 gives about 0.667 and 0.6665.
		/// </summary>
		private Bitmap CreateBitmap(int width, int height, PixelFormat format, TransformMatrix scale, int attempts)
		{
			int actualWidth = width;
			int actualHeight = height;
			Bitmap bitmap = CreateBitmap(ref actualWidth, ref actualHeight, format, attempts);
			if (actualWidth != width || actualHeight != height)
			{
				scale.ahbg(new TransformMatrix((float)actualWidth / (float)width, 0f, 0f, (float)actualHeight / (float)height, 0f, 0f));
			}
			return bitmap;
		}

		private Bitmap CreateBitmap(ref int width, ref int height, PixelFormat format, int attempts)
		{
			Bitmap bitmap;
			try
			{
				bitmap = new Bitmap(width, height, format);
			}
			catch (Exception ex)
			{
				// Rethrows when shrinking is disabled, attempts are used up or the error is
				// neither kind handled here. Starting at 5 allows five shrinks and six
				// allocations.
				if (!retryOnFailure || attempts <= 0 || !(ex is OutOfMemoryException || ex is ArgumentException))
				{
					throw;
				}
				width = (int)(width * ShrinkFactor);
				height = (int)(height * ShrinkFactor);
				bitmap = CreateBitmap(ref width, ref height, format, --attempts);
			}
			return bitmap;
		}

		private float GetSign(float value)
		{
			if (value < 0f)
			{
				return -1f;
			}
			if (value > 0f)
			{
				return 1f;
			}
			return value;
		}

		private float RemoveTinyNumbers(float value)
		{
			// Magnitudes under 0.02 count as zero, so a term such as 0.01 does not change which
			// flip and offset cases DrawImage picks.
			if (Math.Abs(value) < 0.02)
			{
				return 0f;
			}
			return value;
		}

		private TransformMatrix RemoveTinyNumbers(TransformMatrix matrix)
		{
			// Translation is dropped; only the four linear terms are kept.
			return new TransformMatrix(RemoveTinyNumbers(matrix.ahax()), RemoveTinyNumbers(matrix.ahay()), RemoveTinyNumbers(matrix.ahaz()), RemoveTinyNumbers(matrix.ahba()), 0f, 0f);
		}

		/// <summary>
		/// Rasterises an image into a bitmap matching its transformed extent and adds it to the
		/// current container; with oxp() the page-flip variant runs instead.
		/// </summary>
		public void DrawImage(EmbeddedImage image)
		{
			if (options.oxp())
			{
				DrawImageSafe(image);
				return;
			}
			try
			{
				TransformMatrix transform = GetCombinedTransform();
				TransformMatrix flip = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
				TransformMatrix rounded = RemoveTinyNumbers(transform);
				// An axis-aligned transform gets the y flip unless ahax is negative with ahba
				// positive, or either is zero. For example, ahax 2 with ahba -2 flips, while ahax
				// -2 with ahba 2 does not.
				if (rounded.ahay() == 0f && rounded.ahaz() == 0f
					&& ((rounded.ahax() > 0f && rounded.ahba() > 0f)
						|| (rounded.ahax() < 0f && rounded.ahba() < 0f)
						|| (rounded.ahax() > 0f && rounded.ahba() < 0f)))
				{
					flip = new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f);
				}
				// Off-diagonal terms are negated. Matrix.Multiply prepends by default, so the flip
				// and then the 1/width, -1/height normalisation act on points before the base
				// transform.
				Matrix matrix = new Matrix(transform.ahax(), -transform.ahay(), -transform.ahaz(), transform.ahba(), 0f, 0f);
				matrix.Multiply(new Matrix(flip.ahax(), flip.ahay(), flip.ahaz(), flip.ahba(), 0f, 0f));
				matrix.Multiply(new Matrix(1f / image.GetSize().Width, 0f, 0f, -1f / image.GetSize().Height, 0f, 0f));
				RectangleF bounds = new RectangleF(0f, 0f, image.GetSize().Width, image.GetSize().Height);
				PointF[] corners = new PointF[]
				{
					new PointF(bounds.Left, bounds.Top),
					new PointF(bounds.Right, bounds.Top),
					new PointF(bounds.Left, bounds.Bottom),
					new PointF(bounds.Right, bounds.Bottom)
				};
				// The bounds start at zero, so the box always contains the origin, even when every
				// corner lies on one side of it.
				float minX = 0f;
				float minY = 0f;
				float maxX = 0f;
				float maxY = 0f;
				// This first box applies the transform without the flip or normalisation to the
				// image's pixel corners, giving the placed width and height.
				Matrix rotation = new Matrix(transform.ahax(), -transform.ahay(), -transform.ahaz(), transform.ahba(), 0f, 0f);
				rotation.TransformPoints(corners);
				foreach (PointF point in corners)
				{
					minX = Math.Min(minX, point.X);
					minY = Math.Min(minY, point.Y);
					maxX = Math.Max(maxX, point.X);
					maxY = Math.Max(maxY, point.Y);
				}
				float width = Math.Abs(maxX - minX);
				float height = Math.Abs(maxY - minY);
				corners = new PointF[]
				{
					new PointF(bounds.Left, bounds.Top),
					new PointF(bounds.Right, bounds.Top),
					new PointF(bounds.Left, bounds.Bottom),
					new PointF(bounds.Right, bounds.Bottom)
				};
				// The second box uses the full matrix and gives the extent that the bitmap is
				// sized from.
				matrix.TransformPoints(corners);
				minX = 0f;
				minY = 0f;
				maxX = 0f;
				maxY = 0f;
				foreach (PointF point in corners)
				{
					minX = Math.Min(minX, point.X);
					minY = Math.Min(minY, point.Y);
					maxX = Math.Max(maxX, point.X);
					maxY = Math.Max(maxY, point.Y);
				}
				float extentWidth = Math.Abs(maxX - minX);
				float extentHeight = Math.Abs(maxY - minY);
				// Scales the longer extent side to the longer pixel side: a 400x300 image with
				// extent 2x1.5 gets scale 200 and a 400x300 bitmap.
				float scale = Math.Max(image.GetSize().Width, image.GetSize().Height) / Math.Max(extentWidth, extentHeight);
				float scaledWidth = extentWidth * scale;
				float scaledHeight = extentHeight * scale;
				int pixelWidth = (int)Math.Ceiling(scaledWidth);
				int pixelHeight = (int)Math.Ceiling(scaledHeight);
				// Ceiling makes the pixel counts whole numbers, and these ratios stretch the
				// drawing to fill them; 400.4 wide gives 401 pixels and a ratio of about 1.0015.
				float roundingX = pixelWidth / scaledWidth;
				float roundingY = pixelHeight / scaledHeight;
				// A rotated matrix forces 32bpp ARGB on both the loaded source and the bitmap;
				// otherwise a 24bpp source keeps 24bpp.
				bool rotated = matrix.Elements[1] != 0f && matrix.Elements[2] != 0f;
				Image source = LoadImage(image.GetData(), rotated);
				TransformMatrix bitmapScale = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
				PixelFormat format = (!rotated && source.PixelFormat == PixelFormat.Format24bppRgb) ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb;
				Bitmap bitmap = CreateBitmap(pixelWidth, pixelHeight, format, bitmapScale, 5);
				Graphics graphics = Graphics.FromImage(bitmap);
				try
				{
					matrix.Multiply(new Matrix(scale * bitmapScale.ahax() * roundingX, 0f, 0f, scale * bitmapScale.ahba() * roundingY, 0f, 0f));
					float[] elements = matrix.Elements;
					// The translation moves the box minimum to pixel (0,0), in the same scaled
					// units as the linear part.
					graphics.Transform = new Matrix(elements[0], elements[1], elements[2], elements[3], -minX * scale * bitmapScale.ahax() * roundingX, -minY * scale * bitmapScale.ahba() * roundingY);
					graphics.DrawImage(source, 0, 0);
				}
				finally
				{
					if (graphics != null)
					{
						graphics.Dispose();
					}
				}
				float offsetY = 0f;
				float offsetX = 0f;
				// Offsets shift the placement by the placed size according to the sign pattern.
				// Both diagonal terms negative moves it by -width and -height, and a negative ahaz
				// moves it by -width. A negative ahay with a positive ahaz, or the flipped
				// axis-aligned case, moves it by -height only.
				if (rounded.ahba() < 0f && rounded.ahax() < 0f)
				{
					offsetY = -height;
					offsetX = -width;
				}
				else if (rounded.ahaz() < 0f)
				{
					offsetX = -width;
				}
				else if (rounded.ahay() < 0f && rounded.ahaz() > 0f)
				{
					offsetY = -height;
				}
				else if (rounded.ahax() > 0f && rounded.ahba() < 0f && rounded.ahay() == 0f && rounded.ahaz() == 0f)
				{
					offsetY = -height;
				}
				EmbeddedImage result = new EmbeddedImage(new PointF(transform.ahbb() - transform.ahay() + minX + offsetX, transform.ahbc() - transform.ahba() + minY + offsetY), new SizeF(width, height), ToBytes(bitmap));
				((ChartElement)elementStack.Peek()).hvi((PathElement2)result);
			}
			catch (Exception ex)
			{
				// Clearing the image data before rethrowing hands the failure to RenderItem, which
				// passes the exception to the mapper for a replacement.
				if (ex is OutOfMemoryException || ex is ArgumentException)
				{
					image.SetData(null);
				}
				throw;
			}
		}

		/// <summary>
		/// Runs when oxp() is true. The page-height flip always applies, and a single box gives
		/// both the placed size and the bitmap extent. The y position is measured from pageHeight,
		/// and the bitmap is disposed after its bytes are taken.
		/// </summary>
		public void DrawImageSafe(EmbeddedImage image)
		{
			try
			{
				TransformMatrix transform = GetCombinedTransform();
				TransformMatrix flip = new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight);
				Matrix matrix = new Matrix(transform.ahax(), -transform.ahay(), -transform.ahaz(), transform.ahba(), 0f, 0f);
				matrix.Multiply(new Matrix(flip.ahax(), flip.ahay(), flip.ahaz(), flip.ahba(), 0f, 0f));
				matrix.Multiply(new Matrix(1f / image.GetSize().Width, 0f, 0f, -1f / image.GetSize().Height, 0f, 0f));
				RectangleF bounds = new RectangleF(0f, 0f, image.GetSize().Width, image.GetSize().Height);
				PointF[] corners = new PointF[]
				{
					new PointF(bounds.Left, bounds.Top),
					new PointF(bounds.Right, bounds.Top),
					new PointF(bounds.Left, bounds.Bottom),
					new PointF(bounds.Right, bounds.Bottom)
				};
				matrix.TransformPoints(corners);
				float minX = 0f;
				float minY = 0f;
				float maxX = 0f;
				float maxY = 0f;
				foreach (PointF point in corners)
				{
					minX = Math.Min(minX, point.X);
					minY = Math.Min(minY, point.Y);
					maxX = Math.Max(maxX, point.X);
					maxY = Math.Max(maxY, point.Y);
				}
				float width = Math.Abs(maxX - minX);
				float height = Math.Abs(maxY - minY);
				float scale = Math.Max(image.GetSize().Width, image.GetSize().Height) / Math.Max(width, height);
				float scaledWidth = width * scale;
				float scaledHeight = height * scale;
				int pixelWidth = (int)Math.Ceiling(scaledWidth);
				int pixelHeight = (int)Math.Ceiling(scaledHeight);
				float roundingX = pixelWidth / scaledWidth;
				float roundingY = pixelHeight / scaledHeight;
				bool rotated = matrix.Elements[1] != 0f && matrix.Elements[2] != 0f;
				Image source = LoadImage(image.GetData(), rotated);
				TransformMatrix bitmapScale = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
				PixelFormat format = (!rotated && source.PixelFormat == PixelFormat.Format24bppRgb) ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb;
				Bitmap bitmap = CreateBitmap(pixelWidth, pixelHeight, format, bitmapScale, 5);
				try
				{
					Graphics graphics = Graphics.FromImage(bitmap);
					try
					{
						matrix.Multiply(new Matrix(scale * bitmapScale.ahax() * roundingX, 0f, 0f, scale * bitmapScale.ahba() * roundingY, 0f, 0f));
						float[] elements = matrix.Elements;
						graphics.Transform = new Matrix(elements[0], elements[1], elements[2], elements[3], -minX * scale * bitmapScale.ahax() * roundingX, -minY * scale * bitmapScale.ahba() * roundingY);
						graphics.DrawImage(source, 0, 0);
						// The bytes are taken here, inside both finally blocks, because the bitmap
						// is disposed as soon as this block exits.
						EmbeddedImage result = new EmbeddedImage(new PointF(transform.ahbb() - transform.ahay() + minX, pageHeight - transform.ahbc() - transform.ahba() + minY), new SizeF(width, height), ToBytes(bitmap));
						((ChartElement)elementStack.Peek()).hvi((PathElement2)result);
					}
					finally
					{
						if (graphics != null)
						{
							graphics.Dispose();
						}
					}
				}
				finally
				{
					if (bitmap != null)
					{
						bitmap.Dispose();
					}
				}
			}
			catch (Exception ex)
			{
				if (ex is OutOfMemoryException || ex is ArgumentException)
				{
					image.SetData(null);
				}
				throw;
			}
		}

		/// <summary>
		/// Redraws the decoded bytes onto a new bitmap. The result then has a known 24bpp or 32bpp
		/// ARGB format and no longer depends on the stream, which GDI+ needs to stay open for an
		/// image loaded from it.
		/// </summary>
		private Image LoadImage(byte[] data, bool forceAlpha)
		{
			Image loaded = Image.FromStream(new MemoryStream(data));
			Image copy = new Bitmap(loaded.Width, loaded.Height, (!forceAlpha && loaded.PixelFormat == PixelFormat.Format24bppRgb) ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb);
			Graphics graphics = Graphics.FromImage(copy);
			graphics.DrawImage(loaded, 0, 0, loaded.Width, loaded.Height);
			graphics.Dispose();
			loaded.Dispose();
			return copy;
		}

		/// <summary>
		/// 24bpp bitmaps are saved as JPEG; any other format, including ARGB, is saved as PNG,
		/// which keeps alpha.
		/// </summary>
		private byte[] ToBytes(Bitmap bitmap)
		{
			MemoryStream stream = new MemoryStream();
			if (bitmap.PixelFormat == PixelFormat.Format24bppRgb)
			{
				bitmap.Save(stream, ImageFormat.Jpeg);
			}
			else
			{
				bitmap.Save(stream, ImageFormat.Png);
			}
			return stream.ToArray();
		}

		public override void Visit(EmbeddedImage image)
		{
			DrawImage(image);
		}

		public override void Visit(LocatedText element)
		{
			((ChartElement)elementStack.Peek()).hvi((PathElement2)element);
		}

		public override void Visit(TextMarker element)
		{
			((ChartElement)elementStack.Peek()).hvi((PathElement2)element);
		}

		public override void Visit(TextElement2 element)
		{
			((ChartElement)elementStack.Peek()).hvi((PathElement2)element);
		}

		public override void Visit(TextBlock element)
		{
			((ChartElement)elementStack.Peek()).hvi((PathElement2)element);
		}

		public override void Visit(RectangleShape element)
		{
			((ChartElement)elementStack.Peek()).hvi((PathElement2)element);
		}
	}
}
